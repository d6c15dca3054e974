/*
 * Specializes LogDbContext for AppLog records, adding no members of its own.
 */
using DRAMELIO.Frame.Base.Object;

namespace DRAMELIO.Frame.Access.Manager
{
    public class AppLogManager : LogDbContext<AppLog>
    {
    }
}

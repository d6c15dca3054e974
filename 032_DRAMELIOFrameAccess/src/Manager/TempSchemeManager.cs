/*
 * Specializes TempDbContext for CheckScheme records, adding no members of its own.
 */
using DRAMELIO.Frame.Base.Object;

namespace DRAMELIO.Frame.Access.Manager
{
    public class TempSchemeManager : TempDbContext<CheckScheme>
    {
    }
}

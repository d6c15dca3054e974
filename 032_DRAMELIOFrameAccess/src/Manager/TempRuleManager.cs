/*
 * Specializes TempDbContext for CheckRule records, adding no members of its own.
 */
using DRAMELIO.Frame.Base.Object;

namespace DRAMELIO.Frame.Access.Manager
{
    public class TempRuleManager : TempDbContext<CheckRule>
    {
    }
}

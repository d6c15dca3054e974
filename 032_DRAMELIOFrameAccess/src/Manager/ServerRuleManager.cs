/*
 * Specializes ServerDbContext for CheckRule, passing an empty string; DbTool.UpdateServerDb
 * discovers it.
 */
using DRAMELIO.Frame.Base.Object;

namespace DRAMELIO.Frame.Access.Manager
{
    public class ServerRuleManager : ServerDbContext<CheckRule>
    {
        public ServerRuleManager():base("")
        {
        }
    }
}

/*
 * Specializes ServerDbContext for CheckScheme, passing an empty string; DbTool.UpdateServerDb
 * discovers it.
 */
using DRAMELIO.Frame.Base.Object;

namespace DRAMELIO.Frame.Access.Manager
{
    public class ServerSchemeManager : ServerDbContext<CheckScheme>
    {
        public ServerSchemeManager():base("")
        {
        }
    }
}

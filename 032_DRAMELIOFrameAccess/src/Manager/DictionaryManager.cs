/*
 * Specializes ServerDbContext for CheckDictionary, passing an empty string; DbTool.UpdateServerDb
 * discovers it.
 */
using DRAMELIO.Frame.Base.Object;

namespace DRAMELIO.Frame.Access.Manager
{
    public class DictionaryManager : ServerDbContext<CheckDictionary>
    {
        public DictionaryManager():base("")
        {
        }
    }
}

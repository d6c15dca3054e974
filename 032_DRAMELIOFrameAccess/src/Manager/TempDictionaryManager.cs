/*
 * Specializes TempDbContext for CheckDictionary records, adding no members of its own.
 */
using DRAMELIO.Frame.Base.Object;

namespace DRAMELIO.Frame.Access.Manager
{
    public class TempDictionaryManager : TempDbContext<CheckDictionary>
    {
    }
}

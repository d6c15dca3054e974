/*
 * Binds ExportCheckDictionary rows to a database context built from a connection string.
 */
using DRAMELIO.Frame.Access;

namespace DRAMELIO.Frame.Exporter
{
    public class ExportCheckDictionaryManager : TempDbContext<ExportCheckDictionary>
    {
        public ExportCheckDictionaryManager(string dbPath) : base(dbPath)
        {
        }
    }
}

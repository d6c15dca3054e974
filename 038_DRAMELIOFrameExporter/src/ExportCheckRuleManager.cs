/*
 * Binds ExportCheckRule rows to a database context built from a connection string.
 */
using DRAMELIO.Frame.Access;

namespace DRAMELIO.Frame.Exporter
{
    public class ExportCheckRuleManager : TempDbContext<ExportCheckRule>
    {
        public ExportCheckRuleManager(string dbPath) : base(dbPath)
        {

        }
    }
}

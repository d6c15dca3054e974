/*
 * Binds ExportCheckResult rows to a database context built from a connection string.
 */
using DRAMELIO.Frame.Access;

namespace DRAMELIO.Frame.Exporter
{
    public class ExportCheckResultManager : TempDbContext<ExportCheckResult>
    {
        public ExportCheckResultManager(string dbPath) : base(dbPath)
        {

        }
    }
}

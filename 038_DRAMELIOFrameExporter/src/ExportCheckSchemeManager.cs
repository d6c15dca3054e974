/*
 * Binds ExportCheckScheme rows to a database context built from a connection string.
 */
using DRAMELIO.Frame.Access;

namespace DRAMELIO.Frame.Exporter
{
    public class ExportCheckSchemeManager : TempDbContext<ExportCheckScheme>
    {
        public ExportCheckSchemeManager(string dbPath) : base(dbPath)
        {
        }
    }
}

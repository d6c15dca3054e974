/*
 * Maps the shared scheme object onto the check_scheme table.
 */
using DRAMELIO.Frame.Base.Map;
using DRAMELIO.Frame.Base.Object;

namespace DRAMELIO.Frame.Exporter
{
    [SugarTable("check_scheme")]
    public class ExportCheckScheme : CheckScheme
    {
    }
}

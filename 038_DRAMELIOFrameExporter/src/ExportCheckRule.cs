/*
 * Maps the shared rule object onto the check_rule table.
 */
using DRAMELIO.Frame.Base.Map;
using DRAMELIO.Frame.Base.Object;

namespace DRAMELIO.Frame.Exporter
{
    [SugarTable("check_rule")]
    public class ExportCheckRule : CheckRule
    {
    }
}

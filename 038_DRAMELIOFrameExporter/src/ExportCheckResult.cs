/*
 * Maps the shared check-result object onto the export_check_result table, adding nullable
 * object-name and rule-name text columns of up to 255 characters.
 */
using DRAMELIO.Frame.Base.Map;
using DRAMELIO.Frame.Base.Object;

namespace DRAMELIO.Frame.Exporter
{
    [SugarTable("export_check_result")]
    public class ExportCheckResult : CheckResult
    {
        [SugarColumn(ColumnName = "object_name", IsNullable = true, Length = 255)]
        public string ObjectName { get; set; }

        [SugarColumn(ColumnName = "rule_name", IsNullable = true, Length = 255)]
        public string RuleName { get; set; }
    }
}

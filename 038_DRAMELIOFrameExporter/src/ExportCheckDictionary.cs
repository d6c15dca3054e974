/*
 * Maps the shared dictionary object onto the check_dictionary table.
 */
using DRAMELIO.Frame.Base.Map;
using DRAMELIO.Frame.Base.Object;

namespace DRAMELIO.Frame.Exporter
{
    [SugarTable("check_dictionary")]
    public class ExportCheckDictionary : CheckDictionary
    {
    }
}

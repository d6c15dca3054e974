/*
 * Plain record of five public string fields, with no validation or behavior.
 */
namespace DRAMELIO.Table.Metadata
{
    public class DataInfo
    {
        public string Id;
        public string Name;
        public string CheckType;
        public string Content;
        public string Remark;
    }
}

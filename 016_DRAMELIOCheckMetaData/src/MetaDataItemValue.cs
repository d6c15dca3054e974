using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Check.MetaData
{
    /// <summary>
    /// 元数据项值类 。
    /// </summary>
    public class MetaDataItemValue
    { }
}

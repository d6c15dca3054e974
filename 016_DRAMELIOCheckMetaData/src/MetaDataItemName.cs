using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Check.MetaData
{
    /// <summary>
    /// 元数据项名称类 。
    /// </summary>
    public class MetaDataItemName
    { }
}

using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Check.MetaData
{
    /// <summary>
    /// 元数据项获取定义类 
    /// </summary>
    public class MetaDataItemValueDef
    { }
}

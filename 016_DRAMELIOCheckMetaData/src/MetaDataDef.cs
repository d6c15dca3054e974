using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;

namespace DRAMELIO.Check.MetaData
{
    /// <summary>
    /// 元数据定义类
    /// </summary>
    public class MetaDataDef
    { }
}

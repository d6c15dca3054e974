using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Check.MetaData
{
    /// <summary>
    /// 数据尺寸类
    /// </summary>
    public class DataSize
    { }
}

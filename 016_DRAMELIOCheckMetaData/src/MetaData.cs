namespace DRAMELIO.Check.MetaData
{
    /// <summary>
    /// 元数据类
    /// </summary>
    public class MetaData
    { }
}

namespace DRAMELIO.Check
{
    /// <summary>
    /// 自定义参数值接口(数据表条件选择值、字段集合值等)
    /// </summary>
    public interface ICustomValue
    {
    }
}

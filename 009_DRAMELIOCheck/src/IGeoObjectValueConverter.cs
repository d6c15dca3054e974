namespace DRAMELIO.Check
{
    /// <summary>
    /// 数据表条件选择值(GeoObjectValue)转换器接口
    /// </summary>
    public interface IGeoObjectValueConverter : ICustomValueConverter<GeoObjectValue>
    {
    }
}

namespace DRAMELIO.Check
{
    /// <summary>
    /// 数据表字段集合值(FieldNameDictionaryValue)转换器接口
    /// </summary>
    public interface IFieldNameDictionaryValueConverter : ICustomValueConverter<FieldNameDictionaryValue>
    {
    }
}

namespace DRAMELIO.Check
{
    /// <summary>
    /// 字段对集合值(FieldPairCollectionValue)转换器接口
    /// </summary>
    public interface IFieldPairCollectionValueConverter : ICustomValueConverter<FieldPairCollectionValue>
    {
    }
}

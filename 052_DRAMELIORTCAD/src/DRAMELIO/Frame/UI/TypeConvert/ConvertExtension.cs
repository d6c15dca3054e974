namespace DRAMELIO.Frame.UI.TypeConvert.ConvertExtension
{
    /// <summary>
    /// 类型转换扩展（052只引用此命名空间，未调用其成员）
    /// </summary>
    public static class ConvertExtension
    {
    }
}

/*
 * Marks a feature as unchanged, attribute-changed, shape-changed or newly created.
 */
namespace DRAMELIO.TS.DltbbhType.Enum
{
    /// <summary> 错误类型枚举
    /// </summary>
    public enum EnumErrorType
    {
        NotChange,

        AttributeChange,

        ShapeChange,

        Newborn
    }
}

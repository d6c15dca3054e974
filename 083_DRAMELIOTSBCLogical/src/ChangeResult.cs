/*
 * Holds a detected change type together with the feature it concerns.
 */
namespace DRAMELIO.TS.BCLogical
{
    /// <summary>
    /// 变化判定结果：变化类型及对应的本底要素（整体偏移、图层变化时）
    /// </summary>
    public class ChangeResult
    {
        public EnumChangeType ChangeType { get; set; }
        public FeatureInfo FeatureInfo { get; set; }
    }
}

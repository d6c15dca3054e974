/*
 * Declares the user-set parameters of the area-overlap operator, along with their defaults, ranges
 * and enabling conditions. AreaOverlapCheckFunc and FilterError read these properties after
 * ParseRuleParameter fills them. The check object selects the layers. The overlap type picks
 * per-layer rules or pairwise rules. The field settings control the attribute comparison, and the
 * area and width settings go to GeometryFilter.
 */
using DRAMELIO.Check;
using DRAMELIO.Check.GeometryFilter;

namespace DRAMELIO.Vector.AreaOverlap
{
    public  partial class AreaOverlapOp : CheckOperator
    {
        #region 参数
        /// <summary>
        /// Feeds PriorCheckUtil, which produces the narrowed object whose layers are actually
        /// checked.
        /// </summary>
        [Parameter("检查对象", typeof(GeoObjectValue), "常规设置", "待检对象名称及对象过滤条件，支持多个对象，多个对象时，只检查每个对象自身内部的重叠。使用建议：将相同参考系、相同拓扑容差的被检数据放在同一条规则下",
            enumParameterType.@string, DisplayOrder = 1, CategoryDisplayOrder = 1)]
        [GeoObjectDefaultValue(true, true, enumDatasetType.AREA)]

        public GeoObjectValue CheckObject { set; get; }
        /// <summary>
        /// Inner builds one no-overlap rule per layer. Any other value builds one rule for each
        /// unordered pair of layers.
        /// </summary>
        [Parameter("检查的重叠类型", typeof(enumOverlapCheckType), "常规设置", "图层内部重叠:只检查图层内部的面重叠；图层之间重叠:只检查图层之间的面重叠",
            default(enumParameterType), DisplayOrder = 2, CategoryDisplayOrder = 1)]
        [ParameterDefaultValue(enumOverlapCheckType.Inner)]
        public enumOverlapCheckType OverlapCheckType { set; get; }

        /// <summary>
        /// When false, the field strings are not split, and no attribute comparison filters any
        /// overlap.
        /// </summary>
        [Parameter("是否对比字段", typeof(bool), "常规设置", "是否需要对比字段的属性值", default(enumParameterType), DisplayOrder = 3, CategoryDisplayOrder = 1)]
        [ParameterDefaultValue(false)]
        public bool IsCheckFields { set; get; }

        /// <summary>
        /// Split on either semicolon form, with empty entries removed. The resulting array goes to
        /// GetCustomFieldNames together with the exclude list.
        /// </summary>
        [Parameter("检查字段", typeof(string), "常规设置", "表示需要对比的字段；多个字段之间用；分割\r\n\"忽略字段\"代表不需要对比的字段；\r\n" +
            "如果两要素空间位置重叠且对比字段属性值一致，则认为两要素重叠；\r\n两者皆有值时，检查字段优先于忽略字段；\r\n两者皆为空,表示对比所有字段。",
            default(enumParameterType), DisplayOrder = 4, CategoryDisplayOrder = 1)]
        [ParameterDefaultValue("")]
        [ParameterEnable(false, "IsCheckFields", true)]
        public string FieldsToCheckStr { set; get; }

        /// <summary>
        /// Split the same way into FieldsToExclude, which is applied through the same
        /// GetCustomFieldNames call.
        /// </summary>
        [Parameter("忽略字段", typeof(string), "常规设置", "表示不需要对比的字段；多个字段之间用；分割\r\n\"检查字段\"代表需要对比的字段；\r\n" +
            "如果两要素空间位置重叠且对比字段属性值一致，则认为两要素重叠；\r\n两者皆有值时，检查字段优先于忽略字段；\r\n两者皆为空,表示对比所有字段。",
            default(enumParameterType), DisplayOrder = 5, CategoryDisplayOrder = 1)]
        [ParameterDefaultValue("")]
        [ParameterEnable(false, "IsCheckFields", true)]
        public string FieldsToExcludeStr { set; get; }

        #region 面积过滤
        /// <summary>
        /// Passed with MinArea and MaxArea to GeometryFilter.FilterByArea. An overlap it rejects
        /// produces no record.
        /// </summary>
        [Parameter("面积过滤", typeof(EnumPolygonAreaFilterMode), "过滤设置", "面裂隙的面积过滤模式，输出最小面积和最大面积之间的面裂隙",
            default(enumParameterType), DisplayOrder = 1, CategoryDisplayOrder = 2)]
        [ParameterDefaultValue(EnumPolygonAreaFilterMode.General)]
        public EnumPolygonAreaFilterMode PolygonAreaFilterMode { set; get; }

        [Parameter("最小面积", typeof(double), "过滤设置", "面裂隙的最小面积，只输出大于最小面积的面裂隙",
            default(enumParameterType), DisplayOrder = 2, CategoryDisplayOrder = 2)]
        [ParameterDefaultValue(0.0)]
        [ParameterValueRange(0, double.MaxValue)]
        [ParameterEnable(false, "PolygonAreaFilterMode", EnumPolygonAreaFilterMode.MinArea)]
        public double MinArea { set; get; }

        /// <summary>
        /// Enabled only when the area mode is MaxArea.
        /// </summary>
        [Parameter("最大面积", typeof(double), "过滤设置", "面裂隙的最大面积，只输出小于最大面积的面裂隙",
            default(enumParameterType), DisplayOrder = 3, CategoryDisplayOrder = 2)]
        [ParameterDefaultValue(0.0)]
        [ParameterValueRange(0, double.MaxValue)]
        [ParameterEnable(false, "PolygonAreaFilterMode", EnumPolygonAreaFilterMode.MaxArea)]
        public double MaxArea { set; get; }

        #endregion


        #region 宽度过滤

        /// <summary>
        /// Passed with MinWidth and MaxWidth to GeometryFilter.FilterByWidth. That filter may split
        /// one overlap into several polygons, and each one is reported separately.
        /// </summary>
        [Parameter("宽度过滤", typeof(EnumPolygonWidthFilterMode), "过滤设置", "面裂隙的宽度过滤模式，默认输出最小宽度和最大宽度之间的面裂隙",
            default(enumParameterType), DisplayOrder = 4, CategoryDisplayOrder = 2)]
        [ParameterDefaultValue(EnumPolygonWidthFilterMode.General)]
        public EnumPolygonWidthFilterMode PolygonWidthFilterMode { set; get; }

        /// <summary>
        /// Enabled only when the width mode is MinWidth. The value must be 0 or greater.
        /// </summary>
        [Parameter("最小宽度", typeof(double), "过滤设置", "面裂隙的最小宽度，只输出宽度大于最小宽度的面裂隙，默认值为8.983153E-08（1cm）",
            default(enumParameterType), DisplayOrder = 5, CategoryDisplayOrder = 2)]
        [ParameterDefaultValue(8.983153E-08)]
        [ParameterValueRange(0, double.MaxValue)]
        [ParameterEnable(false, "PolygonWidthFilterMode", EnumPolygonWidthFilterMode.MinWidth)]
        public double MinWidth { set; get; }

        /// <summary>
        /// Enabled only when the width mode is MaxWidth. The default is 0.
        /// </summary>
        [Parameter("最大宽度", typeof(double), "过滤设置", "面裂隙的最大宽度，只输出宽度小于最大宽度的面裂隙",
            default(enumParameterType), DisplayOrder = 6, CategoryDisplayOrder = 2)]
        [ParameterDefaultValue(0.0)]
        [ParameterValueRange(0, double.MaxValue)]
        [ParameterEnable(false, "PolygonWidthFilterMode", EnumPolygonWidthFilterMode.MaxWidth)]
        public double MaxWidth { set; get; }

        #endregion  
        #endregion
    }
}

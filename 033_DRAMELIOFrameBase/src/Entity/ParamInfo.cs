using System;
using System.Collections.Generic;
using DRAMELIO.Frame.Base.Enum;
using DRAMELIO.Frame.Base.Ulit;

namespace DRAMELIO.Frame.Base.Entity
{
    /// <summary>
    /// 算子参数信息（读取自算子参数属性的特性，用于生成参数界面）
    /// </summary>
    [Serializable]
    public class ParamInfo
    {
        /// <summary>
        /// 参数名称（属性名）
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 显示名称
        /// </summary>
        public string Alias { get; set; }

        /// <summary>
        /// 说明
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 参数值类型
        /// </summary>
        public Type ObjectType { get; set; }

        /// <summary>
        /// 控件类型
        /// </summary>
        public EnumControlType EnumControlType { get; set; }

        /// <summary>
        /// 显示顺序
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// 分组名称
        /// </summary>
        public string GroupName { get; set; }

        /// <summary>
        /// 分组顺序
        /// </summary>
        public int GroupIndex { get; set; }

        /// <summary>
        /// 是否可用
        /// </summary>
        public bool IsEnable { get; set; }

        /// <summary>
        /// 默认值
        /// </summary>
        public object DefaultValue { get; set; }

        /// <summary>
        /// 文件选择过滤条件（模板文件）
        /// </summary>
        public string FormatFilter { get; set; }

        /// <summary>
        /// 依赖参数：参数名 - 使本参数可用的取值
        /// </summary>
        public Dictionary<string, object> DependParameter { get; set; }

        /// <summary>
        /// 最小值
        /// </summary>
        public double MinValue { get; set; }

        /// <summary>
        /// 最大值
        /// </summary>
        public double MaxValue { get; set; }

        /// <summary>
        /// 是否可等于最小值
        /// </summary>
        public bool AllowEqualMin { get; set; }

        /// <summary>
        /// 是否可等于最大值
        /// </summary>
        public bool AllowEqualMax { get; set; }

        /// <summary>
        /// 下拉选项（枚举参数）
        /// </summary>
        public List<ComBoxData> Range { get; set; }

        /// <summary>
        /// 检查对象是否可设置过滤条件
        /// </summary>
        public bool AllowFilter { get; set; }

        /// <summary>
        /// 检查对象是否可选择多个图层
        /// </summary>
        public bool AllowMulLayer { get; set; }

        /// <summary>
        /// 检查对象可选的地理数据类型
        /// </summary>
        public EnumGeoType GeoTypeFilter { get; set; }
    }
}

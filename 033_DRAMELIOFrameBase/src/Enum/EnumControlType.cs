/*
 * Type codes for rule parameters, each with a Display label in the 控件类型 group. Primaries run one
 * integer apart from Unknown (0) to ComboxStringValues (16). The alias region then gives ten of
 * them a second name with the same value, so either name parses to the same number.
 */
using System.ComponentModel.DataAnnotations;

namespace DRAMELIO.Frame.Base.Enum {
    /// <summary>
    ///     规则参数的类型标识
    /// </summary>
    [System.Flags]
    public enum EnumControlType {
        /// <summary>
        /// Unknown is 0, so it is also what default(EnumControlType) and an unassigned field hold.
        /// </summary>
        [Display(Name = "未知类型", Description = "不支持的类型", GroupName = "控件类型")]
        Unknown = 0,

        [Display(Name = "文本", Description = "文本字符串", GroupName = "控件类型")]
        Text = 1,

        [Display(Name = "布尔", Description = "复选框", GroupName = "控件类型")]
        Bool = 2,

        [Display(Name = "小数", Description = "小数", GroupName = "控件类型")]
        Decimal = 3,

        [Display(Name = "整数", Description = "整数", GroupName = "控件类型")]
        Integer = 4,

        [Display(Name = "单个图层", Description = "单个图层", GroupName = "控件类型")]
        Layer = 5,

        [Display(Name = "图层列表", Description = "图层列表", GroupName = "控件类型")]
        LayerList = 6,

        [Display(Name = "下拉单选", Description = "下拉单选", GroupName = "控件类型")]
        ComboBox = 7,

        [Display(Name = "下拉多选", Description = "下拉多选", GroupName = "控件类型")]
        CheckedComboBox = 8,

        [Display(Name = "参数值", Description = "参数值", GroupName = "控件类型")]
        ConfigValue = 9,

        [Display(Name = "参数文件", Description = "参数文件（绝对路径）", GroupName = "控件类型")]
        ConfigFile = 10,

        [Display(Name = "参数文件夹", Description = "参数文件夹（绝对路径）", GroupName = "控件类型")]
        ConfigFolder = 11,

        [Display(Name = "模板文件", Description = "模板文件（相对路径）", GroupName = "控件类型")]
        TemplateFile = 12,

        [Display(Name = "专题图层", Description = "专题图层", GroupName = "控件类型")]
        SpecialLayer = 13,

        [Display(Name = "键值对", Description = "键值对", GroupName = "控件类型")]
        KeyValues = 14,

        [Display(Name = "可编辑下拉单选", Description = "可编辑下拉单选", GroupName = "控件类型")]
        ComboxEdit = 15,

        [Display(Name = "下拉单选(文本值)", Description = "下拉单选，值保存为枚举名称", GroupName = "控件类型")]
        ComboxStringValues = 16,

        #region 别名（算子读取器的写法）

        /// <summary>
        /// SingleValue is Text under another name (both 1): Enum.Parse accepts either name, the two
        /// compare equal, and ToString on 1 may yield either name. A switch may list only one of
        /// the pair, since duplicate case values do not compile.
        /// </summary>
        [Display(Name = "文本", Description = "文本字符串", GroupName = "控件类型")]
        SingleValue = Text,

        [Display(Name = "布尔", Description = "复选框", GroupName = "控件类型")]
        Boolean = Bool,

        [Display(Name = "整数", Description = "整数", GroupName = "控件类型")]
        IntValue = Integer,

        [Display(Name = "单个图层", Description = "单个图层", GroupName = "控件类型")]
        CheckObject = Layer,

        [Display(Name = "图层列表", Description = "图层列表", GroupName = "控件类型")]
        CheckObjects = LayerList,

        [Display(Name = "下拉单选", Description = "下拉单选", GroupName = "控件类型")]
        ComboxValues = ComboBox,

        /// <summary>
        /// OpenFile and OpenFolder equal ConfigFile (10) and ConfigFolder (11); the copied Display
        /// values mean reflection reads the same label from either field.
        /// </summary>
        [Display(Name = "参数文件", Description = "参数文件（绝对路径）", GroupName = "控件类型")]
        OpenFile = ConfigFile,

        [Display(Name = "参数文件夹", Description = "参数文件夹（绝对路径）", GroupName = "控件类型")]
        OpenFolder = ConfigFolder,

        [Display(Name = "专题图层", Description = "专题图层", GroupName = "控件类型")]
        SpecialObject = SpecialLayer,

        /// <summary>
        /// FieldNameDictionaryValue closes the alias list at 14 (KeyValues). Decimal,
        /// CheckedComboBox, ConfigValue, TemplateFile, ComboxEdit and ComboxStringValues have no
        /// alias.
        /// </summary>
        [Display(Name = "键值对", Description = "键值对", GroupName = "控件类型")]
        FieldNameDictionaryValue = KeyValues

        #endregion
    }
}

/*
 * Folds the many spellings that operators use for a parameter type into eight underlying values.
 * Alias members reuse the values of NormalValue, TemplateFile, CheckObject and SpecialObject, so
 * Enum.Parse on any listed spelling yields one of those eight. Because several names share one
 * value, turning a value back into text returns one of its names, with no guarantee which. Code
 * should therefore compare values rather than names.
 */
namespace DRAMELIO.Check
{
    /// <summary>
    /// 算子参数类型。算子中的各种写法按含义归入以下几类；配置类参数的取值位于NormalValue与IntVariable之间
    /// </summary>
    public enum enumParameterType
    {
        /// <summary>
        /// 普通值，按原值解析
        /// </summary>
        NormalValue = 0,
        /// <summary>
        /// 配置项，按全局参数名称解析
        /// </summary>
        ConfigValue = 1,
        /// <summary>
        /// 配置文件，按全局参数名称解析
        /// </summary>
        ConfigFile = 2,
        /// <summary>
        /// 配置目录，按全局参数名称解析，无效时取检查数据所在目录
        /// </summary>
        ConfigFolder = 3,
        /// <summary>
        /// 整型变量(配置类参数的上界)
        /// </summary>
        IntVariable = 4,
        /// <summary>
        /// 模板文件，按模板名称解析
        /// </summary>
        TemplateFile = 5,
        /// <summary>
        /// 检查对象(GeoObjectValue)
        /// </summary>
        CheckObject = 6,
        /// <summary>
        /// 专题资料对象，解析专题资料路径
        /// </summary>
        SpecialObject = 7,

        // 普通值的其他写法
        @string = NormalValue, Base = NormalValue, Bool = NormalValue, Boolean = NormalValue,
        CheckOpenFile = NormalValue, Choice = NormalValue, CodeFile = NormalValue, Combo = NormalValue,
        Combox = NormalValue, Common = NormalValue, Csv = NormalValue, Default = NormalValue,
        DirPath = NormalValue, Directory = NormalValue, Double = NormalValue, EditableChoice = NormalValue,
        Enum = NormalValue, ExcelFile = NormalValue, ExistingFile = NormalValue, File = NormalValue,
        FileFolder = NormalValue, FileGdbPoject = NormalValue, FilePath = NormalValue, FileValue = NormalValue,
        Files = NormalValue, Folder = NormalValue, Input = NormalValue, NORMAL = NormalValue,
        /// <summary>
        /// NORMAL and Normal are distinct names, so a case-sensitive parse accepts both spellings
        /// and each gives 0.
        /// </summary>
        NonEditableFile = NormalValue, None = NormalValue, Normal = NormalValue, Number = NormalValue,
        OpenFile = NormalValue, OpenFileDialog = NormalValue, OpenFolder = NormalValue, Option = NormalValue,
        Optional = NormalValue, Path = NormalValue, PathOpenFile = NormalValue, Required = NormalValue,
        SINGLELIST = NormalValue, Select = NormalValue, Simple = NormalValue, SourceFile = NormalValue,
        String = NormalValue, Text = NormalValue, TextBox = NormalValue, TextInput = NormalValue,
        /// <summary>
        /// The Chinese spellings are ordinary identifiers and parse in the same way as the Latin
        /// ones.
        /// </summary>
        Value = NormalValue, 字符串 = NormalValue, 文件夹 = NormalValue, 文本 = NormalValue,

        // 模板文件的其他写法
        TemplateDataFile = TemplateFile,

        // 检查对象的其他写法
        AnyLayer = CheckObject, COLLECTION = CheckObject, CheckItem = CheckObject, D = CheckObject,
        /// <summary>
        /// Every alias from here down to the Chinese names maps to 6. That lies above IntVariable
        /// (4), so none of these spellings falls into the configuration range described on the
        /// type.
        /// </summary>
        DataCaseValue = CheckObject, Dataset = CheckObject, DatasetObject = CheckObject, Details = CheckObject,
        FeatureClass = CheckObject, GEO_OBJECT_DATASET = CheckObject, GeoFeatureDatasetNames = CheckObject, GeoObject = CheckObject,
        GeoObjectAll = CheckObject, GeoObjectContainer = CheckObject, GeoObjectDefine = CheckObject, GeoObjectList = CheckObject,
        GeoObjectSelect = CheckObject, GeoObjectValue = CheckObject, Geometry = CheckObject, IndustryDatasetObject = CheckObject,
        LayerSelector = CheckObject, RuleParameter = CheckObject, Single = CheckObject, SingleFeatureClass = CheckObject,
        Standard = CheckObject, TaskLayerPath = CheckObject, e_checkobject = CheckObject, 区划要素图层 = CheckObject,
        复杂类型 = CheckObject, 数据集列表 = CheckObject, 检查对象 = CheckObject,

        // 专题资料对象的其他写法
        SpecialObjectValue = SpecialObject
    }
}

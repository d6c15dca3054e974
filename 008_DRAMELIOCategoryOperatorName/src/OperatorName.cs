/*
 * Holds the template data file setting, shown as a general-settings parameter whose default file
 * filter is *.mdb|*.gdb.
 */
using DRAMELIO.Check;

namespace DRAMELIO.Category.OperatorName
{
    /// <summary>
    /// 算子名称
    /// </summary>
    public class OperatorName
    {
        [Parameter("模板数据",typeof(string),"常规设置","模板类型",enumParameterType.Csv, DisplayOrder = 1)]
        [ParameterDefaultValue("*.mdb|*.gdb")]
        public string TemplateDataFile { get; set; }
    }
}

/*
 * Resolves a special data name by delegating to a new ConfigValueConverter. It follows the same
 * dictionary lookup and category rules and returns empty on any miss.
 */
using System;

using DRAMELIO.Check;
using DRAMELIO.Frame.Base.Log;

namespace DRAMELIO.Frame.Check.Converter
{
    /// <summary>
    /// 配置参数解析器
    /// </summary>
    public class SpacialDataConverter : ISpecialDataParseTool
    {
        /// <summary>
        /// 解析配置参数值
        /// </summary>
        /// <param name="specialDataName">配置名称</param>
        /// <returns>参数值(容错，返回空)</returns>
        public string ParseFullName(string specialDataName)
        {
            return new ConfigValueConverter().ParseValue(specialDataName);
        }
    }
}

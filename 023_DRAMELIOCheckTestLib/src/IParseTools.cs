/*
 * Resolve configuration names to values through the static collections that ConfigEnvironment.Init
 * loads, so Init must run before any tool is used. Each tool returns "" for a blank name and the
 * matching record's Value for a known name. Any other name throws, including the placeholder name,
 * which Contains treats as absent.
 */
using System;
using System.Linq;
using DRAMELIO.Check.Service;

namespace DRAMELIO.Check.TestLib
{
    /// <summary>
    /// 模板数据解析对象
    /// </summary>
    public class TemplateDataParseTool : ITemplateDataParseTool
    {
        /// <summary>
        /// 从模板数据配置名称解析得到完整路径
        /// </summary>
        /// <param name="templateDataName">模板数据配置名称</param>
        /// <returns>完整路径</returns>
        public string ParseFullName(string templateDataName)
        {
            if (string.IsNullOrWhiteSpace(templateDataName)) return "";
            // Checking Contains first makes an unknown name raise an Exception that names it,
            // instead of a null reference from the indexer.
            if (ConfigEnvironment._TemplateDataConfig.Contains(templateDataName))
            {
                return ConfigEnvironment._TemplateDataConfig[templateDataName].Value;
            }
            else 
            {
                throw new Exception("不存在名称为" + templateDataName + "的模板数据配置,无法解析模板数据完整路径");
            }
        }
    }

    /// <summary>
    /// Resolves global parameter names to their configured values; the current data source it is
    /// handed does not affect the result.
    /// </summary>
    public class ConfigValueParseTool : IConfigValueParseTool
    {
        /// <summary>
        /// 更新当前检查数据源
        /// </summary>
        /// <param name="currentCheckDataSource">当前数据源</param>
        public void UpdateCurrentCheckDataSource(ICheckDataSource currentCheckDataSource)
        {
            // No state is kept: values come from the global parameter config alone.
        }

        /// <summary>
        /// 解析参数值
        /// </summary>
        /// <param name="configName"></param>
        /// <returns></returns>
        public string ParseValue(string configName)
        {
            if (string.IsNullOrWhiteSpace(configName)) return "";
            // Same lookup as the template tool, but against the global parameter collection.
            if (ConfigEnvironment._GlobalParametersConfig.Contains(configName))
            {
                return ConfigEnvironment._GlobalParametersConfig[configName].Value;
            }
            else
            {
                throw new Exception("不存在名称为" + configName + "的全局参数配置,无法解析参数值");
            }
        }
    }

    /// <summary>
    /// 专题资料解析工具对象
    /// </summary>
    public class SpecialDataParseTool : ISpecialDataParseTool
    {
        /// <summary>
        /// 从配置名称解析得到完整路径
        /// </summary>
        /// <param name="spacialDataName">配置名称</param>
        /// <returns>完整路径</returns>
        public string ParseFullName(string spacialDataName)
        {
            if (string.IsNullOrWhiteSpace(spacialDataName)) return "";
            // Same lookup, against the special data collection.
            if (ConfigEnvironment._SpacialDataConfig.Contains(spacialDataName))
            {
                return ConfigEnvironment._SpacialDataConfig[spacialDataName].Value;
            }
            else
            {
                throw new Exception("不存在名称为" + spacialDataName + "的专题资料配置,无法解析专题资料完整路径");
            }
        }
    }
}

/*
 * Looks up a named global parameter in the check dictionary store and returns its content as a
 * string. ParseValue queries DictionaryManager by name and takes the first match. The row's
 * Category decides whether the content is returned as is, or only when it names an existing file
 * or folder. Every miss, unknown category or exception is logged and yields string.Empty instead
 * of throwing. UpdateCurrentCheckDataSource holds no state, so calls may come in any order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DRAMELIO.Check;
using DRAMELIO.Frame.Access.Manager;
using DRAMELIO.Frame.Base.Info;
using DRAMELIO.Frame.Base.Log;
using DRAMELIO.Frame.Base.Object;

namespace DRAMELIO.Frame.Check.Converter
{
    /// <summary>
    /// 配置参数解析器
    /// </summary>
    public class ConfigValueConverter : IConfigValueParseTool
    {
        /// <summary>
        /// 更新当前检查数据源
        /// </summary>
        /// <param name="currentCheckDataSource">当前数据源</param>
        public void UpdateCurrentCheckDataSource(ICheckDataSource currentCheckDataSource)
        {
            return;
        }

        /// <summary>
        /// 解析配置参数值
        /// </summary>
        /// <param name="configName">配置名称</param>
        /// <returns>参数值(容错，返回空)</returns>
        public string ParseValue(string configName)
        {
            try
            {
                // A blank or null name is rejected before any database query is made.
                if (string.IsNullOrWhiteSpace(configName))
                {
                    LogHelper.Warn("全局参数名称为空，请配置检查方案！", DebugCategory.Warn);
                    return string.Empty;
                }
                // The name match ignores case under the current culture, so "Road" and "ROAD" find
                // the same row.
                List<CheckDictionary> dictList = new DictionaryManager().GetList(s => s.Name.Equals(configName, StringComparison.CurrentCultureIgnoreCase));
                if (dictList == null || dictList.Count < 1)
                {
                    LogHelper.Warn("未在数据库查询到'" + configName + "'，请检查全局参数设置！", DebugCategory.Warn);
                    return string.Empty;
                }
                // When several rows share the name, only the first returned one is used.
                CheckDictionary dict = dictList[0];
                switch (dict.Category)
                {
                    case "参数值":
                        LogHelper.Debug("解析到全局参数值'" + configName + "',内容为：" + dict.Content, DebugCategory.Debug);
                        return dict.Content;
                    case "参数文件":
                        // Under "参数文件" the content may be a file or a folder path. Under "参数文件夹"
                        // below, only a folder is accepted.
                        if (File.Exists(dict.Content) || Directory.Exists(dict.Content))
                        {
                            LogHelper.Debug("解析到全局参数文件'" + configName + "',内容为：" + dict.Content, DebugCategory.Debug);
                            return dict.Content;
                        }
                        else
                        {
                            LogHelper.Warn("全局参数文件'" + configName + "'不存在:" + dict.Content, DebugCategory.Warn);
                            return string.Empty;
                        }
                    case "参数文件夹":
                        if (Directory.Exists(dict.Content))
                        {
                            LogHelper.Debug("解析到全局参数文件夹'" + configName + "',内容为：" + dict.Content, DebugCategory.Debug);
                            return dict.Content;
                        }
                        else
                        {
                            // A missing folder returns empty without a log entry, unlike the other
                            // categories.
                            return string.Empty;
                        }
                    // Any other category, including a null one, is logged as fatal and yields
                    // empty.
                    default:
                        LogHelper.Fatal("不支持的全局参数类型:" + configName, DebugCategory.Fatal);
                        return string.Empty;
                }
            }
            catch (Exception ex)
            {
                // An exception from the lookup or from logging is logged here, and control falls
                // through to the empty return.
                LogHelper.Error("解析全局参数" + configName + "失败", ex, DebugCategory.Error);
            }
            return string.Empty;
        }
    }
}

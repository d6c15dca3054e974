/*
 * Turns a template name into a full path under AppInfo.TemplateDir. It uses the first check
 * dictionary row of category "模板文件" with that name. The path is returned only if it exists as a
 * file or folder; otherwise it logs and returns empty.
 */
using DRAMELIO.Check;
using DRAMELIO.Frame.Access.Manager;
using DRAMELIO.Frame.Base.Info;
using DRAMELIO.Frame.Base.Log;
using DRAMELIO.Frame.Base.Object;
using System;
using System.Collections.Generic;
using System.IO;

namespace DRAMELIO.Frame.Check.Converter
{
    /// <summary>
    /// 对检查方案中的模板文件配置进行解析类
    /// </summary>
    public class TemplateDataConverter : ITemplateDataParseTool
    {
        /// <summary>
        /// 解析模板文件绝对路径
        /// </summary>
        /// <param name="templateDataName">模板名称</param>
        /// <returns>模板文件全名(包括路径)</returns>
        public string ParseFullName(string templateDataName)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(templateDataName))
                {
                    LogHelper.Debug("模板名称为空，无法转换！", DebugCategory.Debug);
                    return string.Empty;
                }
                //从检查模板中获取路径
                List<CheckDictionary> checkDics = new DictionaryManager().GetList(s => s.Name.Equals(templateDataName) && s.Category == "模板文件");
                // Equals is used here without a comparison argument, so the name must match in
                // case, unlike the case-insensitive lookup in ConfigValueConverter.
                if (checkDics != null && checkDics.Count > 0)
                {
                    // The row content is joined to the template folder with a backslash. A
                    // TemplateDir of C:\App\Template and content a.mdb give C:\App\Template\a.mdb.
                    string checkDataFullName = AppInfo.TemplateDir + "\\" + checkDics[0].Content;
                    if (File.Exists(checkDataFullName) || Directory.Exists(checkDataFullName))
                    {
                        return checkDataFullName;
                    }
                    LogHelper.Warn("模板文件不存在:" + checkDataFullName, DebugCategory.Warn);
                    return string.Empty;

                }
                // With no matching row, control falls through to the empty return after this log.
                LogHelper.Error("未查询到模板文件:" + templateDataName, DebugCategory.Error);
            }
            catch (Exception ex)
            {
                LogHelper.Error("解析模板文件[" + templateDataName + "]失败", ex, DebugCategory.Error);
            }
            return string.Empty;
        }
    }
}

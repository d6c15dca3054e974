/*
 * Runs geoprocessing tools from a toolbox file in one of two ways: by showing the tool's own modal
 * dialog for the user to fill in, or by executing it directly with a list of parameter values. The
 * direct path collects every geoprocessor message, plus any exception text, into a log list. It
 * reports success only when the job status is succeeded.
 */
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geoprocessing;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.GeoprocessingUI;
using System;
using System.Collections.Generic;
using System.IO;

namespace DRAMELIO.Frame.GeoData
{
    /// <summary>
    /// Gp执行扩展
    /// </summary>
    public static class GpToolsExt
    {
        /// <summary>
        /// 
        /// 通过设定工具的参数获取IGpTools时不能刷新参数，所以用下面的方式执行工具
        /// </summary>
        /// <remarks>
        /// GP得到工具的几种方式
        /// http://resources.arcgis.com/en/help/main/10.1/index.html#//006000000018000000
        /// </remarks>
        /// <param name="toolboxPath">工具箱路径</param>
        /// <param name="toolName">工具名称</param>
        public static bool ExecuteTbxBySysUI(string toolboxPath, string toolName, out IGPMessages msg)
        {
            IGPToolCommandHelper2 helper = new GPToolCommandHelperClass() as IGPToolCommandHelper2;
            helper.SetToolByName(toolboxPath, toolName);
            msg = new GPMessagesClass();
            bool cancel = true;
            // The msg created above is replaced by the out argument here; the method returns the
            // dialog's cancel flag unchanged.
            helper.InvokeModal(0, null, out cancel, out msg);
            return cancel;
        }
        /// <summary>
        /// 执行自定义工具箱
        /// </summary>
        /// <param name="toolBoxPath">工具箱路径</param>
        /// <param name="toolName">工具名称</param>
        /// <param name="parameters">参数</param>
        /// <param name="logInfo">日志信息</param> 
        /// <returns>执行结果</returns>
        public static bool ExecuteCustomTbx(string toolBoxPath, string toolName, List<object> parameters, out List<string> logInfo)
        {
            logInfo = new List<string>();
            // The toolbox file is checked before any COM object exists, so a bad path throws
            // instead of being logged.
            if (!File.Exists(toolBoxPath))
                throw new Exception($"工具箱[{toolBoxPath}]不存在！");
            bool bResult = false;
            IGeoProcessor gp = null;
            IGeoProcessorResult gpResult = null;
            using (ComReleaser releaser = new ComReleaser())
            {
                try
                {
                    gp = new GeoProcessorClass();
                    releaser.ManageLifetime(gp);
                    // Lets the tool replace existing output datasets instead of failing on them.
                    gp.OverwriteOutput = true;
                    gp.AddToolbox(toolBoxPath);

                    IVariantArray parameterArr = new VarArrayClass();
                    releaser.ManageLifetime(parameterArr);

                    // Values are passed by position in list order, which must follow the tool's
                    // parameter order; a null list throws inside the try and ends up in the log.
                    parameters.ForEach(v => parameterArr.Add(v));
                    gpResult = gp.Execute(toolName, parameterArr, null);
                }
                catch (Exception ex)
                {
                    logInfo.Add(@"Gp执行异常，原因：" + ex.Message + "，位置：" + ex.StackTrace + "。\r\n");
                }
                finally
                {
                    // Runs even after an exception, so messages from a failed run are still logged
                    // after the exception text.
                    if (gp != null && gp.MessageCount > 0)
                    {
                        for (int k = 0; k < gp.MessageCount; k++)
                        {
                            logInfo.Add(gp.GetMessage(k));
                        }
                    }
                    // False when Execute threw or returned null, and for any status other than
                    // succeeded.
                    bResult = gpResult is { Status: esriJobStatus.esriJobSucceeded };
                }
            }

            return bResult;
        }
    }
}

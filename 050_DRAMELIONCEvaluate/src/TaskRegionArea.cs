/*
 * Holds the task-region feature class in a static field and measures a region's area from it.
 * Initialize must succeed before GetTaskRegionArea is called. If Initialize is skipped, or returns
 * early on a missing or unsupported path, the field is left unchanged; while it is still null,
 * area lookups log a message and return 0.
 */
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;
using DRAMELIO.Data.ArcGIS;
using DRAMELIO.Data.ArcGIS.Extension;
using System;

namespace DRAMELIO.NC.Evaluate
{
    /// <summary>
    /// 评估区域面积
    /// </summary>
    public class TaskRegionArea
    {
        /// <summary>
        /// 评估区域面积要素类
        /// </summary>
        internal static IFeatureClass TaskRegionAreaFC = null;//评估区域面积要素类

        /// <summary>
        /// 初始化评估区域面积
        /// </summary>
        /// <param name="taskRegionFile">评估区域面积文件</param>
        /// <param name="taskRegionFeatureClassName">评估区域面积要素类</param>
        internal static void Initialize(string taskRegionFile, string taskRegionFeatureClassName)
        {
            if (taskRegionFile.IsGeoDatabase() || taskRegionFile.IsShapeFile())
            {
                if (!taskRegionFile.IsExistsGeoData())
                {
                    Logger.Log("任务分区数据（控制界线数据）" + taskRegionFile + "不存在");
                    return;
                }
            }
            else
            {
                Logger.Log("任务分区数据（控制界线数据）" + taskRegionFile + "的格式不受支持");
                return;
            }
            // Only the factory and the workspace are handed to the releaser. The opened feature
            // class is kept in the static field for later queries.
            using (ComReleaser cr = new ComReleaser())
            {
                var wsFect = WorkspaceFactoryUtil.CreateFromPath(taskRegionFile);
                cr.ManageLifetime(wsFect);
                var ws = wsFect.OpenWorkspace(taskRegionFile);
                cr.ManageLifetime(ws);
                TaskRegionAreaFC = ws.OpenFeatureClass(taskRegionFeatureClassName);
            }
        }
        #region ZQDM_FIELD_NAME
        /// <summary>
        /// 行政区编号字段名
        /// </summary>
        internal static string ZQDM_FIELD_NAME = "XZQDM";
        #endregion
        #region ZQMC_FIELD_NAME
        /// <summary>
        /// 行政区名称字段名
        /// </summary>
        internal static string ZQMC_FIELD_NAME = "XZQMC";
        #endregion
        /// <summary>
        /// 获取评估区域面积
        /// </summary>
        /// <returns></returns>
        internal static double GetTaskRegionArea(DataName dataName)
        {
            if (TaskRegionAreaFC == null)
            {
                Logger.Log("未设置任务区数据信息");
                return 0;
            }
            // A feature matches on either the region code or the region name, and both are
            // compared as quoted text, so all matching features are counted together.
            var pFilter = new QueryFilterClass()
            {
                WhereClause = ZQDM_FIELD_NAME + " = " + "'" + EscapeSqlValue(dataName.TaskRegionCode) + "'" + " OR "
                + ZQMC_FIELD_NAME + " = " + "'" + EscapeSqlValue(dataName.TaskRegionName) + "'" //不定义数据类型了
            };
            // A null collection is passed because only the returned area is used here, not
            // individual records.
            return FeatureClassReader.ReadArea(TaskRegionAreaFC, pFilter, null);
        }

        /// <summary>
        /// 转义查询条件中的字符串值
        /// </summary>
        /// <param name="value">字符串值</param>
        /// <returns></returns>
        private static string EscapeSqlValue(string value)
        {
            // Single quotes are doubled, so a value like A'B becomes 'A''B' in the clause. A null
            // value stays null and concatenates as an empty string, which gives XZQDM = ''.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}

/*
 * Writes check results into one geodatabase per checked object. Results are grouped by ObjectId,
 * and each group gets a new .mdb in outputFolder named after the object, or after the ID when
 * DataManager finds no object. Each database holds a point, a line and a polygon feature class
 * plus a plain table, all with the same four string fields. Each result's Remark is set to its
 * rule's name, and the result is routed by its geometry type. InsertFeature and InsertRow then
 * write the groups through buffered insert cursors that are flushed at the end.
 */
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using DRAMELIO.Frame.Access.Manager;
using DRAMELIO.Frame.Base.Extend;
using DRAMELIO.Frame.Base.Log;
using DRAMELIO.Frame.Base.Object;
using DRAMELIO.Frame.GeoData;

namespace DRAMELIO.Frame.Check.Tool
{
    /// <summary>
    /// 数据导出工具
    /// </summary>
    public static class DataExporter
    {
        /// <summary>
        /// 导出MDB
        /// </summary>
        /// <param name="allResults"></param>
        /// <param name="checkRules"></param>
        /// <param name="outputFolder"></param>
        /// <returns></returns>
        public static bool ExportMdb(string outputFolder, List<CheckResult> allResults, List<CheckRule> checkRules)
        {
            //遍历获得所有对象的ID
            var dataIds = allResults.Select(s => s.ObjectId).Distinct().ToList();
            //遍历所有的对象Id
            foreach (var dataId in dataIds)
            {
                //根据ID获得对象
                var checkObject = new DataManager().GetById(dataId) ?? new CheckObject { Name = dataId };
                //获得输出的路径
                var outputPath = outputFolder + @"\" + checkObject.Name + @"_检查结果.mdb";
                //记录操作日志
                LogHelper.Info("开始导出[" + checkObject.Name + "]意见。");
                //获得指定的检查意见
                var results = allResults.FindAll(s => s.ObjectId.Equals(dataId));
                //创建检查结果的工作空间
                var workspace = CreateData.CreateGeoDb(outputPath);
                // If a workspace cannot be created, the whole export stops with false, and
                // databases already written for earlier object IDs stay on disk.
                if (workspace == null) return false;
                LogHelper.Info("创建了工作空间[" + outputPath + "]");
                //要素字段结构
                List<EsriFieldInfo> esriFieldInfoList = new List<EsriFieldInfo>
                    {
                        new EsriFieldInfo{Alias = "编号",FieldType = esriFieldType.esriFieldTypeString,Length = 32,Name = "Id"},
                        new EsriFieldInfo{Alias = "规则",FieldType = esriFieldType.esriFieldTypeString,Length = 80,Name = "RuleName"},
                        new EsriFieldInfo{Alias = "类型", FieldType = esriFieldType.esriFieldTypeString, Length = 10, Name = "ResultType"},
                        new EsriFieldInfo{Alias = "描述",FieldType = esriFieldType.esriFieldTypeString,Length = 500,Name = "Content"}
                    };
                //创建要素类
                var pointLayer = CreateData.CreateFeatureClass2(workspace, esriFieldInfoList, "错误点", esriGeometryType.esriGeometryPoint);
                var line = CreateData.CreateFeatureClass2(workspace, esriFieldInfoList, "错误线", esriGeometryType.esriGeometryPolyline);
                var area = CreateData.CreateFeatureClass2(workspace, esriFieldInfoList, "错误面", esriGeometryType.esriGeometryPolygon);
                //非要素类
                var errTable = CreateData.CreateTable(workspace, esriFieldInfoList, "错误表");
                LogHelper.Info("创建了要素类和表结构。");

                // These dictionaries are keyed by the result instance, so each result carries
                // exactly one geometry into InsertFeature.
                Dictionary<CheckResult, IGeometry> dicPoint = new Dictionary<CheckResult, IGeometry>();
                Dictionary<CheckResult, IGeometry> dicLine = new Dictionary<CheckResult, IGeometry>();
                Dictionary<CheckResult, IGeometry> dicArea = new Dictionary<CheckResult, IGeometry>();
                List<CheckResult> resultList = new List<CheckResult>();
                LogHelper.Info($"开始筛选{results.Count}条检查意见...");
                foreach (var checkResult in results)
                {
                    // The rule is matched by comparing rule Id with the result's RuleId; when no
                    // rule matches, Remark becomes null and the RuleName field is written empty.
                    var rule = checkRules.Find(s => s.Id.Equals(checkResult.RuleId));
                    checkResult.Remark = rule?.Name;
                    // A result with no Entity has no geometry to place, so it goes to the
                    // non-spatial table instead of a feature class.
                    if (checkResult.Entity == null)
                    {
                        resultList.Add(checkResult);
                        continue;
                    }
                    var entity = checkResult.Entity.ToGeometry();
                    // Multipoints are stored in the point class alongside points; a geometry of
                    // any other type matches no case and is left out of the export.
                    switch (entity.GeometryType)
                    {
                        case esriGeometryType.esriGeometryPoint:
                            dicPoint.Add(checkResult, entity);
                            break;
                        case esriGeometryType.esriGeometryMultipoint:
                            dicPoint.Add(checkResult, entity);
                            break;
                        case esriGeometryType.esriGeometryPolyline:
                            dicLine.Add(checkResult, entity);
                            break;
                        case esriGeometryType.esriGeometryPolygon:
                            dicArea.Add(checkResult, entity);
                            break;
                    }
                }
                // The point, line and polygon groups and the table are written one after another,
                // so the counts logged here match the rows each insert attempts.
                LogHelper.Info($"开始导出{dicPoint.Count}条点记录...");
                InsertFeature(pointLayer, dicPoint);
                LogHelper.Info($"开始导出{dicLine.Count}条线记录...");
                InsertFeature(line, dicLine);
                LogHelper.Info($"开始导出{dicArea.Count}条面记录...");
                InsertFeature(area, dicArea);
                LogHelper.Info($"开始导出{resultList.Count}条表记录...");
                InsertRow(errTable, resultList);
                LogHelper.Info("导出数据" + checkObject.Name + "操作完成。");
            }
            return true;
        }

        /// <summary>
        /// 插入要素
        /// </summary>
        /// <param name="featureClass"></param>
        /// <param name="dictionary"></param>
        private static void InsertFeature(IFeatureClass featureClass, Dictionary<CheckResult, IGeometry> dictionary)
        {
            // Insert(true) opens a buffered insert cursor, so inserted features may stay in memory
            // until the Flush after the loop writes them out.
            var cursor = featureClass.Insert(true);
            var fieldadd1 = featureClass.FindField("Id");
            var fieldadd2 = featureClass.FindField("RuleName");
            var fieldadd3 = featureClass.FindField("ResultType");
            var fieldadd4 = featureClass.FindField("Content");
            // The shape column is located through the class's own ShapeFieldName rather than a
            // fixed name, since the four attribute fields are the only ones defined by name.
            var indexInfo = featureClass.FindField(featureClass.ShapeFieldName);
            foreach (var checkResult in dictionary)
            {
                var buffer = featureClass.CreateFeatureBuffer();
                // When the buffer is not an IFeature, no values are set, but the empty buffer is
                // still inserted below.
                if (buffer is IFeature feature)
                {
                    feature.Value[indexInfo] = checkResult.Value;
                    feature.Value[fieldadd1] = checkResult.Key.Id;
                    feature.Value[fieldadd2] = checkResult.Key.Remark;
                    // ResultType is stored as its display name in a string field of length 10.
                    feature.Value[fieldadd3] = checkResult.Key.ResultType.GetDisplayName();
                    feature.Value[fieldadd4] = checkResult.Key.Describe;
                }
                cursor.InsertFeature(buffer);
            }
            cursor.Flush();
        }

        /// <summary>
        /// 插入记录
        /// </summary>
        /// <param name="table"></param>
        /// <param name="list"></param>
        private static void InsertRow(ITable table, List<CheckResult> list)
        {
            // This is the same buffered-cursor pattern as InsertFeature, without a shape field,
            // for results that have no geometry.
            var cursor = table.Insert(true);
            var fieldadd1 = table.FindField("Id");
            var fieldadd2 = table.FindField("RuleName");
            var fieldadd3 = table.FindField("ResultType");
            var fieldadd4 = table.FindField("Content");
            foreach (var checkResult in list)
            {
                var buffer = table.CreateRowBuffer();
                if (buffer is IRow row)
                {
                    row.Value[fieldadd1] = checkResult.Id;
                    row.Value[fieldadd2] = checkResult.Remark;
                    row.Value[fieldadd3] = checkResult.ResultType.GetDisplayName();
                    row.Value[fieldadd4] = checkResult.Describe;
                }
                // Every buffer is inserted, filled or not, and the single Flush after the loop
                // commits the buffered rows.
                cursor.InsertRow(buffer);
            }
            cursor.Flush();
        }
    }
}

/*
 * Creates the output geodatabase for check opinions and assigns spatial references to feature
 * classes. CreateDb builds the workspace, five feature classes that share one field list and
 * differ in geometry type, and a two-field table; it logs any failure and reports it as false.
 * DefineSpatialRef changes a feature class's spatial reference through its schema-edit interface,
 * but only when the class allows it.
 */
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using DRAMELIO.Frame.Base.Log;
using DRAMELIO.Frame.GeoData;
using System;
using System.Collections.Generic;
using System.IO;

namespace DRAMELIO.Frame.Exporter.Result
{
    public class TemplateTool
    {
        #region 创建成果数据库
        /// <summary>
        /// 创建检查意见导出数据库
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static bool CreateDb(string filePath)
        {
            try
            {
                IWorkspace workspace = CreateData.CreateGeoDb(filePath);

                // Every feature class gets these five string fields, with ObjectName and RuleName
                // at 60 characters, narrower than the 255 declared for the same names in
                // ExportCheckResult.
                var fieldInfosForGoeDtb = new List<EsriFieldInfo>()
                {
                    new EsriFieldInfo(){ Name = "ResultType", Alias = "类型", FieldType = esriFieldType.esriFieldTypeString, Length = 10},
                    new EsriFieldInfo(){ Name = "ObjectName", Alias = "数据", FieldType = esriFieldType.esriFieldTypeString, Length = 60},
                    new EsriFieldInfo(){ Name = "RuleName", Alias = "规则", FieldType = esriFieldType.esriFieldTypeString, Length = 60},
                    new EsriFieldInfo(){ Name = "ResultDes",Alias = "描述",FieldType = esriFieldType.esriFieldTypeString,Length = 500},
                    new EsriFieldInfo(){ Name = "WhiteRoster",Alias = "白名单",FieldType = esriFieldType.esriFieldTypeString,Length = 500}
                };
                // Two classes use point geometry and differ only in name; the remaining three hold
                // multipoint, polyline and polygon results.
                CreateData.CreateFeatureClass2(workspace, fieldInfosForGoeDtb, "错误意见_无定位点", esriGeometryType.esriGeometryPoint, null);
                CreateData.CreateFeatureClass2(workspace, fieldInfosForGoeDtb, "错误意见_点", esriGeometryType.esriGeometryPoint, null);
                CreateData.CreateFeatureClass2(workspace, fieldInfosForGoeDtb, "错误意见_多点", esriGeometryType.esriGeometryMultipoint, null);
                CreateData.CreateFeatureClass2(workspace, fieldInfosForGoeDtb, "错误意见_线", esriGeometryType.esriGeometryPolyline, null);
                CreateData.CreateFeatureClass2(workspace, fieldInfosForGoeDtb, "错误意见_面", esriGeometryType.esriGeometryPolygon, null);

                var fieldInfosForTable = new List<EsriFieldInfo>()
                {
                    new EsriFieldInfo(){ Name = "Name", Alias = "项", FieldType = esriFieldType.esriFieldTypeString, Length = 60},
                    new EsriFieldInfo(){ Name = "CheckInfo", Alias = "内容", FieldType = esriFieldType.esriFieldTypeString, Length = 255}
                };
                // The record table is created last, and a failure at any earlier step skips it
                // through the catch below.
                CreateData.CreateTable(workspace, fieldInfosForTable, "检查记录信息");
                return true;
            }
            catch (Exception ex)
            {
                // Any exception from the steps above is logged with only the file name, and the
                // caller receives false instead of the exception.
                LogHelper.Error("创建意见数据库[" + Path.GetFileName(filePath) + "]失败。", ex);
                return false;
            }
        }
        #endregion

        #region 定义参考系
        /// <summary>
        /// 定义矢量数据参考系
        /// </summary>
        /// <param name="featureClass"></param>
        /// <param name="spatialReference"></param>
        /// <returns></returns>
        public static bool DefineSpatialRef(IFeatureClass featureClass, ISpatialReference spatialReference)
        {
            // Null for either argument returns false without touching the class.
            if (featureClass == null || spatialReference == null)
                return false;
            using (new ComReleaser())
            {
                // These as casts yield null when the class lacks the interface, which leads to the
                // false branch below.
                IGeoDataset geoDataset = featureClass as IGeoDataset;
                IGeoDatasetSchemaEdit schemaEdit = geoDataset as IGeoDatasetSchemaEdit;
                // AlterSpatialReference is called only when the dataset reports
                // CanAlterSpatialReference; otherwise false is returned and the class is
                // unchanged.
                if (schemaEdit != null && schemaEdit.CanAlterSpatialReference)
                {
                    schemaEdit.AlterSpatialReference(spatialReference);
                }
                else
                {
                    return false;
                }
            }
            return true;
        }
        #endregion
    }
}

/*
 * Measures polygon areas in a projected system. Setting _PCS_FILE loads a projected coordinate
 * system from a .prj file into the static PCS. ReadArea walks the filtered features, projects each
 * shape with PCS re-centred on that shape, and sums the areas, optionally recording each polygon's
 * label point and area. The projection must be set before ReadArea is called.
 */
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geodatabase;
using DRAMELIO.Data.ArcGIS;
using DRAMELIO.Data.ArcGIS.Extension;
using System;

namespace DRAMELIO.NC.Evaluate
{
    /// <summary>
    /// 要素类读取
    /// </summary>
    static internal class FeatureClassReader
    {
        /// <summary>
        /// 工作空间的投影坐标系文件
        /// </summary>
        static internal string _PCS_FILE
        {
            set
            {
                try
                {
                    using (ComReleaser cr = new ComReleaser())
                    {
                        ESRI.ArcGIS.Geometry.ISpatialReferenceFactory spatialReferenceFact = new ESRI.ArcGIS.Geometry.SpatialReferenceEnvironmentClass();
                        cr.ManageLifetime(spatialReferenceFact);
                        PCS = spatialReferenceFact.CreateESRISpatialReferenceFromPRJFile(value) as ESRI.ArcGIS.Geometry.IProjectedCoordinateSystem;
                    }
                }
                catch (Exception ex)
                {
                    // Any failure while reading the file is rethrown with the file path, so a bad
                    // .prj stops setup at this point.
                    throw new Exception("读取空间参考文件信息失败,消息:" + ex.Message + ",空间参考文件:" + value);
                }
            }
        }
        /// <summary>
        /// 工作空间默认的投影坐标系
        /// </summary>
        static private ESRI.ArcGIS.Geometry.IProjectedCoordinateSystem PCS { get; set; }
       
        /// <summary>
        /// 计算面积总和
        /// </summary>
        /// <param name="polygonFeatureClass"></param>
        /// <param name="featureFilter"></param>
        /// <param name="areaRecords">若为空，则不生成</param>
        /// <returns></returns>
        static internal double ReadArea(IFeatureClass polygonFeatureClass, IQueryFilter featureFilter, AreaRecordCollection areaRecords = null)
        {
            if (polygonFeatureClass.ShapeType != ESRI.ArcGIS.Geometry.esriGeometryType.esriGeometryPolygon)
            {
                // A result of -1 marks a non-polygon class, distinct from 0 for a polygon class
                // with no matching features.
                return -1;
            }
            var features = polygonFeatureClass.QueryFeature(featureFilter, true);
            double Area = 0;
            try
            {
                foreach (var item in features)
                {
                    var polygon = item.Shape as ESRI.ArcGIS.Geometry.IPolygon;
                    // The label point is read before CalculatePrjArea projects the shape, so the
                    // stored centre stays in the source coordinates.
                    double centerX = (polygon as ESRI.ArcGIS.Geometry.IArea).LabelPoint.X;
                    double centerY = (polygon as ESRI.ArcGIS.Geometry.IArea).LabelPoint.Y;
                    double area = CalculatePrjArea(polygon);
                    Area += area;
                    if (areaRecords != null)
                    {
                        AreaRecord areaRecord = new AreaRecord(centerX, centerY, area);
                        areaRecords.AddFaultArea(areaRecord);
                    }
                }
                
            }
            catch (Exception ex)
            {
                // An error part-way through is logged and passed on to the caller.
                Logger.Log("计算面积异常:" + ex.Message + ", 位置:" + ex.StackTrace);
                throw;
            }
            return Area;
        }
        /// <summary>
        /// 计算要素折带后的的平面面积
        /// </summary>
        /// <param name="polygon"></param>
        /// <returns></returns>
        static private double CalculatePrjArea(ESRI.ArcGIS.Geometry.IPolygon polygon)
        {
            var env = polygon.Envelope;
            // The central meridian is the middle of the envelope's X range, so XMin 110 and XMax
            // 112 give 111. Each polygon is therefore measured in a zone centred on itself, with
            // its X values used as longitude degrees.
            double centralMeridian = (env.XMax + env.XMin) / 2;
            // PCS is a single shared object changed for every polygon, so the meridian left on it
            // afterwards is that of the last polygon measured.
            PCS.set_CentralMeridian(true, centralMeridian);
            // Project changes this geometry in place before its area is read.
            polygon.Project(PCS);
            return (polygon as ESRI.ArcGIS.Geometry.IArea).Area;
        }
        /// <summary>
        /// 统计要素个数
        /// </summary>
        /// <param name="featureClass"></param>
        /// <param name="featureFilter"></param>
        /// <returns></returns>
        static private int ReadCount(IFeatureClass featureClass, IQueryFilter featureFilter)
        {
            try
            {
                return featureClass.FeatureCount(featureFilter);
            }
            catch (Exception ex)
            {
                Logger.Log("读取要素集" + (featureClass as IDataset).Name + "的要素数失败,过滤条件:" + featureFilter.WhereClause + ",消息:" + ex.Message);
                return 0;
            }
        }
    }
}

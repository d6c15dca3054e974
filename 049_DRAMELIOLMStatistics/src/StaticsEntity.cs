/*
 * Counts, for one layer name, how many error records of each kind a shared error feature class
 * holds, how many missed records exceed 10 mu, and how many features the layer's own dataset
 * contains. From these it derives the sample total. The argument constructor runs everything
 * through StaticsCount: four attribute counts, then one area scan, then one dataset count.
 * Exceptions inside the area scan or the dataset count are logged and become zero.
 */
using DRAMELIO.Frame.Base.Log;
using DRAMELIO.Frame.GeoData;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace DRAMELIO.LM.Statistics
{
    public class StaticsEntity
    {
        /// <summary>
        /// 分类名称
        /// </summary>
        public string LayerName { get; set; }
        /// <summary>
        /// 漏判总数
        /// </summary>
        public int MissingCount { get; set; }
        /// <summary>
        /// 误判总数
        /// </summary>
        public int RedundantCount { get; set; }
        /// <summary>
        /// 错判数
        /// </summary>
        public int ErrorCount { get; set; }
        /// <summary>
        /// 类型错判数
        /// </summary>
        public int MisjudgeCount { get; set; }
        /// <summary>
        /// 大于10亩的漏判数
        /// </summary>
        public int AreaThen10MissCount { get; set; }
        /// <summary>
        /// 大于10亩的漏判ID
        /// </summary>
        public List<string> AreaThen10MissFeatureIDs { get; set; }
        /// <summary>
        /// 样本总数 = 分类总数 + 漏判总数 - 误判总数
        /// </summary>
        public int SpotSum { get; set; }
        /// <summary>
        /// 分类总数
        /// </summary>
        public int Sum { get; set; }

        /// <summary>
        /// Leaves every count at zero and LayerName and the ID list null, so all properties must be
        /// set by hand.
        /// </summary>
        public StaticsEntity()
        {
        }

        public StaticsEntity(IFeatureClass errorMissFeatureClass, string staticLayerName, string vectorDataPath,
            string layerField = "LayerName", string errorField = "FaultAreaType")
        {
            this.StaticsCount(errorMissFeatureClass, staticLayerName, vectorDataPath, layerField, errorField);
        }

        private void StaticsCount(IFeatureClass errorMissFeatureClass, string staticLayerName, string vectorDataPath,
            string layerField, string errorField)
        {
            // Returning here also skips setting LayerName, so a null feature class gives an entity
            // with no name and all counts zero.
            if (errorMissFeatureClass == null) return;
            LayerName = staticLayerName;
            // Single quotes are doubled so the name can sit inside the quoted SQL literal: ab'c
            // becomes ab''c. A null name stays null and concatenates as an empty string.
            string escapedLayerName = staticLayerName == null ? null : staticLayerName.Replace("'", "''");
            using (ComReleaser comReleaser = new ComReleaser())
            {
                IQueryFilter queryFilter = new QueryFilterClass();
                comReleaser.ManageLifetime(queryFilter);
                // One filter is reused for four counts, with only WhereClause replaced each time.
                // Error code 0 feeds RedundantCount, 1 MisjudgeCount, 2 MissingCount and 3
                // ErrorCount, each compared as a quoted string.
                queryFilter.WhereClause = layerField + " = '" + escapedLayerName + "' AND " + errorField + " = '0'";
                RedundantCount = errorMissFeatureClass.FeatureCount(queryFilter);
                queryFilter.WhereClause = layerField + " = '" + escapedLayerName + "'AND " + errorField + " = '1'";
                MisjudgeCount = errorMissFeatureClass.FeatureCount(queryFilter);
                queryFilter.WhereClause = layerField + " = '" + escapedLayerName + "' AND " + errorField + " = '2'";
                MissingCount = errorMissFeatureClass.FeatureCount(queryFilter);
                queryFilter.WhereClause = layerField + " = '" + escapedLayerName + "' AND " + errorField + " = '3'";
                ErrorCount = errorMissFeatureClass.FeatureCount(queryFilter);

                // This matches the MissingCount condition, so the large-area count is taken from
                // missed records only.
                string where = layerField + " = '" + escapedLayerName + "'AND " + errorField + " = '2'";  //获取大于某一面积的图斑个数，这里获取10亩的
                double muArea = 666.666666667;
                // The threshold is 10 × 666.666666667 ≈ 6666.67, compared directly with each
                // polygon's geodesic area.
                AreaThen10MissCount = this.GetAreaThenNCount(errorMissFeatureClass, 10 * muArea, where);
                Sum = this.StaticsSum(vectorDataPath, staticLayerName);
                // Missed records are added to the layer's own feature count and redundant ones
                // removed: Sum 200, MissingCount 5 and RedundantCount 8 give 197. With Sum 0 from
                // a failed lookup, 0 + 5 − 8 gives −3.
                SpotSum = Sum + MissingCount - RedundantCount;
            }
        }

        /// <summary>
        ///     获取指定面积以上图斑个数
        /// </summary>
        /// <param name="featureClass">要素类</param>
        /// <param name="threshold">面积阈值</param>
        /// <param name="where">过滤条件，默认为null</param>
        /// <returns></returns>
        private int GetAreaThenNCount(IFeatureClass featureClass, double threshold, string where)
        {
            if (featureClass == null)
                return 0;
            try
            {
                using (var comReleaser = new ComReleaser())
                {
                    IQueryFilter qf = new QueryFilterClass();
                    comReleaser.ManageLifetime(qf);
                    qf.WhereClause = where ?? "";
                    //如果featureClass没有AreaField字段时，会发生异常
                    if (featureClass.AreaField != null)
                    {
                        // With an area field, only that field, the OID and the shape are fetched;
                        // without one, every field is fetched.
                        qf.SubFields = featureClass.AreaField.Name + "," + featureClass.OIDFieldName + "," + featureClass.ShapeFieldName;
                    }
                    IList<IFeature> features = Frame.GeoData.QueryData.GetFeatures(featureClass, qf);
                    int count = 0, areaThen10Count = 0;
                    foreach (IFeature feature in features)
                    {
                        comReleaser.ManageLifetime(feature);
                        count++;
                        // Features without a non-empty polygon shape are still counted in count
                        // but add nothing to the result.
                        if (feature.Shape == null
                            || feature.Shape.IsEmpty
                            || feature.Shape.GeometryType != esriGeometryType.esriGeometryPolygon
                            || feature.Shape as IArea == null)
                            continue;

                        IAreaGeodetic geodetic = feature.Shape as IAreaGeodetic;
                        ILinearUnit linearUnit = new LinearUnitClass();
                        double area = geodetic.get_AreaGeodetic(esriGeodeticType.esriGeodeticTypeGeodesic, linearUnit);
                        if (area > threshold)
                        {
                            areaThen10Count++;
                        }
                        // Every 5000th counted feature forces a collection and waits for pending
                        // finalizers during long scans. This step is reached only if that feature
                        // passed the shape checks.
                        if (count % 5000 == 0)
                        {
                            GC.Collect();
                            GC.WaitForPendingFinalizers();
                        }
                    }
                    return areaThen10Count;
                }
            }
            catch (System.Exception ex)
            {
                // Any failure, even partway through the loop, discards the partial count and
                // returns 0 after logging the class alias.
                LogHelper.Error(featureClass.AliasName + "图层信息统计异常，", ex);
                return 0;
            }
        }

        private int StaticsSum(string vectorDataPath, string layerName)
        {
            try
            {
                using (var comReleaser = new ComReleaser())
                {
                    if (!File.Exists(vectorDataPath) && !Directory.Exists(vectorDataPath)) return 0;
                    List<string> names = QueryData.GetFeatureNames(vectorDataPath);
                    if (names == null || names.Count < 1)
                    {
                        return 0;
                    }
                    // A blank layerName falls back to the LayerName property.
                    layerName = string.IsNullOrWhiteSpace(layerName) ? LayerName : layerName;
                    int result = 0;
                    foreach (string str in names)
                    {
                        // The name must end with layerName, preceded only by non-space characters:
                        // for xzjs, both xzjs and abc_xzjs match, but xzjs_1 and a b xzjs do not.
                        if (!Regex.IsMatch(str, @"^(\S*" + layerName + ")$"))
                            continue;
                        // The path and name are joined with a backslash; a class that fails to
                        // open is skipped and the next match is tried.
                        IFeatureClass featureClass = DRAMELIO.Frame.GeoData.OpenData.OpenFeatureClass(vectorDataPath + @"\" + str);
                        if (featureClass == null)
                            continue;
                        comReleaser.ManageLifetime(featureClass);
                        // The first class that opens supplies the count of features whose OID is
                        // not −1. The loop stops there, so later matches are ignored.
                        int sum = featureClass.FeatureCount(new QueryFilterClass() { WhereClause = featureClass.OIDFieldName + " <> -1" });
                        result = sum;
                        break;
                    }
                    return result;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(LayerName + "图层总数统计失败，", ex);
                return 0;
            }
        }

        /// <summary>
        /// Collects, as strings, the OIDs of polygon features that match an optional where clause
        /// and whose geodesic area exceeds areaThreshold. The cursor is recycling, so each
        /// NextFeature may reuse one feature object; only the OID text is kept.
        /// </summary>
        private List<string> GetFeatureIDs(IFeatureClass featureClass, string where, double areaThreshold)
        {
            List<string> featureIDs = new List<string>();
            using (var comReleaser = new ComReleaser())
            {
                IQueryFilter qf = new QueryFilterClass()
                {
                    SubFields = featureClass.OIDFieldName + "," + featureClass.ShapeFieldName
                };
                comReleaser.ManageLifetime(qf);

                // A blank where leaves the filter without a clause, so every feature is scanned.
                if (!string.IsNullOrWhiteSpace(where))
                {
                    qf.WhereClause = where;
                }
                IFeatureCursor cursor = featureClass.Search(qf, true);
                comReleaser.ManageLifetime(cursor);

                IFeature feature = null;
                comReleaser.ManageLifetime(feature);
                while ((feature = cursor.NextFeature()) != null)
                {
                    if (feature.Shape == null
                            || feature.Shape.IsEmpty
                            || feature.Shape.GeometryType != esriGeometryType.esriGeometryPolygon)
                        continue;

                    IAreaGeodetic geodetic = feature.Shape as IAreaGeodetic;
                    if (geodetic != null)
                    {
                        ILinearUnit linearUnit = new LinearUnitClass();
                        comReleaser.ManageLifetime(geodetic);
                        comReleaser.ManageLifetime(linearUnit);
                        double area = geodetic.get_AreaGeodetic(esriGeodeticType.esriGeodeticTypeGeodesic, linearUnit);
                        if (area > areaThreshold)
                        {
                            featureIDs.Add(String.Format("{0}", feature.OID));
                        }
                        double area2 = (feature.Shape as IArea).Area;
                    }
                }
            }
            return featureIDs;
        }
    }
}

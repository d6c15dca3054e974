/*
 * Re-filters check results against the datasets listed in a GeoObjectValue. FilterSelectionSet
 * chains a selection set through each dataset's filter. ResultFilterByGeometry reports whether a
 * geometry meets a matching feature in any dataset. CalGeometryValue reduces a geometry to one
 * size number that ResultWrite compares with its minimum. A failure on one dataset is appended to
 * exceptionInfo instead of thrown, so callers must check that string.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Carto;
using DRAMELIO.Data.ArcGIS;

namespace DRAMELIO.Check.FeatureRelation
{
    /// <summary>
    /// 有的规则需要对初检后的结果根据过滤条件进行二次过滤
    /// </summary>
    public static class ResultFilter
    {
        /// <summary>
        /// 判定对象在过滤对象图层中是否符合过滤条件
        /// </summary>
        /// <param name="filterGeoObjectValue"></param>
        /// <param name="filterWorkspace"></param>
        /// <param name="filterBuffer"></param>
        /// <param name="checkFeatureClass"></param>
        /// <param name="checkSelectionSet"></param>
        /// <param name="exceptionInfo"></param>
        /// <returns></returns>
        public static ISelectionSet FilterSelectionSet(
            GeoObjectValue filterGeoObjectValue,
            IWorkspace filterWorkspace,
            double filterBuffer,
            IFeatureClass checkFeatureClass,
            ISelectionSet checkSelectionSet,
            out string exceptionInfo)
        {
            exceptionInfo = string.Empty;
            // Starts as the input, so the input set comes back unchanged if DatasetObjects is
            // empty or every dataset fails.
            ISelectionSet outputSelectionSet = checkSelectionSet;

            foreach (GeoObjectValue.DatasetObjectValue datasetObjectValue in filterGeoObjectValue.DatasetObjects)
            {
                try
                {
                    using (ComReleaser comReleaser = new ComReleaser())
                    {
                        IFeatureClass filterFeatureClass = filterWorkspace.OpenFeatureClass(datasetObjectValue.Name);

                        // Each pass works on the previous pass's result: with datasets A and B,
                        // the input is filtered by A and that result by B.
                        outputSelectionSet = checkFeatureClass.GetSelectionSetByFilterForBigData(checkSelectionSet, filterFeatureClass, datasetObjectValue.Wherecause, filterBuffer);

                        // Feeding the output back in is what chains the filters; without it only
                        // the last dataset would affect the result.
                        checkSelectionSet = outputSelectionSet;
                    }
                }
                catch (System.Exception ex)
                {
                    // A failing dataset, such as one that cannot be opened, is recorded and the
                    // loop goes on with the set from the last successful pass.
                    exceptionInfo += "利用结果过滤要素集过滤检查结果[函数名：GetFilterSelectionSet]，原因为" + ex.Message + "。";
                }
            }

            return outputSelectionSet;
        }

        /// <summary>
        /// 判定几何对象在过滤对象图层中是否符合过滤条件
        /// </summary>
        /// <param name="filterGeoObjectValue"></param>
        /// <param name="filterWorkspace"></param>
        /// <param name="filterGeometry"></param>
        /// <param name="exceptionInfo"></param>
        /// <returns></returns>
        public static bool ResultFilterByGeometry(GeoObjectValue filterGeoObjectValue,
                                                  IWorkspace filterWorkspace,
                                                  IGeometry filterGeometry,
                                                  out string exceptionInfo)
        {
            exceptionInfo = string.Empty;
            // Stays false when DatasetObjects is empty, when nothing matches, or when every query
            // throws.
            bool nameConformance = false;

            foreach (GeoObjectValue.DatasetObjectValue datasetObjectValue in filterGeoObjectValue.DatasetObjects)
            {
                try
                {
                    using (ComReleaser comReleaser = new ComReleaser())
                    {
                        IFeatureClass filterFeatureClass = filterWorkspace.OpenFeatureClass(datasetObjectValue.Name);
                        // A feature matches when it passes the dataset's where clause and
                        // intersects the geometry.
                        List<int> outputIDList = filterFeatureClass.QueryFilterToFeatureIDList(datasetObjectValue.Wherecause, filterGeometry, esriSpatialRelEnum.esriSpatialRelIntersects);
                        comReleaser.ManageLifetime(outputIDList);
                        if (outputIDList.Count > 0)
                        {
                            nameConformance = true;
                            // One match in any dataset is enough, so the remaining datasets are
                            // not queried.
                            break;
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    // An error on one dataset doesn't stop the search, so a later dataset can
                    // still return true.
                    exceptionInfo += "利用结果过滤要素集过滤检查结果[函数名：GetFilterSelectionSet]，原因为" + ex.Message + "。";
                }
            }

            return nameConformance;
        }

        /// <summary>
        /// 计算几何的值，对于线，基于长度；对于面，基于面积；对于其他类型，返回0
        /// </summary>
        /// <param name="pGeometry"></param>
        /// <returns></returns>
        public static double CalGeometryValue(IGeometry pGeometry)
        {
            // A null geometry counts as 0, so any positive minimum in ResultWrite drops it.
            if (pGeometry == null)
                return 0;
            switch (pGeometry.GeometryType)
            {
                // Polygon, envelope and multipatch report area; a 20 by 5 envelope gives 100.
                case esriGeometryType.esriGeometryPolygon:
                    return (pGeometry as IArea).Area;
                case esriGeometryType.esriGeometryEnvelope:
                    return (pGeometry as IArea).Area;
                case esriGeometryType.esriGeometryMultiPatch:
                    return (pGeometry as IArea).Area;
                // An interior ring is reversed in place before its area is read, so the ring
                // passed in is changed by this call.
                case esriGeometryType.esriGeometryRing:
                    IRing pRing = pGeometry as IRing;
                    if (!pRing.IsExterior)
                        pRing.ReverseOrientation();
                    return (pRing as IArea).Area;
                // Line types and single curve segments report length.
                case esriGeometryType.esriGeometryPolyline:
                    return (pGeometry as IPolyline).Length;
                case esriGeometryType.esriGeometryLine:
                    return (pGeometry as ILine).Length;
                case esriGeometryType.esriGeometryPath:
                    return (pGeometry as IPath).Length;
                case esriGeometryType.esriGeometryBezier3Curve:
                    return (pGeometry as IBezierCurve).Length;
                case esriGeometryType.esriGeometryCircularArc:
                    return (pGeometry as ICircularArc).Length;
                case esriGeometryType.esriGeometryEllipticArc:
                    return (pGeometry as IEllipticArc).Length;
                // Point types have no length or area and count as 0, as do types not listed.
                case esriGeometryType.esriGeometryMultipoint:
                    return 0;
                case esriGeometryType.esriGeometryNull:
                    return 0;
                case esriGeometryType.esriGeometryPoint:
                    return 0;
                // A bag sums its members by recursion, mixing areas and lengths: a polygon of area
                // 10 plus a polyline of length 4 gives 14. Nested bags are summed the same way.
                case esriGeometryType.esriGeometryBag:
                    IGeometryCollection pGeometryCollection = pGeometry as IGeometryCollection;
                    double allLength = 0;
                    for (int i = 0; i < pGeometryCollection.GeometryCount; i++)
                    {
                        allLength += CalGeometryValue(pGeometryCollection.get_Geometry(i));
                    }
                    return allLength;
              }

            return 0;
        }
    }
}

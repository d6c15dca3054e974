/*
 * Represents one layer at a sheet edge as the set of its features that reach a search area, and
 * runs the edge-match check against a neighbouring layer. ParseMatchCheckFeatures queries features
 * intersecting the search polygon and can keep only those on one side of the edge. It wraps each
 * kept feature in a line or area match feature that parses its own check geometries. MatchCheck
 * then fixes the shared list of fields to compare and asks each feature to match itself with the
 * neighbour, so both layers must be parsed first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using DRAMELIO.Data.ArcGIS;
using DRAMELIO.Data.ArcGIS.Extension;

namespace DRAMELIO.Check.VectorEdgeMatch
{
    public class MatchCheckFeatureClass : MatchCheckObject, IEnumerable<MatchCheckFeature>
    {
        public MatchCheckFeatureCollection MatchCheckFeatures { get; private set; }
        /// <summary>
        /// Lazily flattens the geometries of every feature. It is re-evaluated on each enumeration,
        /// so it reflects features added or removed since the last one.
        /// </summary>
        public IEnumerable<MatchCheckGeometry> MatchCheckGeometrys
        {
            get
            {
                foreach (MatchCheckFeature matchFeature in this)
                {
                    foreach (MatchCheckGeometry matchGeometry in matchFeature)
                    {
                        yield return matchGeometry;
                    }
                }
            }
        }
        public IFeatureClass FeatureClass { get; private set; }

        public MatchCheckFeatureClass(IFeatureClass featureClass)
        {
            FeatureClass = featureClass;
            MatchCheckFeatures = new MatchCheckFeatureCollection();
        }

        /// <summary>
        /// 解析匹配检查要素
        /// </summary>
        public void ParseMatchCheckFeatures(IPolygon searchPolygon, IPolyline edge, enumFeatureDirection searchDirection = enumFeatureDirection.All)
        {
            ISpatialFilter filter = new SpatialFilterClass();
            filter.Geometry = searchPolygon;
            filter.SpatialRel = esriSpatialRelEnum.esriSpatialRelIntersects;

            // Only polyline and polygon classes are handled; other shape types leave the
            // collection empty.
            if (FeatureClass.ShapeType == esriGeometryType.esriGeometryPolyline)
            {
                IEnumerable<IFeature> features = FeatureClass.QueryFeature(filter, false);
                foreach (IFeature feat in features)
                {
                    if (searchDirection != enumFeatureDirection.All)
                    {
                        IPointCollection ips = feat.Shape as IPointCollection;
                        // The side of a line is judged from its middle vertex, PointCount / 2, so
                        // a line with 5 vertices is judged at its third vertex.
                        if (JudgeFeatureDirection(edge, ips.get_Point(ips.PointCount / 2)) != searchDirection)
                        {
                            continue;
                        }
                    }

                    MatchCheckFeature mcf = new LineMatchCheckFeature(feat);
                    mcf.ParseMatchGeometrys(searchPolygon, edge);
                    MatchCheckFeatures.Add(mcf);
                }
            }
            else if (FeatureClass.ShapeType == esriGeometryType.esriGeometryPolygon)
            {
                IEnumerable<IFeature> features = FeatureClass.QueryFeature(filter, false);
                foreach (IFeature feat in features)
                {
                    if (searchDirection != enumFeatureDirection.All)
                    {
                        IArea area = feat.Shape as IArea;
                        // A polygon is judged by its label point rather than by its outline.
                        if (JudgeFeatureDirection(edge, area.LabelPoint) != searchDirection)
                        {
                            continue;
                        }
                    }

                    MatchCheckFeature mcf = new AreaMatchCheckFeature(feat);
                    mcf.ParseMatchGeometrys(searchPolygon, edge);
                    MatchCheckFeatures.Add(mcf);
                }
            }
        }

        /// <summary>
        /// 判断要素的方向
        /// </summary>
        /// <param name="edge">图幅接边线</param>
        /// <param name="location">要素内的点</param>
        /// <returns>要素的接边方向</returns>
        public enumFeatureDirection JudgeFeatureDirection(IPolyline edge, IPoint location)
        {
            ICurve curve = edge;
            double distanceAlongCurve = 0;
            double distanceFromCurve = 0;
            bool bRightSideIn111 = false;
            IPoint pNeighbourPoint = new PointClass();

            // Only the side flag from QueryPointAndDistance is used, measured against the edge
            // without extending its ends.
            curve.QueryPointAndDistance(esriSegmentExtension.esriNoExtension, location, false, pNeighbourPoint, ref distanceAlongCurve, ref distanceFromCurve, ref bRightSideIn111);

            // Any point not reported on the right of the edge's direction counts as Left.
            return bRightSideIn111 == true ? enumFeatureDirection.Right : enumFeatureDirection.Left;
        }

        /// <summary>
        /// 更新匹配检查字段名索引数组
        /// </summary>
        /// <param name="neighborMCFC">相邻匹配检查图层对象</param>
        public void UpdateCheckFieldNameArray(MatchCheckFeatureClass neighborMCFC)
        {
            List<string> fieldNames = new List<string>();
            //接边检查字段参数不为空
            if (MatchCheckObject.ParamCheckFieldNameArray.Length > 0)
            {
                foreach (string paramname in MatchCheckObject.ParamCheckFieldNameArray)
                {
                    int thisIndex = this.FeatureClass.FindField(paramname);//针对某图层的内置字段索引
                    int anchorIndex = neighborMCFC.FeatureClass.FindField(paramname);//针对相邻图层的内置字段索引
                    //仅当两个图层字段内都包括该内置字段时，加入到待检查字段中
                    if (thisIndex < 0 || anchorIndex < 0)
                    {
                        continue;
                    }
                    fieldNames.Add(paramname);
                }
            }
            else
            {
                // Without explicit names, a field of this layer is compared when IsCustom accepts
                // it, its exact name is not in the ignore list, and the neighbour layer has it.
                for (int i = 0; i < this.FeatureClass.Fields.FieldCount; i++)
                {
                    IField thisField = this.FeatureClass.Fields.get_Field(i);
                    if (!thisField.IsCustom()) continue;
                    if (MatchCheckObject.ParamIgnoreFieldNameArray.Contains(thisField.Name)) continue;
                    if (neighborMCFC.FeatureClass.FindField(thisField.Name) < 0) continue;
                    fieldNames.Add(thisField.Name);
                }
            }
            //更新检查字段名索引数组
            MatchCheckObject.CheckFieldNameArray = fieldNames.ToArray();
        }

        /// <summary>
        /// 匹配检查
        /// </summary>
        /// <param name="neighborMCFC">匹配检查图层对象</param>
        public virtual void MatchCheck(MatchCheckFeatureClass neighborMCFC)
        {
            //更新匹配检查字段名索引数组
            this.UpdateCheckFieldNameArray(neighborMCFC);

            // This runs after the field list is updated, so each MatchWith sees fields that exist
            // in both layers of this pair.
            foreach (MatchCheckFeature mf in this)
            {
                mf.MatchWith(neighborMCFC);
            }
        }

        /// <summary>
        /// Enumeration goes through the feature collection in insertion order.
        /// </summary>
        public IEnumerator<MatchCheckFeature> GetEnumerator()
        {
            return this.MatchCheckFeatures.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.MatchCheckFeatures.GetEnumerator();
        }
    }
}

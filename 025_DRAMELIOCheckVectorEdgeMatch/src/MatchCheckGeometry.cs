/*
 * Holds one geometry of a feature, reduces it to the vertices where it meets the edge line, and
 * compares those vertices with another geometry's to decide location and attribute matching.
 * ParseMatchCheckPoints must run first: it fills CheckPointCollection with points that need
 * partners across the edge and UnMatchedPoints with points already judged faulty. MatchWith then
 * flags check points on both sides as Matched and sets LocationMatched and AttributeMatched, which
 * the caller reads to build its report. Distances are compared against the shared _Tolerance.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;

namespace DRAMELIO.Check.VectorEdgeMatch
{
    /// <summary>
    /// 地类图斑geometry
    /// </summary>
    public class MatchCheckGeometry : MatchCheckObject,  IEnumerable<MatchCheckPoint>
    {

        public MatchCheckPointCollection CheckPointCollection { get; private set; }

        /// <summary>
        /// Points that fail without any pairing: an isolated point off the edge, a single touching
        /// vertex, a vertex between the stretch ends lying off the edge, or the nearest vertex of a
        /// geometry that never reaches the edge.
        /// </summary>
        public MatchCheckPointCollection UnMatchedPoints { get; private set; }

        /// <summary>
        /// 位置是否接边
        /// </summary>
        public bool LocationMatched { get; private set; }

        /// <summary>
        /// 属性是否接边
        /// </summary>
        public bool AttributeMatched { get; private set; }
        /// <summary>
        /// The field name reported by FieldValueEqualWith; set only when location matched and
        /// attributes did not.
        /// </summary>
        public string AttributeUnMatchedMsg { get; private set; }

        /// <summary>
        /// 几何体所在要素
        /// </summary>
        public IFeature Feature { get; private set; }

        /// <summary>
        /// 几何体
        /// </summary>
        public IGeometry Geometry { get; private set; }

        public String Id { get; private set; }

        /// <summary>
        /// 初始化MatchCheckGeometry
        /// </summary>
        /// <param name="feature">几何体所在要素</param>
        /// <param name="geometry">几何体</param>
        public MatchCheckGeometry(IFeature feature, IGeometry geometry)
        {
            this.Feature = feature;
            this.Geometry = geometry;
            // A fresh GUID per instance, so Equals and GetHashCode tell apart several geometries
            // taken from the same feature.
            this.Id = Guid.NewGuid().ToString();
            this.CheckPointCollection = new MatchCheckPointCollection();
            this.UnMatchedPoints = new MatchCheckPointCollection(); 
        }
        /// <summary>
        /// 地类图斑初始化范围边
        /// </summary>
        /// <param name="edge">接边线</param>
        /// <param name="closeLine">指几何体是否为闭合曲线</param>
        public void ParseMatchCheckPoints(IPolyline edge, bool closeLine = false)
        {
            // A point geometry yields one check point when within five tolerances of the edge,
            // e.g. tolerance 0.001 accepts distances under 0.005; otherwise it is stored as
            // unmatched with TouchBoundary false.
            if (this.Geometry.GeometryType == esriGeometryType.esriGeometryPoint) //如果地类图斑是点
            {
                MatchCheckPoint point = new MatchCheckPoint(this, this.Geometry as IPoint, true);
                IProximityOperator proximityOperator = this.Geometry as IProximityOperator;
                if (proximityOperator.ReturnDistance(edge) < 5 * _Tolerance) //如果点位于接边线上，则认为这个点在范围边上
                {
                    this.CheckPointCollection.Add(point);
                }
                else
                {
                    point.TouchBoundary = false;
                    this.UnMatchedPoints.Add(point);
                }
            }
            else if (this.Geometry.GeometryType == esriGeometryType.esriGeometryPolygon)
            {
                // For polygons, the first and last vertices lying within half a tolerance of the
                // edge bound the stretch of boundary that runs along it.
                IPointCollection pointCollection = this.Geometry as IPointCollection;
                int firstPointIndex = -1;
                int lastPointIndex = -1;
                double firstPointDistance = double.MaxValue;
                for (int i = 0; i < pointCollection.PointCount; i++)
                {
                    IProximityOperator proximityOperator = pointCollection.get_Point(i) as IProximityOperator;
                    double distance = proximityOperator.ReturnDistance(edge);
                    if (distance < _Tolerance / 2)
                    {
                        firstPointIndex = i;
                        break;
                    }
                }

                // With closeLine the final vertex, which in a closed ring repeats the first, is
                // skipped so the backward scan does not simply find the first point again; the
                // scan stops at index 1.
                int startIndex = closeLine ? (pointCollection.PointCount - 2) : (pointCollection.PointCount - 1);
                for (int i = startIndex; i > 0; i--)
                {
                    IProximityOperator proximityOperator = pointCollection.get_Point(i) as IProximityOperator;
                    double distance = proximityOperator.ReturnDistance(edge);
                    if (distance < _Tolerance / 2)
                    {
                        lastPointIndex = i;
                        break;
                    }
                }

                // No vertex reaches the edge: unless single points are ignored, the vertex nearest
                // the edge is reported as unmatched with TouchBoundary false.
                if (firstPointIndex < 0 || lastPointIndex < 0)
                {
                    if (!this.IsIgnoreSinlePoint)
                    {
                        double minDistance = double.MaxValue;
                        int iMinDistance = -1;
                        for (int i = 0; i < pointCollection.PointCount; i++)
                        {
                            IProximityOperator proximityOperator = pointCollection.get_Point(i) as IProximityOperator;
                            double distance = proximityOperator.ReturnDistance(edge);
                            if (distance < minDistance)
                            {
                                minDistance = distance;
                                iMinDistance = i;
                            }
                        }

                        MatchCheckPoint checkPoint = new MatchCheckPoint(this, pointCollection.get_Point(iMinDistance), true);
                        checkPoint.TouchBoundary = false;
                        this.UnMatchedPoints.Add(checkPoint);
                    }
                }
                else if (firstPointIndex == lastPointIndex)
                {
                    // Only one vertex lies on the edge, so there is no stretch to match and that
                    // vertex is stored as unmatched with TouchBoundary false.
                    MatchCheckPoint checkPoint = new MatchCheckPoint(this, pointCollection.get_Point(firstPointIndex), true);
                    checkPoint.TouchBoundary = false;
                    this.UnMatchedPoints.Add(checkPoint);
                }
                else
                {
                    // The two ends of the stretch become the check points that must find partners
                    // in the neighbouring geometry.
                    MatchCheckPoint checkFirstPoint = new MatchCheckPoint(this, pointCollection.get_Point(firstPointIndex), true);
                    MatchCheckPoint checkLastPoint = new MatchCheckPoint(this, pointCollection.get_Point(lastPointIndex), true);
                    this.CheckPointCollection.Add(checkFirstPoint);
                    this.CheckPointCollection.Add(checkLastPoint);

                    // Closed lines stop here, so their intermediate vertices are not tested.
                    if (closeLine) return;

                    // Vertices between the ends that stray more than one tolerance from the edge
                    // become unmatched; with tolerance 0.001 a vertex at 0.0007 is neither an end
                    // nor a fault.
                    for (int i = firstPointIndex; i <= lastPointIndex; i++)
                    {
                        IProximityOperator proximityOperator = pointCollection.get_Point(i) as IProximityOperator;
                        if (proximityOperator.ReturnDistance(edge) > _Tolerance) 
                        {
                            MatchCheckPoint checkPoint = new MatchCheckPoint(this, pointCollection.get_Point(i), true);
                            this.UnMatchedPoints.Add(checkPoint);
                        }
                    }
                }
            }
        }

        #region 与地类之间匹配

        /// <summary>
        /// 与地类图斑进行匹配
        /// </summary>
        /// <param name="matchCheckGeometry"></param>
        public void MatchWith(MatchCheckGeometry matchCheckGeometry)
        {
            // Nothing is compared when either side has no check points, leaving LocationMatched as
            // it was.
            if (this.CheckPointCollection.Count < 1 || matchCheckGeometry.CheckPointCollection.Count < 1) return;
            bool thisAlMatched = true;
            // Every own check point must lie strictly within _Tolerance of some point of the other
            // geometry; partners may be reused, and both points of each pair are flagged Matched.
            foreach (MatchCheckPoint point in this)
            {
                bool isMatched = false;
                foreach (MatchCheckPoint dlxzPoint in matchCheckGeometry)
                {
                    if (point.DistanceLessThan(dlxzPoint, _Tolerance))
                    {
                        point.Matched = true;
                        dlxzPoint.Matched = true;
                        isMatched = true;
                        break;
                    }
                }
                if (!isMatched) thisAlMatched = false;
            }
            // LocationMatched is only ever set to true, so one fully matching partner suffices;
            // AttributeMatched reflects the last geometry that matched in location.
            if (thisAlMatched)
            {
                this.LocationMatched = true;
                string unMatchFieldName;
                if (!FieldValueMatchCheckTool.FieldValueEqualWith(this.Feature, matchCheckGeometry.Feature, CheckFieldNameArray, out unMatchFieldName))
                {
                    this.AttributeMatched = false;
                    this.AttributeUnMatchedMsg = unMatchFieldName;
                }
                else
                    this.AttributeMatched = true;
            }
        }


        /// <summary>
        /// Candidates are tried in order, and flags accumulate across calls.
        /// </summary>
        public void MatchWith(IEnumerable<MatchCheckGeometry> geometrys)
        {
            foreach (MatchCheckGeometry geometry in geometrys) this.MatchWith(geometry);
        }

        #endregion

        #region 重写方法
        //判断两个对象是否相等，相同FID和相同geometry ID认为是同一个对象
        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (!(obj is MatchCheckGeometry)) return false;
            MatchCheckGeometry dlxzGeometry = obj as MatchCheckGeometry;
            // Requires the same feature OID and the same GUID; as each constructor draws its own
            // GUID, separately built instances do not compare equal.
            if (!(this.Feature.OID == dlxzGeometry.Feature.OID)) return false;
            if (!this.Id.Equals(dlxzGeometry.Id)) return false;
            return true;
        }
        public override int GetHashCode()
        {
            // Combines the same two values Equals compares, so equal objects share a hash code.
            return string.Format("{0}@{1}", this.Feature.OID, this.Id).GetHashCode();
        }

        #endregion

        public IEnumerator<MatchCheckPoint> GetEnumerator()
        {
            // Enumeration yields only the check points, not UnMatchedPoints.
            return this.CheckPointCollection.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.CheckPointCollection.GetEnumerator();
        }
    }
}

/*
 * Wraps one feature together with the geometries a subclass extracts from it through
 * ParseMatchGeometrys, and exposes them for enumeration. Matching fans out: MatchWith hands each
 * other feature, seen as a sequence of its own geometries, to every geometry held here, so each
 * pair of geometries from the two features gets compared.
 */
using System.Collections.Generic;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geodatabase;

namespace DRAMELIO.Check.VectorEdgeMatch
{
    /// <summary>
    /// 接边检查要素
    /// </summary>
    public abstract class MatchCheckFeature : MatchCheckObject, IEnumerable<MatchCheckGeometry>
    {
        /// <summary>
        /// Empty until ParseMatchGeometrys fills it; MatchWith and enumeration see nothing before
        /// that.
        /// </summary>
        protected MatchCheckGeometryCollection MatchCheckGeometrys { get; private set; }

        public IFeature Feature { get; private set; }

        protected MatchCheckFeature(IFeature feature)
        {
            this.Feature = feature;
            MatchCheckGeometrys = new MatchCheckGeometryCollection();
        }

        public abstract void ParseMatchGeometrys(IPolygon searchPolygon, IPolyline edge);

        /// <summary>
        /// 地类图斑是否跨立接边线
        /// </summary>
        /// <param name="edge"></param>
        /// <returns></returns>
        public bool ThroughEdge(IPolyline edge)
        {
            IRelationalOperator r = edge as IRelationalOperator;
            // Crosses is asked of the edge line with the feature's current Shape as the other
            // operand.
            return r.Crosses(this.Feature.Shape);
        }

        /// <summary>
        /// 当前要素中的几何体与传入的几何体之间进行匹配
        /// </summary>
        /// <param name="features"></param>
        public void MatchWith(IEnumerable<MatchCheckFeature> features)
        {
            foreach (MatchCheckFeature feature in features) this.MatchWith(feature);
        }

        public void MatchWith(MatchCheckFeature feature)
        {
            foreach (var g in this)
            {
                // feature is passed as an IEnumerable<MatchCheckGeometry>, so this resolves to the
                // overload that tries g against each of the other feature's geometries in turn.
                g.MatchWith(feature);
            }
        }

        public IEnumerator<MatchCheckGeometry> GetEnumerator()
        {
            return this.MatchCheckGeometrys.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.MatchCheckGeometrys.GetEnumerator();
        }
    }
}

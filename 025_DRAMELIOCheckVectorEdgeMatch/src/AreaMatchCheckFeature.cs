/*
 * Turns a polygon feature into the boundary pieces that fall inside a search area along a sheet
 * edge, so they can be matched against a neighbouring sheet. ParseMatchGeometrys first calls
 * ParseBoundary to turn each exterior ring into its own polyline. It keeps the rings that touch or
 * cross the search polygon and clips them to it. Every resulting path becomes a separate
 * MatchCheckGeometry; its match points are parsed against the edge, and it is added to the
 * inherited MatchCheckGeometrys list.
 */
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
namespace DRAMELIO.Check.VectorEdgeMatch
{
    /// <summary>
    /// 多边形匹配检查要素
    /// </summary>
    public class AreaMatchCheckFeature : MatchCheckFeature
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="polygonFeature">图层要素（来自数据管理应用程序）</param>
        public AreaMatchCheckFeature(IFeature polygonFeature)
            : base(polygonFeature)
        {
        }

        /// <summary>
        /// 根据搜索范围，图幅接边线，解析匹配检查要素内的匹配检查区域
        /// </summary>
        /// <param name="searchPolygon">搜索范围</param>
        /// <param name="edge">图幅接边线</param>
        public override void ParseMatchGeometrys(IPolygon searchPolygon, IPolyline edge)
        {
            //获取匹配检查面要素对应的Geometry
            IPolygon4 polygon = Feature.Shape as IPolygon4;
            //解析匹配检查面要素或者记录的边界线为单段线集合
            List<IPolyline> boundarys = ParseBoundary(polygon);

            // Where is lazy, so this disjoint test runs during the foreach below, and rings lying
            // wholly outside the search area are skipped before Intersect is called.
            IRelationalOperator ro = searchPolygon as IRelationalOperator;
            //获取与搜索范围相交的单段边界线
            IEnumerable<IPolyline> polylines = boundarys.Where(p => !ro.Disjoint(p));
            //将单段边界线与搜索范围做交，释放出来的多段线记录为一个匹配检查要素与搜索范围相交的一条边界Geometry
            foreach (IPolyline polyline in polylines)
            {
                ITopologicalOperator to = polyline as ITopologicalOperator;
                // Asking for dimension 1 keeps only the linear overlap. A ring that crosses the
                // search strip twice returns a polyline with two paths, which gives two separate
                // check geometries below.
                IGeometry ig = to.Intersect(searchPolygon, esriGeometryDimension.esriGeometry1Dimension);
                if (ig == null || ig.IsEmpty == true) continue;

                IGeometryCollection igc = ig as IGeometryCollection;
                //当查询的范围与图层要素轮廓线没有相交重叠段时则继续进行下一条图层要素轮廓线查询
                if (igc.GeometryCount < 1)
                {
                    continue;
                }

                for (int i = 0; i < igc.GeometryCount; i++)
                {
                    IGeometry g = igc.get_Geometry(i);
                    //如果是IPath
                    if (g is IPath)
                    {
                        // Each clipped path is wrapped in a new polyline in the same spatial
                        // reference, so it can be matched on its own.
                        IPolyline line = DRAMELIO.Data.ArcGIS.GeometryUtil.CreatePolyline(g.SpatialReference);

                        IGeometryCollection newGeoset = line as IGeometryCollection;
                        newGeoset.AddGeometry(g);

                        line.SimplifyNetwork();

                        MatchCheckGeometry mcg = new MatchCheckGeometry(Feature, line);
                        //解析接边匹配检查点
                        mcg.ParseMatchCheckPoints(edge, false);

                        MatchCheckGeometrys.Add(mcg);
                    }
                }
            }
        }

        /// <summary>
        /// 解析面要素的轮廓外环边界线
        /// </summary>
        /// <param name="polygon"></param>
        /// <returns></returns>
        private List<IPolyline> ParseBoundary(IPolygon4 polygon)
        {
            // Only exterior rings are read, so holes in the polygon never produce check
            // geometries, and a multipart polygon yields one polyline per outer ring.
            List<IPolyline> polylines = new List<IPolyline>();

            IGeometryBag geobag = polygon.ExteriorRingBag;
            IGeometryCollection geometrycollection = geobag as IGeometryCollection;
            for (int i = 0; i < geometrycollection.GeometryCount; ++i)
            {
                IRing ring = geometrycollection.get_Geometry(i) as IRing;
                ISegmentCollection existingSegCol = ring as ISegmentCollection;  //类型转换
                IPolyline newline = DRAMELIO.Data.ArcGIS.GeometryUtil.CreatePolyline(polygon.SpatialReference);
                ISegmentCollection newPolylineSegCol = newline as ISegmentCollection;  //类型转换
                // The ring's segments are copied into a polyline, so the later relational and
                // topological operations treat the boundary as a line rather than an area.
                newPolylineSegCol.SetSegmentCollection(existingSegCol);
                newline.SimplifyNetwork();   //使线段和其相邻的线段连接在一起

                polylines.Add(newline);
            }

            return polylines;
        }
    }
}

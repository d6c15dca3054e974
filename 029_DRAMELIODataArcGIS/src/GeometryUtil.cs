/*
 * Static ArcObjects geometry helpers. The WKB converters report success as a bool and give
 * problems through an out message instead of throwing. The creators make points with optional
 * coordinates, multipoints, polylines and polygons, with a given spatial reference or one from
 * SpatialReferenceUtil.CreateUnKnownSRS when none is passed. Union, difference and intersection
 * use topological operators; they rethrow failures as a plain Exception with a prefixed message
 * and force a garbage collection in their finally blocks. Each WKB conversion creates its own
 * geometry environment and releases it through a ComReleaser.
 */
using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using static System.Math;

namespace DRAMELIO.Data.ArcGIS
{
    public static class GeometryUtil
    {
        #region 转换
        /// <summary>
        /// 将Geometry转换为Wkb
        /// </summary>
        /// <param name="geometry"></param>
        /// <param name="wkb"></param>
        /// <returns></returns>
        public static bool GeometryToWkb(IGeometry geometry, out byte[] wkb, out string msg)
        {
            // Both outputs are set before any check, so callers get defined values on every false
            // return.
            msg = string.Empty;
            wkb = null;

            using (ESRI.ArcGIS.ADF.ComReleaser comReleaser = new ESRI.ArcGIS.ADF.ComReleaser())
            {

                IGeometryFactory3 pGeomEnv = new GeometryEnvironmentClass();
                comReleaser.ManageLifetime(pGeomEnv);

                try
                {
                    // Null and empty geometries return false with a message instead of producing
                    // WKB for an empty shape.
                    if (geometry == null || geometry.IsEmpty)
                    {
                        msg = "geometry对象为NULL,返回NULL";
                        return false;
                    }
                    // The factory returns a variant, which is taken as a byte array by cast.
                    wkb = pGeomEnv.CreateWkbVariantFromGeometry(geometry) as byte[];
                    return true;
                }
                catch (Exception ex)
                {
                    msg = "IGeometry对象转换为Wkb对象失败,信息:" + ex.Message + ",程序位置:" + ex.StackTrace;
                    return false;
                }
            }
        }

        /// <summary>
        /// 将Wkb转换为Geometry
        /// </summary>
        /// <param name="geometry"></param>
        /// <param name="wkb"></param>
        /// <returns></returns>
        public static bool WkbToGeometry(byte[] wkb, out IGeometry geometry, out string msg)
        {

            msg = string.Empty;
            geometry = null;

            try
            {
                // A null or zero-length array returns false before any COM object is created.
                if (wkb == null || wkb.Length < 1)
                {
                    msg = "Wkb对象为NULL,返回NULL";
                    return false;
                }
                using (ESRI.ArcGIS.ADF.ComReleaser comReleaser = new ESRI.ArcGIS.ADF.ComReleaser())
                {
                    IGeometryFactory3 pGeomEnv = new GeometryEnvironmentClass();
                    comReleaser.ManageLifetime(pGeomEnv);

                    int iBytes;
                    // The geometry goes straight into the out parameter; iBytes receives the
                    // number of bytes consumed.
                    pGeomEnv.CreateGeometryFromWkbVariant(wkb, out geometry, out iBytes);

                    return true;
                }
            }
            catch (Exception ex)
            {
                msg = "Wkb对象转换为IGeometry对象失败,信息:" + ex.Message + ",程序位置:" + ex.StackTrace;
                return false;
            }
        }
        #endregion

        #region 创建

        /// <summary>
        /// 创建一个点
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns></returns>
        public static IPoint CreatePoint(ISpatialReference spatialReference, double x = Double.NaN, double y = Double.NaN)
        {

            IPoint point = new PointClass();
            point.SpatialReference = spatialReference;
            // Coordinates are set only when both are numbers; for example, CreatePoint(sr, 3,
            // double.NaN) returns a point without coordinates.
            if (!double.IsNaN(x) && !double.IsNaN(y))
            {
                point.PutCoords(x,y);
            }
            return point;
        }

        /// <summary>
        /// With no spatial reference argument, the point gets an unknown one from
        /// SpatialReferenceUtil before delegating to the overload above.
        /// </summary>
        public static IPoint CreatePoint(double x = Double.NaN, double y = Double.NaN)
        {
            ISpatialReference spatialReference = SpatialReferenceUtil.CreateUnKnownSRS();
            return CreatePoint(spatialReference, x, y);
        }

        /// <summary>
        /// 创建一个多点
        /// </summary>
        /// <returns></returns>
        public static IMultipoint CreateMultiPoint(ISpatialReference spatialReference)
        {
            IMultipoint multiPoint = new MultipointClass();
            multiPoint.SpatialReference = spatialReference;
            return multiPoint;
        }

        public static IMultipoint CreateMultiPoint()
        {
            ISpatialReference spatialReference = SpatialReferenceUtil.CreateUnKnownSRS();
            return CreateMultiPoint(spatialReference);
        }

        /// <summary>
        /// 创建一个空间参考可选的IPolyline
        /// </summary>
        /// <param name="spatialReference"></param>
        /// <returns></returns>
        public static IPolyline CreatePolyline(ISpatialReference spatialReference)
        {

            IPolyline polyline = new PolylineClass();
            polyline.SpatialReference = spatialReference;
            return polyline;
        }

        /// <summary>
        /// 创建一个空间参考未知的IPolyline
        /// </summary>
        /// <returns></returns>
        public static IPolyline CreatePolyline()
        {
            ISpatialReference spatialReference = SpatialReferenceUtil.CreateUnKnownSRS();
            return CreatePolyline(spatialReference);
        }

        /// <summary>
        /// 创建一个空间参考可选的IPolgon
        /// </summary>
        /// <param name="spatialReference"></param>
        /// <returns></returns>
        public static IPolygon CreatePolygon(ISpatialReference spatialReference)
        {

            IPolygon polygon = new PolygonClass();
            polygon.SpatialReference = spatialReference;
            return polygon;
        }


        /// <summary>
        /// 创建一个空间参考未知的IPolgon
        /// </summary>
        /// <returns></returns>
        public static IPolygon CreatePolygon()
        {
            ISpatialReference spatialReference = SpatialReferenceUtil.CreateUnKnownSRS();
            return CreatePolygon(spatialReference);
        }
        #endregion

        #region 空间关系
        /// <summary>
        /// 将一系列几何合并成一个几何
        /// </summary>
        /// <param name="geometries"></param>
        /// <returns></returns>
        public static IGeometry UnionGeometry(IEnumerable<IGeometry> geometries)
        {

            if (geometries == null)
                throw new Exception("UnionGeometry不能联合空几何");

            if (geometries.Any() == false)
                throw new Exception("联合几何迭代器内几何个数为0，无法联合");

            // A single geometry is returned as the same instance, without union or cloning. The
            // sequence is enumerated several times (Any, Count, ElementAt, foreach), so it must
            // yield the same items each time.
            if (geometries.Count() == 1)
                return geometries.ElementAt(0);

            IGeometryBag geometryBag = new GeometryBagClass();

            // ArcGIS会将gemeries都归并成一个polyline，需要自行将spatialreference添加到polyline内
            ISpatialReference spatialReference = ((geometries.ElementAt(0).SpatialReference as IClone).Clone()) as ISpatialReference;
            // The bag gets a clone of the first geometry's spatial reference rather than sharing
            // that object.
            geometryBag.SpatialReference = spatialReference;

            object missingObj = Type.Missing;
            int i = 0;
            GeometryEnvironmentClass geometryEnvironment= new GeometryEnvironmentClass();
            
            // The result starts as an empty geometry of the first element's type, for example an
            // empty polygon for polygon inputs, and ConstructUnion fills it in place.
            geometryEnvironment.CreateEmptyGeometryByType(geometries.ElementAt(0).GeometryType, out IGeometry geometryResult);
            ITopologicalOperator unionedPolygonTop = (ITopologicalOperator)geometryResult;

            try
            {                
                foreach (IGeometry geometry in geometries)
                {
                    i++;
                    ((IGeometryCollection)geometryBag).AddGeometry(geometry, ref missingObj, ref missingObj);
                }
                                
                // The bag is passed as IEnumGeometry so that ConstructUnion reads every added
                // geometry in one call.
                unionedPolygonTop.ConstructUnion(geometryBag as ESRI.ArcGIS.Geometry.IEnumGeometry);
                geometryBag.SetEmpty();
                return geometryResult;
            }
            catch (Exception ex)
            {
                throw new Exception("UnionGeometry联合要素失败," + ex.Message);
            }
            finally
            {
                // The bag is emptied and its COM object released whether the union succeeded or
                // failed; the returned result is a separate object.
                geometryBag.SetEmpty();
                if (geometryBag != null)
                    ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(geometryBag);
                GC.Collect();
            }
        }


        /// <summary>
        /// 特殊情况下，要素太多时直接使用其他IUnion函数可能会异常中断，使用ITopologicalOperator接口的ConstructUnion方法替代
        /// 这个方法极耗资源且耗时，数百万个要素合并，服务器资源要三四十GB
        /// </summary>
        /// <param name="geometryBag">要素数组</param>
        /// <returns></returns>
        public static IGeometry GeometryBagToGeometry(ISpatialReference spatialReference, esriGeometryType esriGeometryType, IGeometryBag geometryBag)
        {
            IGeometry geometryCollection = null;
            switch (esriGeometryType)
            {
                // Only polygon and polyline targets are supported; any other type, such as points,
                // reaches the throw below.
                case esriGeometryType.esriGeometryPolygon:
                    geometryCollection = new PolygonClass();
                    break;
                case esriGeometryType.esriGeometryPolyline:
                    geometryCollection = new PolylineClass();
                    break;
                default:
                    geometryCollection = null;
                    break;

            }

            if (geometryCollection == null)
            {
                throw new Exception("几何集合并失败，无法创建非线面类型的集合对象");
            }
            geometryCollection.SpatialReference = spatialReference;

            ITopologicalOperator topOp = geometryCollection as ITopologicalOperator;

            if (topOp != null)
            {
                try
                {
                    // The simplicity check runs on the newly created empty collection, before the
                    // union fills it.
                    if (!topOp.IsSimple)
                        topOp.Simplify();

                    // ConstructUnion replaces the collection's content with the union of every
                    // geometry in the bag.
                    topOp.ConstructUnion(geometryBag as IEnumGeometry);
                    geometryCollection = topOp as IGeometry;
                }
                catch (Exception ex)
                {
                    // The message includes the bag's geometry count to show how large the input
                    // was.
                    throw new Exception(string.Format("几何集合并失败，要素太多：{0},{1}", (geometryBag as IEnumGeometry).Count, ex.Message));
                }
                finally
                {
                    System.GC.Collect();
                }
            }
            return geometryCollection;
        }
        #endregion

        #region 计算

   
        /// <summary>
        /// 利用拓扑接口计算两个几何的差集
        /// </summary>
        /// <param name="geometry1">被减去的几何</param>
        /// <param name="geometry2">减去的几何</param>
        /// <returns>几何</returns>
        public static IGeometry DifferenceTopologicalOperator(IGeometry geometry1, IGeometry geometry2)
        {
            IGeometry differenceGeometry = null;
            // A null or non-topological geometry1 gives a null operator, so the method returns
            // null without calling Difference.
            ITopologicalOperator topologicalOperator = geometry1 as ITopologicalOperator;
            if (topologicalOperator != null)
            {
                try
                {
                    // The result is the part of geometry1 not covered by geometry2.
                    differenceGeometry = topologicalOperator.Difference(geometry2);
                }
                catch (Exception ex)
                {
                    throw new Exception("几利用拓扑接口计算两个几何的差集失败," + ex.Message);
                }
                finally
                {
                    System.GC.Collect();
                }
            }

            return differenceGeometry;
        }

        /// <summary>
        /// 计算当前几何和指定几何的交集
        /// </summary>
        /// <param name="topologicalOperator2"></param>
        /// <param name="geometry"></param>
        /// <param name="esriGeometryDimension"></param>
        /// <returns></returns>
        public static IGeometry GetIntersectGeometry(ITopologicalOperator2 topologicalOperator2, IGeometry geometry, esriGeometryDimension esriGeometryDimension)
        {
            IGeometry returnGeomtry = null;

            // A null or empty geometry returns null before the operator is used; a null operator
            // also leads to a null return.
            if (geometry == null || geometry.IsEmpty)
                return null;

            if (topologicalOperator2 != null)
            {
                try
                {
                    // The dimension argument picks the dimension of the output; for example,
                    // asking two polygons for a one-dimensional result gives their shared boundary
                    // lines.
                    returnGeomtry = topologicalOperator2.Intersect(geometry, esriGeometryDimension);
                }
                catch (Exception ex)
                {
                    throw new Exception("利用拓扑接口计算两个几何的交集失败," + ex.Message);
                }
                finally
                {
                    System.GC.Collect();
                }
            }

            return returnGeomtry;
        }
        #endregion
    }
}

/*
 * Uses an IIndexQuery2 spatial index to find features crossing a geometry, and splits a polyline
 * into the parts inside and outside those polygons. SplitGeomtery calls IntersectedFeatures for
 * candidate IDs, reads their shapes from the given feature class, unions them, then intersects and
 * differences the line against the union. The index's IDs are passed to featureClass.GetFeature,
 * so the index has to cover that same feature class.
 */
using System;
using System.Collections.Generic;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using System.Runtime.InteropServices;
namespace DRAMELIO.Data.ArcGIS.Extension
{
    /// <summary>
    /// IIndexQuery2的扩展类
    /// </summary>
    public static class IndexQuery2Ext
    {
        /// <summary>
        /// 使用指定的面要素图层,分割线要素
        /// </summary>
        /// <param name="indexQuery2">空间索引服务对象</param>
        /// <param name="featureClass">分割线的要素类</param>
        /// <param name="queryGeometry">待分割的线要素</param>
        /// <param name="intersectIds">与线相交的面要素的ID数组</param>
        /// <param name="inPart">在面要素内的线部分</param>
        /// <param name="outPart">在面要素外的线部分</param>
        public static void SplitGeomtery(this IIndexQuery2 indexQuery2, IFeatureClass featureClass, IPolyline queryGeometry, out Int32[] intersectIds, out IPolyline inPart, out IPolyline outPart)
        {
            if (featureClass.ShapeType != esriGeometryType.esriGeometryPolygon)
                throw new Exception("仅支持使用面要素类分割线要素类");
            //读取与要素相交的要素
            intersectIds = IntersectedFeatures(indexQuery2, queryGeometry);
            //没有叠加要素
            if (intersectIds.Length == 0)
            {
                // With no polygon hit, the whole line is outside: inPart is null and outPart is a
                // clone, so callers can change it without touching queryGeometry.
                inPart = null;
                outPart = ((queryGeometry as IClone).Clone()) as IPolyline;
            }//叠加了几个要素,仅计算了叠加要素的Shape,没有计算他们的属性
            else
            {
                List<IGeometry> geomList = new List<IGeometry>();
                foreach (int id in intersectIds)
                {
                    IFeature f = featureClass.GetFeature(id);
                    geomList.Add(f.ShapeCopy);
                    // ShapeCopy gives a geometry independent of the feature, so each feature's COM
                    // object can be released inside the loop.
                    ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(f);
                }
                //几何联合成几何
                IGeometry unionedGeometry = GeometryUtil.UnionGeometry(geomList);
                //获取在叠加要素内的线部分,其是两个Geometry的交互结果
                IGeometry inPartGeom = (unionedGeometry as ITopologicalOperator).Intersect(queryGeometry, esriGeometryDimension.esriGeometry1Dimension);
                //获取在叠加要素外的线部分,其是两个Geometry的差异结果
                IGeometry outPartGeom = (queryGeometry as ITopologicalOperator).Difference(unionedGeometry);
                // Empty results map to null, never to an empty polyline; a result that is not a
                // polyline also comes out null through the as cast.
                if (null == inPartGeom || inPartGeom.IsEmpty)
                    inPart = null;
                else
                    inPart = inPartGeom as IPolyline;
                if (null != outPartGeom && !outPartGeom.IsEmpty && !(outPartGeom is IPoint))//两个对象的边缘相连时,差异结果可能为点
                    outPart = outPartGeom as IPolyline;
                else
                    outPart = null;
            }
        }

        /// <summary>
        /// 检查指定的几何对象与空间索引内所在表格中的哪些要素求交
        /// </summary>
        /// <param name="queryGeometry">需要检查的几何</param>
        /// <returns>相交要素的FID数组</returns>
        public static Int32[] IntersectedFeatures(this IIndexQuery2 indexQuery2, IGeometry queryGeometry)
        {
            // A null or empty geometry throws here, and SplitGeomtery inherits this check.
            if (null == queryGeometry || queryGeometry.IsEmpty) throw new Exception("不能查询空几何");
            object idsObj;
            indexQuery2.IntersectedFeatures(queryGeometry, out idsObj);
            // The index returns IDs through an object; null or zero length yields an empty array
            // rather than null.
            if (null == idsObj || (idsObj as Array).Length < 1)
            {
                return new Int32[] { };
            }
            else
            {
                Array arr = idsObj as Array;
                List<Int32> lst = new List<int>();
                for (int i = 0; i < arr.Length; i++)
                {
                    // Each element goes through Convert.ToInt32, whatever numeric type the
                    // returned array holds.
                    lst.Add(Convert.ToInt32(arr.GetValue(i)));
                }
                return lst.ToArray();
            }
        }
    }
}

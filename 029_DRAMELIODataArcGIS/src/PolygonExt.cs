/*
 * Tests polygons for minimum width and minimum area, and opens raster datasets by name from a
 * workspace. Width is judged by shrinking the polygon with a negative buffer of half the width and
 * checking whether anything remains; the overload with an output list also splits a polygon into
 * single parts through MultiPartToSingle.
 */
using System;
using System.Collections.Generic;

using ESRI.ArcGIS.ADF;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.DataSourcesRaster;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;

namespace DRAMELIO.Data.ArcGIS
{
    public static partial class PolygonExt
    {
        /// <summary>
        /// 判断图斑部分是否宽于某个值
        /// </summary>
        /// <param name="polygon"></param>
        /// <param name="width"></param>
        /// <returns></returns>
        public static bool WidthLargerThan(this IPolygon polygon, double width)
        {
            if (polygon == null || polygon.IsEmpty)
            {
                return false;
            }
            // A non-positive width is met by any non-empty polygon.
            if (width <= 0) return true;

            ITopologicalOperator topologicalOperator = polygon as ITopologicalOperator;
            // Buffering inward by width/2 from every edge leaves something only where the polygon
            // is wider than width: a 10×3 rectangle with width 4 buffers by -2 and vanishes,
            // giving false, while width 2 buffers by -1 and leaves 8×1, giving true.
            IGeometry geometry = topologicalOperator.Buffer(-width / 2);
            bool returnvalue = (geometry != null && !geometry.IsEmpty);
            if (geometry != null) ComReleaser.ReleaseCOMObject(geometry);
            return returnvalue;
        }

        /// <summary>
        /// 判断图斑部分是否宽于某个值，并且输出多部件图斑为单部件图斑
        /// </summary>
        /// <param name="polygon"></param>
        /// <param name="width"></param>
        /// <returns></returns>
        public static bool WidthLargerThan(this IPolygon polygon, double width, out List<IPolygon> resultPolygons)
        {
            // The list is assigned up front, so a null or empty polygon yields an empty list
            // rather than null.
            resultPolygons = new List<IPolygon>();
            if (polygon == null || polygon.IsEmpty)
            {
                return false;
            }
            if (width <= 0)
            {
                resultPolygons = PolygonExt.MultiPartToSingle(polygon);
                return true;
            }

            try
            {
                ITopologicalOperator topologicalOperator = polygon as ITopologicalOperator;
                IGeometry geometry = topologicalOperator.Buffer(-width / 2);
                if (geometry != null && !geometry.IsEmpty)
                {
                    IPolygon polygonBuffer = geometry as IPolygon;
                    if (polygonBuffer != null)
                    {
                        // On success the parts come from the shrunk polygon, not the original, so
                        // each is smaller than the input.
                        resultPolygons = PolygonExt.MultiPartToSingle(polygonBuffer);
                        return true;
                    }
                }
                // When the buffer is empty or not a polygon, and likewise when it throws, the
                // original's parts are returned with false.
                resultPolygons = PolygonExt.MultiPartToSingle(polygon);
                return false;
            }
            catch
            {
                resultPolygons = PolygonExt.MultiPartToSingle(polygon);
                return false;
            }
        }

        public static bool AreaLargerThan(this IPolygon polygon,double area)
        {
            if (polygon == null || polygon.IsEmpty)
            {
                return false;
            }

            IArea polygonArea = polygon as IArea;
            // The test is strictly greater, so a polygon whose area equals the limit returns
            // false.
            return polygonArea.Area > area;
        }

    }

    public static class RasterWorkspaceExt
    {
        public static IRasterDataset OpenRasterDataset(this IWorkspace workspace, string rasterdatasetName)
        {
            // A null or blank name returns null without touching the workspace.
            if (string.IsNullOrWhiteSpace(rasterdatasetName)) return null;
            try
            {
                IRasterWorkspace _rasterWS = workspace as IRasterWorkspace;
                var fileDataset = _rasterWS.OpenRasterDataset(rasterdatasetName);
                return fileDataset;

            }
            catch (Exception ex)
            {
                // The original message and stack trace are folded into the new message text.
                throw new Exception("打开数据集(IRasterDataset)对象" + rasterdatasetName + "失败" + ex.Message + ",异常位置" + ex.StackTrace);
            }

        }
    }
}

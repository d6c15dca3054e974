/*
 * Extensions on IEnvelope built from its corner coordinates and spatial reference. ToPolygon turns
 * a rectangle into a closed, simplified polygon. Divide cuts it into an equal grid of
 * sub-envelopes, ordered from the top row down and left to right within a row.
 */
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;
using System.Collections.Generic;
using System;

namespace DRAMELIO.Data.ArcGIS.Extension
{
    /// <summary>
    /// 外包矩形的扩展类
    /// </summary>
    public static class EnvelopeExt
    {
        /// <summary>
        /// 将外包矩形转换为多边形
        /// </summary>
        /// <param name="envelope">外包矩形</param>
        /// <returns>代表外包矩形的多边形</returns>
        public static IPolygon ToPolygon(this IEnvelope envelope)
        {
            // A null envelope is rejected before the try block, so this message is not prefixed by
            // the wrapper below.
            if (null == envelope) throw new Exception("不能将空外包矩形转换为面");
            try
            {
                IPolygon p = new PolygonClass();
                ISegmentCollection segments = p as ISegmentCollection;
                //把Envelope转换成Polygon
                segments.SetRectangle(envelope);
                // The spatial reference is cloned so the polygon does not share it with the
                // envelope; a null reference is left unset on the polygon.
                if (envelope.SpatialReference != null)
                    p.SpatialReference = ((envelope.SpatialReference as IClone).Clone()) as ISpatialReference;
                // Close and SimplifyPreserveFromTo run after the rectangle is set, so the ring
                // ends closed and simple while its from and to points are kept.
                p.Close();
                p.SimplifyPreserveFromTo();
                return p;
            }
            catch (Exception e)
            {
                // Any failure inside the block is rethrown as a plain Exception with the inner
                // message appended; the original exception type and stack are not kept.
                throw new Exception("外包矩形转换为面失败，" + e.Message);
            }
        }

        /// <summary>
        /// 使用行数和列数对外包矩形进行均分分割
        /// </summary>
        /// <param name="envelope">外包矩形</param>
        /// <param name="row">横向分割数</param>
        /// <param name="column">纵向分割数</param>
        /// <returns>均分后的IEnvelope数组</returns>
        public static List<IEnvelope> Divide(this IEnvelope envelope, int row, int column)
        {
            IPoint ll = envelope.LowerLeft;
            IPoint ur = envelope.UpperRight;
            // Cell size is span divided by count: for X 0..10 and Y 0..20 with row 2 and column 2,
            // dx is 5 and dy is 10. A zero row or column gives an infinite step but no loop
            // iterations, so the list comes back empty.
            double dx = (ur.X - ll.X) / column;
            double dy = (ur.Y - ll.Y) / row;

            List<IEnvelope> list = new List<IEnvelope>();
            for (int i = 0; i < row; i++)
            {
                for (int j = 0; j < column; j++)
                {
                    IEnvelope e = new EnvelopeClass();
                    // Row i takes the Y band counted down from the top, so in that example i 0, j
                    // 0 gives (0, 10, 5, 20), the top-left cell.
                    e.PutCoords(ll.X + j * dx, ll.Y + (row - i - 1) * dy, ll.X + (j + 1) * dx, ll.Y + (row - i) * dy);
                    e.SpatialReference = envelope.SpatialReference;
                    // The clone is made after the spatial reference is set on the cell, and the
                    // clone is what the list holds.
                    list.Add(((e as IClone).Clone()) as IEnvelope);
                }
            }
            return list;
        }
    }
}

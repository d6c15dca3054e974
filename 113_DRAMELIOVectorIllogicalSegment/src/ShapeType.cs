/*
 * Extends esriGeometryType with ToZh, which maps enum values to Chinese display labels through one
 * stateless switch; several values share a label, and unmatched values get the null type's label.
 */
using ESRI.ArcGIS.Geometry;

namespace DRAMELIO.Vector.IllogicalSegment
{
    public static class ShapeType
    {
        /// <summary>
        /// Called as an extension, so esriGeometryType.esriGeometryPolygon.ToZh() returns "面";
        /// calls are independent and can come in any order.
        /// </summary>
        public static string ToZh(this esriGeometryType geometryType)
        {
            switch (geometryType)
            {
                // The null type returns the same label as the default branch, so the string alone
                // cannot tell it from an unlisted value.
                case esriGeometryType.esriGeometryNull:

                    return "未知几何类型";
                case esriGeometryType.esriGeometryPoint:
                    return "点";
                case esriGeometryType.esriGeometryMultipoint:
                    return "多点";
                case esriGeometryType.esriGeometryPolyline:
                    return "线";
                case esriGeometryType.esriGeometryEnvelope:
                    return "矩形";
                case esriGeometryType.esriGeometryPath:
                    return "相连线段";
                case esriGeometryType.esriGeometryAny:
                    return "任意类型";
                case esriGeometryType.esriGeometryMultiPatch:
                    return "多个曲面";
                case esriGeometryType.esriGeometryRing:
                    return "环";
                case esriGeometryType.esriGeometryLine:
                    return "线段";
                case esriGeometryType.esriGeometryCircularArc:
                    return "圆弧";
                case esriGeometryType.esriGeometryBezier3Curve:
                    return "贝塞尔曲线";
                case esriGeometryType.esriGeometryEllipticArc:
                    return "椭圆弧";
                case esriGeometryType.esriGeometryBag:
                    return "几何包";
                // The three triangle-based types fall through to one shared label, so that label
                // does not identify a single enum value.
                case esriGeometryType.esriGeometryTriangleStrip:
                case esriGeometryType.esriGeometryTriangleFan:
                case esriGeometryType.esriGeometryTriangles:
                    return "三角网";
                case esriGeometryType.esriGeometryRay:
                    return "射线";
                case esriGeometryType.esriGeometrySphere:
                    return "三维球";
                case esriGeometryType.esriGeometryPolygon:
                    return "面";
                // Any value not listed above falls back to the unknown label.
                default:
                    return "未知几何类型";
            }
        }
    }
}

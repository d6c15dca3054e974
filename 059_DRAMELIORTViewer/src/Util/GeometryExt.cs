/*
 * Builds OSG scene pieces for overlays: a text marker, a polyline, and an image quad, which
 * TransformTo can place under an AutoTransform. ToVec4f converts colours, and SetAlwaysVisible
 * turns depth testing off with override and moves drawing into bin 100, so a piece draws over the
 * model when its caller asks for that.
 */
using DRAMELIO.RT.OsgData;
using Osg;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace DRAMELIO.RT.Viewer.Util
{
    /// <summary>
    /// 三维几何构建扩展
    /// </summary>
    public static class GeometryExt
    {
        /// <summary>
        /// 创建文字节点（文字几何位于偏移点，文字内容记在几何名称上）
        /// </summary>
        public static Geode CreateText(string text, Vec3f offset, Color color, float size, bool alwaysVisible)
        {
            // No text drawable is made here: the geometry is a single point at offset, and the
            // text is kept only in Name.
            var geom = new Geometry { Name = text };
            geom.VertexArray.push_back(offset);
            // BIND_OVERALL applies one colour to every vertex.
            geom.SetColorArray(new Vec4Array { ToVec4f(color) }, Osg.Array.Binding.BIND_OVERALL);
            geom.AddPrimitiveSet(new DrawArrays(PrimitiveSet.Mode.POINTS, 0, 1));
            var geode = new Geode();
            geode.AddDrawable(geom);
            if (alwaysVisible) SetAlwaysVisible(geode.GetOrCreateStateSet());
            return geode;
        }

        /// <summary>
        /// 创建折线几何
        /// </summary>
        public static Geometry CreatePolyline(Vec3Array vertices, Vec4Array colors, float lineWidth, bool alwaysVisible)
        {
            var geom = new Geometry { LineWidth = lineWidth };
            geom.VertexArray = vertices;
            geom.SetColorArray(colors, Osg.Array.Binding.BIND_OVERALL);
            // The count is taken now, so vertices added to the array later are not drawn unless
            // this primitive set is changed.
            geom.AddPrimitiveSet(new DrawArrays(PrimitiveSet.Mode.LINE_STRIP, 0, (uint)vertices.NumElements));
            var state = geom.GetOrCreateStateSet();
            state.SetAttribute(new LineWidth(lineWidth), StateAttribute.Values.ON);
            // Lighting is off so the line keeps its given colour whatever lights are in the scene.
            state.SetMode(GL.LIGHTING, StateAttribute.Values.OFF);
            if (alwaysVisible) SetAlwaysVisible(state);
            return geom;
        }

        /// <summary>
        /// 图片转为按对齐方式放置的纹理四边形（宽高按像素）
        /// </summary>
        public static Geometry ToGeometry(this System.Drawing.Image image, Color color, EnumAlignmentType alignmentType, bool alwaysVisible)
        {
            float w = image.Width, h = image.Height;
            string n = alignmentType.ToString();
            // The corner is chosen from the alignment name. A name starting with Left gives 0, one
            // starting with Right gives -w, and any other name is centred at -w/2.
            float dx = n.StartsWith("Left") ? 0 : n.StartsWith("Right") ? -w : -w / 2;
            // Top is tested before Bottom, at either end of the name. For a 64 by 32 image, a
            // Right...Bottom name gives a corner of (-64, 0), and an unmatched name gives (-32,
            // -16).
            float dy = n.EndsWith("Top") || n.StartsWith("Top") ? -h : n.EndsWith("Bottom") || n.StartsWith("Bottom") ? 0 : -h / 2;
            // The quad starts at corner (dx, dy) and spans w along X and h along Y, with texture
            // coordinates running from 0 to 1.
            var geom = Geometry.CreateTexturedQuadGeometry(new Vec3f(dx, dy, 0), new Vec3f(w, 0, 0), new Vec3f(0, h, 0), 1, 1);
            geom.SetColorArray(new Vec4Array { ToVec4f(color) }, Osg.Array.Binding.BIND_OVERALL);
            if (alwaysVisible) SetAlwaysVisible(geom.GetOrCreateStateSet());
            return geom;
        }

        /// <summary>
        /// 节点平移到指定位置
        /// </summary>
        public static AutoTransform TransformTo(this Node node, Vec3d position, bool autoScaleToScreen, string name = null)
        {
            // When AutoScaleToScreen is true, the child keeps a constant on-screen size as the
            // camera zooms.
            var at = new AutoTransform { Position = position, AutoScaleToScreen = autoScaleToScreen };
            at.AddChild(node);
            if (name != null) at.Name = name;
            return at;
        }

        /// <summary>
        /// 点集的几何中心（平均值）
        /// </summary>
        public static Vec3d GetCentroid(this List<Vec3d> points)
        {
            // Averages each axis separately. An empty list throws, because Average needs at least
            // one element.
            return new Vec3d(points.Average(p => p.X), points.Average(p => p.Y), points.Average(p => p.Z));
        }

        private static Vec4f ToVec4f(Color c)
        {
            // Maps bytes to the 0 to 1 range; for example, (255, 128, 0, 255) gives (1, 0.502, 0,
            // 1).
            return new Vec4f(c.R / 255f, c.G / 255f, c.B / 255f, c.A / 255f);
        }

        private static void SetAlwaysVisible(StateSet state)
        {
            // OVERRIDE makes "depth test off" win over depth settings in child state sets.
            state.SetMode(GL.DEPTH_TEST, StateAttribute.Values.OFF | StateAttribute.Values.OVERRIDE);
            // Bin 100 draws after the default bin 0, so these pieces are painted on top.
            state.SetRenderBinDetails(100, "RenderBin");
        }
    }
}

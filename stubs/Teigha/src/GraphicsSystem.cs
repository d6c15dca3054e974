// Stand-in for the Teigha (ODA) CAD engine (not served): the view device (Teigha.GraphicsSystem). A top view over
// the active viewport record (centre + world units per pixel); the device draws model space with GDI+ on the
// window whose handle it is given, and selects entities whose extents meet a pixel box.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Teigha.DatabaseServices;
using Teigha.Geometry;
using Teigha.Runtime;

namespace Teigha.GraphicsSystem
{
    public enum SelectionMode { Point, Box, Window, Crossing, Fence }

    /// <summary>被选中对象的描述</summary>
    public class DrawableDesc
    {
        public ObjectId PersistId { get; internal set; }
    }

    /// <summary>Told of each entity a View.Select meets; returning false stops the selection.</summary>
    public abstract class SelectionReactor
    {
        public abstract bool Selected(DrawableDesc drawableDesc);
    }

    public class GsModule : DisposableWrapper
    {
        public Device CreateDevice() => new Device();
    }

    public class Device : DisposableWrapper
    {
        public static Color[] DarkPalette { get; } = { Color.Black, Color.White };
        public Teigha.Runtime.Dictionary Properties { get; } = new Teigha.Runtime.Dictionary();
        public Device()
        {
            foreach (var k in new[] { "WindowHWND", "WindowHDC", "DoubleBufferEnabled", "EnableSoftwareHLR", "DiscardBackFaces" })
                Properties.AtPut(k, new RxVariant(null));
        }
    }

    public class View : DisposableWrapper
    {
        internal View(ViewportTableRecord record) { this.record = record; }
        private readonly ViewportTableRecord record;
        private double W => record.DeviceSize.Width;
        private double H => record.DeviceSize.Height;

        public Point3d Position => new Point3d(record.CenterPoint.X, record.CenterPoint.Y, 0);
        /// <summary>世界坐标→设备像素</summary>
        public Matrix3d WorldToDeviceMatrix => new Matrix3d(1 / record.Scale, 0, W / 2 - record.CenterPoint.X / record.Scale,
            0, -1 / record.Scale, H / 2 + record.CenterPoint.Y / record.Scale);
        /// <summary>视图坐标（相对中心的世界偏移）→设备像素</summary>
        public Matrix3d ScreenMatrix => new Matrix3d(1 / record.Scale, 0, W / 2, 0, -1 / record.Scale, H / 2);
        public Matrix3d ProjectionMatrix => Matrix3d.Identity;
        public Extents3d Viewport => new Extents3d(new Point3d(0, 0, 0), new Point3d(W, H, 0));

        public void Dolly(Vector3d v) { record.CenterPoint = new Point2d(record.CenterPoint.X + v.X, record.CenterPoint.Y + v.Y); }
        public void Zoom(double factor) { record.Scale /= factor; }
        public void ZoomExtents(Point3d min, Point3d max)
        {
            record.CenterPoint = new Point2d((min.X + max.X) / 2, (min.Y + max.Y) / 2);
            double s = Math.Max((max.X - min.X) / W, (max.Y - min.Y) / H);
            record.Scale = s > 0 ? s * 1.05 : record.Scale;
        }

        /// <summary>Box selection: the points are device pixels; each live model-space entity whose extents meet the box is reported.</summary>
        public void Select(Point2dCollection points, SelectionReactor reactor, SelectionMode mode)
        {
            // The mode argument is ignored in this stub: every mode, Point and Fence included,
            // becomes the bounding box of the given points tested against each entity's extents,
            // whereas Teigha's view selects according to the mode chosen.
            var inv = WorldToDeviceMatrix.Inverse();
            var world = points.Select(p => new Point3d(p.X, p.Y, 0).TransformBy(inv)).ToList();
            double x0 = world.Min(p => p.X), x1 = world.Max(p => p.X), y0 = world.Min(p => p.Y), y1 = world.Max(p => p.Y);
            var db = record.Database;
            foreach (var id in (BlockTableRecord)db.CurrentSpaceId.GetObject(OpenMode.ForRead))
            {
                var e = id.GetObject(OpenMode.ForRead) as Entity;
                if (e == null || !e.Visible || e.Vertices.Count == 0 || !e.GeometricExtents.Intersects(x0, y0, x1, y1)) continue;
                if (!reactor.Selected(new DrawableDesc { PersistId = id })) break;
            }
        }

        /// <summary>Draws the live model-space entities in their colours.</summary>
        internal void Draw(Graphics g, System.Drawing.Color back)
        {
            g.Clear(back);
            var m = WorldToDeviceMatrix;
            foreach (var id in (BlockTableRecord)record.Database.CurrentSpaceId.GetObject(OpenMode.ForRead))
            {
                if (!(id.GetObject(OpenMode.ForRead) is Entity e) || !e.Visible || e.Vertices.Count == 0) continue;
                var pts = e.Vertices.Select(p => p.TransformBy(m)).Select(p => new PointF((float)p.X, (float)p.Y)).ToList();
                using (var pen = new Pen(e.Color.ColorValue))
                {
                    if (e is DBText || e is MText)
                        using (var b = new SolidBrush(e.Color.ColorValue)) g.DrawString((e as DBText)?.TextString ?? ((MText)e).Contents, SystemFonts.DefaultFont, b, pts[0]);
                    else if (pts.Count == 1) g.DrawRectangle(pen, pts[0].X - 2, pts[0].Y - 2, 4, 4);
                    else if (e is Curve c && c.Closed) g.DrawPolygon(pen, pts.ToArray());
                    else g.DrawLines(pen, pts.ToArray());
                }
            }
        }
    }

    /// <summary>视口数据：取出/写回活动视口的视图</summary>
    public class AbstractViewportData : DisposableWrapper
    {
        public AbstractViewportData(DBObject viewport) { record = (ViewportTableRecord)viewport; }
        private readonly ViewportTableRecord record;
        public View GsView => new View(record);
        /// <summary>The view already works on the record itself.</summary>
        public void SetView(View view) { }
    }

    public class LayoutHelperDevice : DisposableWrapper
    {
        private Database database;
        private IntPtr hwnd;
        public static LayoutHelperDevice SetupActiveLayoutViews(Device device, GraphicsInterface.ContextForDbDatabase context)
        {
            var h = device.Properties.Items["WindowHWND"].Value;
            return new LayoutHelperDevice { database = context.Database, hwnd = h == null ? IntPtr.Zero : new IntPtr(Convert.ToInt64(h)) };
        }
        public GraphicsInterface.ContextForDbDatabase UserGiContext { get; set; }
        public System.Drawing.Color BackgroundColor { get; set; }
        /// <summary>
        /// The palette is ignored here and entities are drawn in their own colour values, whereas
        /// Teigha's device uses this palette for colour indices.
        /// </summary>
        public void SetLogicalPalette(Color[] palette) { }
        private ViewportTableRecord Record => (ViewportTableRecord)database.CurrentViewportTableRecordId.GetObject(OpenMode.ForRead);
        public View ActiveView => new View(Record);
        public void OnSize(Rectangle r) { if (r.Width > 0 && r.Height > 0) Record.DeviceSize = r.Size; }
        public void Update() { Update(Rectangle.Empty); }
        /// <summary>Renders model space onto the device's window.</summary>
        public void Update(Rectangle clip)
        {
            var control = Control.FromHandle(hwnd);
            if (control == null || database.IsDisposed) return;
            using (var g = control.CreateGraphics()) ActiveView.Draw(g, BackgroundColor);
        }
        /// <summary>
        /// Does nothing in this stub, unlike Teigha, where invalidating marks the views for redraw
        /// on the next Update.
        /// </summary>
        public void Invalidate() { }
    }
}

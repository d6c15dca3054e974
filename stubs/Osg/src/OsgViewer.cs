// Stand-in for the OpenSceneGraph C# wrapper (not available here): the view and its control; nothing is drawn,
// the view holds the scene, light, camera and manipulator, and picks model triangles (placed by their MatrixTransforms).
using System;
using System.Collections.Generic;
using System.Linq;
using Osg;
using OsgGA;
using OsgUtil;

namespace OsgViewer
{
    public class Light
    {
        public Vec4f Ambient { get; set; } = new Vec4f(0, 0, 0, 1);
    }

    public class DatabasePager
    {
        public int TargetMaximumNumberOfPageLOD { get; set; }
    }

    public class View
    {
        public enum LightingMode { NO_LIGHT, HEADLIGHT, SKY_LIGHT }
        private readonly CameraManipulator _manipulator = new OrbitManipulator();
        public string AxisNodeName { get; } = "Axis";
        public View() { SceneData = new Geode { Name = AxisNodeName }; }
        public FuncGUIEventHandler GUIEventHandler { get; } = new FuncGUIEventHandler();
        public Camera Camera { get; } = new Camera();
        public LightingMode lightingMode { get; set; }
        public Light Light { get; } = new Light();
        public Node SceneData { get; set; }
        public bool EnabledDoubleClickFocus { get; set; }
        public DatabasePager DatabasePager { get; } = new DatabasePager();
        public void ClearAll() { SceneData = new Geode { Name = AxisNodeName }; }
        public CameraManipulator GetCameraManipulator() { return _manipulator; }

        /// <summary>
        /// Window point to world: (x, y) through the inverse of the camera's view and projection matrices, then a
        /// vertical ray down onto the shown model triangles; the highest hit first.
        /// </summary>
        public bool ComputeIntersections(float x, float y, out List<LineSegmentIntersector.Intersection> intersections)
        {
            intersections = new List<LineSegmentIntersector.Intersection>();
            var inv = new Matrixd();
            if (!inv.Invert(Camera.ViewMatrix * Camera.ProjectionMatrix)) return false;
            var w = new Vec3d(x, y, 0) * inv;
            var hits = new List<KeyValuePair<double, List<Node>>>();
            Walk(SceneData, new List<Node>(), new Matrixd(), w.X, w.Y, hits);
            foreach (var h in hits.OrderByDescending(h => h.Key))
                intersections.Add(new LineSegmentIntersector.Intersection
                { WorldIntersectPoint = new Vec3d(w.X, w.Y, h.Key), Node = h.Value.Last(), NodePath = h.Value });
            return intersections.Count > 0;
        }

        /// <summary>Hits under the node; toWorld maps the node's frame to the world (MatrixTransform nodes add theirs).</summary>
        private static void Walk(Node node, List<Node> path, Matrixd toWorld, double x, double y, List<KeyValuePair<double, List<Node>>> hits)
        {
            if (node == null) return;
            var p = new List<Node>(path) { node };
            if (node is MatrixTransform mt) toWorld = mt.Matrix * toWorld;
            if (node is Geometry geo && !geo.Hidden)
            {
                var v = geo.Vertices.ConvertAll(q => q * toWorld);
                foreach (var t in geo.Triangles)
                {
                    var a = v[t[0]]; var b = v[t[1]]; var c = v[t[2]];
                    double d = (b.Y - c.Y) * (a.X - c.X) + (c.X - b.X) * (a.Y - c.Y);
                    if (Math.Abs(d) < 1e-12) continue;
                    double l1 = ((b.Y - c.Y) * (x - c.X) + (c.X - b.X) * (y - c.Y)) / d;
                    double l2 = ((c.Y - a.Y) * (x - c.X) + (a.X - c.X) * (y - c.Y)) / d;
                    double l3 = 1 - l1 - l2;
                    if (l1 < -1e-9 || l2 < -1e-9 || l3 < -1e-9) continue;
                    hits.Add(new KeyValuePair<double, List<Node>>(l1 * a.Z + l2 * b.Z + l3 * c.Z, p));
                }
            }
            if (node is Group g)
                for (uint i = 0; i < g.NumChildren; i++)
                    if (!(g is Switch sw) || sw.GetValue(i)) Walk(g.GetChild(i), p, toWorld, x, y, hits);
        }

        public bool CompureIntersectionsPolytope(float xMin, float xMax, float yMin, float yMax, GUIActionAdapter aa, out List<Node> intersections)
        {
            intersections = new List<Node>();
            return false;
        }
    }

    public class Viewer : View
    {
        public enum ThreadingModel { SingleThreaded, CullDrawThreadPerContext, DrawThreadPerContext, CullThreadPerCameraDrawThreadPerContext, AutomaticSelection }
    }

    public class GraphicsWindow
    {
        public enum MouseCursor { InheritCursor, NoCursor, RightArrowCursor, LeftArrowCursor, InfoCursor, DestroyCursor, HelpCursor, CycleCursor, SprayCursor, WaitCursor, TextCursor, CrosshairCursor, HandCursor, None, CrossReverse }
    }

    /// <summary>The view control over a window handle.</summary>
    public class OsgViewCtrl : IDisposable
    {
        public OsgViewCtrl(IntPtr handle, bool a, bool b, bool c, bool d) { Handle = handle; }
        public IntPtr Handle { get; private set; }
        public View MainViewer { get; } = new View();
        public Viewer.ThreadingModel ThreadingModel { get; set; }
        public GraphicsWindow.MouseCursor Cursor { get; private set; }
        public void SetCursor(GraphicsWindow.MouseCursor c) { Cursor = c; }
        public void Resize() { }
        public void Dispose() { }
    }
}

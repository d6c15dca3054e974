// Stand-in for the OpenSceneGraph C# wrapper (not available here): file reading. Reads Wavefront .obj vertices and
// faces, shapefiles (as OSG's OGR reader does, through NetTopologySuite), and text node lists (.osgt in this stand-in:
// one child file path per line, read as children of a Group; a line "MatrixTransform x y z" places the children after
// it under a transform translating by x y z).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Osg;

namespace OsgDB
{
    public class ReadResult
    {
        public Node Node { get; set; }
        public bool ValidNode() { return Node != null; }
    }

    public delegate void ReadResultCallback(string fileName, Options options, ReadResult result);
    public delegate Options ModifyOptionsCallback(string fileName, Options options);

    public class Options
    {
        public string OptionString { get; private set; } = "";
        internal ReadResultCallback ReadCallback;
        internal ModifyOptionsCallback ModifyCallback;
        public void SetReadNodeFileCallback(ReadResultCallback cb) { ReadCallback = cb; }
        public void SetModifyOptionsCallback(ModifyOptionsCallback cb) { ModifyCallback = cb; }
        public void SetOptionString(string s) { OptionString = s ?? ""; }
    }

    public class Registry
    {
        public static Registry Instance { get; } = new Registry();
        public Options Options { get; private set; }
        public void SetOptions(Options o) { Options = o; }
    }

    public static class ReaderWriter
    {
        public static Node ReadNodeFile(string path) { return ReadNodeFile(path, false); }

        public static Node ReadNodeFile(string path, bool isObj)
        {
            if (!File.Exists(path)) return null;
            Node node;
            string ext = Path.GetExtension(path).ToLowerInvariant();
            if (ext == ".osgt")
            {
                var g = new Group();
                Matrixd origin = null;
                foreach (var line in File.ReadAllLines(path))
                {
                    var f = line.Trim();
                    if (f.Length == 0) continue;
                    if (f.StartsWith("MatrixTransform "))
                    {
                        var t = f.Split(' ').Skip(1).Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray();
                        origin = new Matrixd();
                        origin.M[3, 0] = t[0]; origin.M[3, 1] = t[1]; origin.M[3, 2] = t[2];
                        continue;
                    }
                    if (!Path.IsPathRooted(f)) f = Path.Combine(Path.GetDirectoryName(path), f);
                    var child = ReadNodeFile(f, f.EndsWith(".obj", StringComparison.OrdinalIgnoreCase));
                    if (child != null && origin != null)
                    {
                        var mt = new MatrixTransform(origin) { Name = child.Name };
                        mt.AddChild(child);
                        child = mt;
                    }
                    if (child != null) g.AddChild(child);
                }
                node = g;
            }
            else if (ext == ".shp") node = ReadShapefile(path);
            else node = ReadPoints(path, "v ");
            node.Name = Path.GetFileNameWithoutExtension(path);
            var opt = Registry.Instance.Options;
            if (opt?.ReadCallback != null) opt.ReadCallback(path, opt, new ReadResult { Node = node });
            return node;
        }

        /// <summary>Point cloud in text form: one "x y z" per line.</summary>
        public static Node ReadLasFile(string path)
        {
            var n = ReadPoints(path, "");
            n.Name = Path.GetFileNameWithoutExtension(path);
            return n;
        }

        public static Image ReadImage(string path)
        {
            return File.Exists(path) ? new Image { FileName = path } : null;
        }

        /// <summary>Shapefile (OSG's OGR reader): every part's vertices, lines and rings as line strips, points as points.</summary>
        private static Geode ReadShapefile(string path)
        {
            var geo = new Geometry();
            foreach (var shape in NetTopologySuite.IO.Esri.Shapefile.ReadAllGeometries(path))
                for (int i = 0; i < shape.NumGeometries; i++)
                {
                    var part = shape.GetGeometryN(i);
                    var lines = part is NetTopologySuite.Geometries.Polygon pg ? new NetTopologySuite.Geometries.Geometry[] { pg.Shell }.Concat(pg.Holes) : new[] { part };
                    foreach (var l in lines)
                    {
                        geo.AddPrimitiveSet(new DrawArrays(l.Dimension == NetTopologySuite.Geometries.Dimension.Point ? PrimitiveSet.Mode.POINTS : PrimitiveSet.Mode.LINE_STRIP, geo.VertexArray.Count, l.NumPoints));
                        foreach (var c in l.Coordinates) geo.AddVertex(c.X, c.Y, double.IsNaN(c.Z) ? 0 : c.Z);
                    }
                }
            var g = new Geode();
            g.AddDrawable(geo);
            return g;
        }

        private static Geode ReadPoints(string path, string prefix)
        {
            var geo = new Geometry();
            foreach (var line in File.ReadAllLines(path))
            {
                if (prefix.Length > 0 && line.StartsWith("f "))
                {
                    var idx = line.Substring(2).Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries)
                        .Select(t => int.Parse(t.Split('/')[0], CultureInfo.InvariantCulture) - 1).ToArray();
                    for (int k = 1; k + 1 < idx.Length; k++) geo.Triangles.Add(new[] { idx[0], idx[k], idx[k + 1] });
                    continue;
                }
                if (!line.StartsWith(prefix)) continue;
                var p = line.Substring(prefix.Length).Split(new[] { ' ', '\t', ',' }, StringSplitOptions.RemoveEmptyEntries);
                double x, y, z;
                if (p.Length < 3 || !double.TryParse(p[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
                    || !double.TryParse(p[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y)
                    || !double.TryParse(p[2], NumberStyles.Float, CultureInfo.InvariantCulture, out z)) continue;
                geo.AddVertex(x, y, z);
            }
            var g = new Geode();
            g.AddDrawable(geo);
            return g;
        }
    }
}

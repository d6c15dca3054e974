// Stand-in for the Teigha (ODA) CAD engine (not served): the drawing file. Binary DWG cannot be read here, so a drawing
// is read from and written to its DXF text form (a group code line, then a value line): layers and text styles
// (TABLES), blocks (BLOCKS) and model space (ENTITIES) with LINE, LWPOLYLINE, POLYLINE/VERTEX, POINT, CIRCLE, ARC,
// TEXT, MTEXT, INSERT/ATTRIB; colours (62 colour index, 420 true colour), extended data (1000-1071), $PDMODE/$PDSIZE.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Teigha.Colors;
using Teigha.Geometry;

namespace Teigha.DatabaseServices
{
    public partial class Database
    {
        private readonly Dictionary<string, ObjectId> textStyles = new Dictionary<string, ObjectId>(StringComparer.OrdinalIgnoreCase);
        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        private BlockTableRecord ModelSpace => (BlockTableRecord)Objects[CurrentSpaceId.Handle];
        private BlockTable Blocks => (BlockTable)Objects[BlockTableId.Handle];
        private LayerTable Layers => (LayerTable)Objects[LayerTableId.Handle];

        /// <summary>Reads a DXF text drawing: its tables, blocks and model space entities.</summary>
        public void ReadDwgFile(string fileName, FileOpenMode mode, bool allowCPConversion, string password)
        {
            // The open mode, conversion flag and password are ignored; Teigha applies the share
            // mode and uses the password to open an encrypted drawing.
            string[] lines;
            try { lines = File.ReadAllLines(fileName); }
            catch (System.Exception ex) when (ex is IOException || ex is UnauthorizedAccessException) { throw new Teigha.Runtime.Exception("eFileAccessErr: " + ex.Message); }
            var groups = new List<KeyValuePair<int, string>>();
            for (int i = 0; i + 1 < lines.Length; i += 2)
            {
                if (!int.TryParse(lines[i].Trim(), out int code)) throw new Teigha.Runtime.Exception($"eBadDxfFile: line {i + 1}");
                groups.Add(new KeyValuePair<int, string>(code, lines[i + 1].Trim()));
            }
            if (groups.Count == 0 || groups[0].Key != 0 || groups[0].Value != "SECTION") throw new Teigha.Runtime.Exception("eBadDxfFile: no SECTION");
            Filename = fileName;
            var layerColors = new Dictionary<string, Color>(StringComparer.OrdinalIgnoreCase);
            string section = null;
            BlockTableRecord target = null;
            BlockReference insert = null;
            VertexCurve poly = null;
            for (int start = 0, end; start < groups.Count; start = end)
            {
                for (end = start + 1; end < groups.Count && groups[end].Key != 0;) end++;
                var rec = groups.GetRange(start, end - start);
                string type = rec[0].Value, name = Str(rec, 2);
                if (type == "SECTION")
                {
                    section = name;
                    target = section == "ENTITIES" ? ModelSpace : null;
                    for (int i = 0; section == "HEADER" && i + 1 < rec.Count; i++)
                        if (rec[i].Key == 9 && rec[i].Value == "$PDMODE") Pdmode = int.Parse(rec[i + 1].Value, Inv);
                        else if (rec[i].Key == 9 && rec[i].Value == "$PDSIZE") Pdsize = double.Parse(rec[i + 1].Value, Inv);
                }
                else if (type == "ENDSEC" || type == "EOF") section = null;
                else if (section == "TABLES" && type == "LAYER")
                {
                    if (!Layers.Has(name)) Layers.Add(new LayerTableRecord { Name = name });
                    layerColors[name] = Aci(Math.Abs(Int(rec, 62, 7)));
                }
                else if (section == "TABLES" && type == "STYLE") textStyles[name] = Add(new TextStyleTableRecord { Name = name, FileName = Str(rec, 3) ?? "" });
                else if (section == "BLOCKS" && type == "BLOCK")
                {
                    target = null;
                    // Other blocks whose names start with * (paper space and anonymous blocks) are
                    // not created, so their entities are dropped; Teigha keeps them.
                    if (name.Equals(BlockTableRecord.ModelSpace, StringComparison.OrdinalIgnoreCase)) target = ModelSpace;
                    else if (!name.StartsWith("*")) Blocks.Add(target = new BlockTableRecord { Name = name, Origin = Pt(rec, 10) });
                }
                else if (section == "BLOCKS" && type == "ENDBLK") target = null;
                else if (type == "ATTRIB" && insert != null)
                    insert.AttributeCollection.Add(Add(Style(Common(new AttributeReference { Tag = name ?? "", Position = Pt(rec, 10), TextString = Str(rec, 1) ?? "", Height = Dbl(rec, 40, 2.5) }, rec, layerColors), rec)));
                else if (type == "VERTEX" && poly != null)
                    poly.AppendVertex(poly is Polyline3d ? (Entity)new PolylineVertex3d { Position = Pt(rec, 10) } : new Vertex2d { Position = Pt(rec, 10) });
                else if (type == "SEQEND") { insert = null; poly = null; }
                else if (target != null && Int(rec, 67, 0) != 1 && ReadEntity(type, name, rec) is Entity e)
                {
                    // Paper-space entities (67 = 1) are skipped by the test above, and types
                    // ReadEntity does not list, such as HATCH, ELLIPSE and SPLINE, are dropped;
                    // Teigha reads both.
                    target.AppendEntity(Common(e, rec, layerColors));
                    insert = Int(rec, 66, 0) == 1 ? e as BlockReference : null;
                    poly = e as VertexCurve;
                }
            }
        }

        private Entity ReadEntity(string type, string name, List<KeyValuePair<int, string>> rec)
        {
            int flags = Int(rec, 70, 0);
            switch (type)
            {
                case "LINE": return new Line(Pt(rec, 10), Pt(rec, 11));
                case "LWPOLYLINE":
                    var pl = new Polyline { Closed = (flags & 1) == 1 };
                    var xs = rec.Where(g => g.Key == 10).ToList();
                    var ys = rec.Where(g => g.Key == 20).ToList();
                    for (int i = 0; i < xs.Count; i++) pl.AddVertexAt(i, new Point2d(double.Parse(xs[i].Value, Inv), double.Parse(ys[i].Value, Inv)), 0, 0, 0);
                    return pl;
                case "POLYLINE":
                    var vc = (flags & 8) != 0 ? (VertexCurve)new Polyline3d() : new Polyline2d();
                    vc.Closed = (flags & 1) == 1;
                    return vc;
                case "POINT": return new DBPoint(Pt(rec, 10));
                case "CIRCLE": return new Circle(Pt(rec, 10), Vector3d.ZAxis, Dbl(rec, 40, 0));
                case "ARC": return new Arc { Center = Pt(rec, 10), Radius = Dbl(rec, 40, 0), StartAngle = Dbl(rec, 50, 0) * Math.PI / 180, EndAngle = Dbl(rec, 51, 360) * Math.PI / 180 };
                case "TEXT": return Style(new DBText { Position = Pt(rec, 10), TextString = Str(rec, 1) ?? "", Height = Dbl(rec, 40, 2.5) }, rec);
                case "MTEXT":
                    return Style(new MText { Location = Pt(rec, 10), Contents = string.Concat(rec.Where(g => g.Key == 3).Select(g => g.Value)) + Str(rec, 1), TextHeight = Dbl(rec, 40, 2.5) }, rec);
                // Scale (41 to 43) and rotation (50) are not read, so a scaled or rotated insert
                // comes back at unit scale with no rotation; Teigha keeps them.
                case "INSERT": return new BlockReference(Pt(rec, 10), Blocks.Has(name) ? Blocks[name] : ObjectId.Null) { Name = name ?? "" };
                default: return null;
            }
        }

        /// <summary>Layer (8), linetype (6), lineweight (370), colour (420 true colour, else 62 index, else the layer's) and extended data.</summary>
        private Entity Common(Entity e, List<KeyValuePair<int, string>> rec, Dictionary<string, Color> layerColors)
        {
            e.Layer = Str(rec, 8) ?? "0";
            if (!Layers.Has(e.Layer)) Layers.Add(new LayerTableRecord { Name = e.Layer });
            if (Str(rec, 6) != null) e.Linetype = Str(rec, 6);
            if (Str(rec, 370) != null) e.LineWeight = (LineWeight)Int(rec, 370, -1);
            int aci = Int(rec, 62, 256), rgb = Int(rec, 420, -1);
            // A ByLayer (256, or absent) or ByBlock (0) colour is turned into the layer's RGB at
            // read time, and writing always emits a 420 true colour, so ByLayer is lost in a round
            // trip. Teigha keeps the colour method.
            e.Color = rgb >= 0 ? Color.FromRgb((byte)(rgb >> 16), (byte)(rgb >> 8), (byte)rgb)
                : aci != 256 && aci != 0 ? Aci(Math.Abs(aci)) : layerColors.TryGetValue(e.Layer, out var lc) ? lc : Aci(7);
            var xdata = rec.Where(g => g.Key >= 1000).Select(g => new TypedValue(g.Key,
                g.Key >= 1010 && g.Key < 1060 ? (object)double.Parse(g.Value, Inv) : g.Key >= 1060 ? (object)int.Parse(g.Value, Inv) : g.Value)).ToArray();
            if (xdata.Length > 0) e.XData = new ResultBuffer(xdata);
            return e;
        }

        private Entity Style(Entity e, List<KeyValuePair<int, string>> rec)
        {
            string style = Str(rec, 7) ?? "Standard";
            var id = textStyles.TryGetValue(style, out var s) ? s : ObjectId.Null;
            if (e is DBText t) { t.TextStyleName = style; t.TextStyleId = id; }
            if (e is MText m) { m.TextStyleName = style; m.TextStyleId = id; }
            return e;
        }

        private static string Str(List<KeyValuePair<int, string>> rec, int code) => rec.Where(g => g.Key == code).Select(g => g.Value).FirstOrDefault();
        private static int Int(List<KeyValuePair<int, string>> rec, int code, int def) => Str(rec, code) is string s ? int.Parse(s, Inv) : def;
        private static double Dbl(List<KeyValuePair<int, string>> rec, int code, double def) => Str(rec, code) is string s ? double.Parse(s, Inv) : def;
        private static Point3d Pt(List<KeyValuePair<int, string>> rec, int code) => new Point3d(Dbl(rec, code, 0), Dbl(rec, code + 10, 0), Dbl(rec, code + 20, 0));

        /// <summary>The first colour-index colours (1 red ... 7 white, 8/9 greys); others show white.</summary>
        private static Color Aci(int index)
        {
            var rgb = new[] { 0xFFFFFF, 0xFF0000, 0xFFFF00, 0x00FF00, 0x00FFFF, 0x0000FF, 0xFF00FF, 0xFFFFFF, 0x808080, 0xC0C0C0 };
            int c = index < rgb.Length ? rgb[index] : 0xFFFFFF;
            return Color.FromRgb((byte)(c >> 16), (byte)(c >> 8), (byte)c);
        }

        /// <summary>Writes the drawing as DXF text: header point style, layers, text styles, blocks and model space.</summary>
        public void SaveAs(string fileName, DwgVersion version)
        {
            // The version is ignored and the file is DXF text whatever its name, whereas Teigha
            // writes a DWG file in the given version.
            var w = new StringBuilder();
            void G(int code, object value) => w.Append(code).Append("\r\n").Append(Convert.ToString(value, Inv)).Append("\r\n");
            G(0, "SECTION"); G(2, "HEADER"); G(9, "$PDMODE"); G(70, Pdmode); G(9, "$PDSIZE"); G(40, Pdsize); G(0, "ENDSEC");
            G(0, "SECTION"); G(2, "TABLES");
            G(0, "TABLE"); G(2, "LAYER");
            // Every layer is written with colour index 7 and no flags, because layer colours are
            // kept only during a read; Teigha saves each layer's own colour and state.
            foreach (ObjectId id in Layers) { G(0, "LAYER"); G(2, ((LayerTableRecord)Objects[id.Handle]).Name); G(70, 0); G(62, 7); }
            G(0, "ENDTAB"); G(0, "TABLE"); G(2, "STYLE");
            foreach (var s in textStyles) { G(0, "STYLE"); G(2, s.Key); G(70, 0); G(3, ((TextStyleTableRecord)Objects[s.Value.Handle]).FileName); }
            G(0, "ENDTAB"); G(0, "ENDSEC");
            G(0, "SECTION"); G(2, "BLOCKS");
            foreach (ObjectId id in Blocks)
            {
                if (id == CurrentSpaceId) continue;
                var b = (BlockTableRecord)Objects[id.Handle];
                G(0, "BLOCK"); G(8, "0"); G(2, b.Name); G(70, 0); G(10, b.Origin.X); G(20, b.Origin.Y); G(30, b.Origin.Z);
                foreach (ObjectId e in b) WriteEntity(G, (Entity)Objects[e.Handle]);
                G(0, "ENDBLK");
            }
            G(0, "ENDSEC");
            G(0, "SECTION"); G(2, "ENTITIES");
            foreach (ObjectId id in ModelSpace) WriteEntity(G, (Entity)Objects[id.Handle]);
            G(0, "ENDSEC"); G(0, "EOF");
            File.WriteAllText(fileName, w.ToString());
        }

        private void WriteEntity(Action<int, object> G, Entity e)
        {
            void P(int code, Point3d p) { G(code, p.X); G(code + 10, p.Y); G(code + 20, p.Z); }
            void Head(string type, Entity en)
            {
                G(0, type); G(8, en.Layer); G(6, en.Linetype); G(370, (int)en.LineWeight);
                G(420, (en.Color.Red << 16) | (en.Color.Green << 8) | en.Color.Blue);
            }
            void XData() { foreach (var v in e.XData ?? new ResultBuffer()) G(v.TypeCode, v.Value); }
            void TextTail(string text, double height, string style) { G(40, height); G(1, text); G(7, style); }
            switch (e)
            {
                case Line l: Head("LINE", e); P(10, l.StartPoint); P(11, l.EndPoint); break;
                case Polyline pl:
                    Head("LWPOLYLINE", e); G(90, pl.NumberOfVertices); G(70, pl.Closed ? 1 : 0);
                    foreach (var p in pl.Vertices) { G(10, p.X); G(20, p.Y); }
                    break;
                case VertexCurve vc:
                    Head("POLYLINE", e); G(66, 1); G(70, (vc.Closed ? 1 : 0) | (vc is Polyline3d ? 8 : 0)); XData();
                    foreach (var p in vc.Vertices) { G(0, "VERTEX"); G(8, e.Layer); P(10, p); G(70, vc is Polyline3d ? 32 : 0); }
                    G(0, "SEQEND");
                    return;
                case DBPoint pt: Head("POINT", e); P(10, pt.Position); break;
                case Circle c: Head("CIRCLE", e); P(10, c.Center); G(40, c.Radius); break;
                case Arc a: Head("ARC", e); P(10, a.Center); G(40, a.Radius); G(50, a.StartAngle * 180 / Math.PI); G(51, a.EndAngle * 180 / Math.PI); break;
                case DBText t: Head("TEXT", e); P(10, t.Position); TextTail(t.TextString, t.Height, t.TextStyleName); break;
                case MText m: Head("MTEXT", e); P(10, m.Location); TextTail(m.Contents, m.TextHeight, m.TextStyleName); break;
                case BlockReference b:
                    Head("INSERT", e); G(2, b.Name); P(10, b.Position);
                    if (b.AttributeCollection.Count > 0) G(66, 1);
                    XData();
                    foreach (ObjectId id in b.AttributeCollection)
                    {
                        var at = (AttributeReference)Objects[id.Handle];
                        Head("ATTRIB", at); P(10, at.Position); TextTail(at.TextString, at.Height, at.TextStyleName); G(2, at.Tag); G(70, 0);
                    }
                    if (b.AttributeCollection.Count > 0) G(0, "SEQEND");
                    return;
                default: return; // hatches, regions, ellipses and splines have no DXF form in this stand-in
            }
            XData();
        }
    }
}

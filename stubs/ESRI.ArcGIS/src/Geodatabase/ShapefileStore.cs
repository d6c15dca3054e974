// Stand-in for ArcGIS Engine (not available here): reads and writes feature classes as shapefiles and tables
// as dBASE files through NetTopologySuite.IO.Esri.Shapefile.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ESRI.ArcGIS.Geometry;
using NetTopologySuite.IO.Esri;
using NetTopologySuite.IO.Esri.Dbf;
using NetTopologySuite.IO.Esri.Dbf.Fields;
using NetTopologySuite.IO.Esri.Shapefiles.Readers;
using NetTopologySuite.IO.Esri.Shapefiles.Writers;
using NG = NetTopologySuite.Geometries;

namespace ESRI.ArcGIS.Geodatabase
{
    /// <summary>
    /// Unlike ArcGIS, whose file geodatabase has a storage format of its own, this stub keeps
    /// geodatabase classes as shapefiles too when gdb is true: an OBJECTID column holds the ids,
    /// ids start at 1 instead of 0, SHAPE_Length and SHAPE_Area are derived from the shapes, and a
    /// .names side file, which ArcGIS does not write, keeps long names, aliases and text lengths.
    /// </summary>
    internal static class ShapefileStore
    {
        internal const string GdbOid = "OBJECTID", ShpOid = "FID", GdbShape = "SHAPE", ShpShape = "Shape";
        internal static readonly string[] Sidecars = { ".shp", ".shx", ".dbf", ".prj", ".cpg", ".sbn", ".sbx", ".shp.xml", ".qix", ".names" };

        #region reading
        internal static FeatureClassImpl LoadFeatureClass(WorkspaceImpl ws, string shpPath, bool gdb)
        {
            // Shapes are read as stored, also when they are not valid (a self-crossing ring), as ArcGIS reads them.
            using (var reader = Shapefile.OpenRead(shpPath, new ShapefileReaderOptions { GeometryBuilderMode = GeometryBuilderMode.IgnoreInvalidShapes }))
            {
                var sr = SpatialReferences.FromWkt(reader.Projection);
                var type = GeometryTypeOf(reader.ShapeType);
                bool hasZ = reader.ShapeType.ToString().Contains("ZM");
                bool hasM = hasZ || reader.ShapeType.ToString().EndsWith("M");
                var fields = new FieldsClass();
                var oid = FieldClass.Make(gdb ? GdbOid : ShpOid, esriFieldType.esriFieldTypeOID, 4);
                fields.AddField(oid);
                var shape = FieldClass.Make(gdb ? GdbShape : ShpShape, esriFieldType.esriFieldTypeGeometry);
                shape.GeometryDef = GeometryDefClass.Make(type, sr, hasZ, hasM);
                fields.AddField(shape);
                int oidColumn = -1;
                var columns = new List<int>();
                var names = ReadNames(Path.ChangeExtension(shpPath, null));
                for (int i = 0; i < reader.Fields.Count; i++)
                {
                    var df = reader.Fields[i];
                    if (gdb && oidColumn < 0 && df.Name.Equals(GdbOid, StringComparison.OrdinalIgnoreCase) && df.FieldType == DbfType.Numeric) { oidColumn = i; continue; }
                    fields.AddField(FieldOf(df, names));
                    columns.Add(i);
                }
                if (gdb) AddComputedFields(fields, type, GdbShape);
                var fc = new FeatureClassImpl(ws, Path.GetFileNameWithoutExtension(shpPath), fields, shape.Name);
                int next = gdb ? 1 : 0;
                bool deleted;
                while (reader.Read(out deleted))
                {
                    if (deleted) continue;
                    var values = new object[fields.FieldCount];
                    var g = reader.Geometry;
                    values[1] = g == null ? Nts.ToEsri(Nts.Factory.CreateGeometryCollection(), sr, type) : Nts.ToEsri(g, sr, type);
                    for (int k = 0; k < columns.Count; k++) values[k + 2] = ValueOf(reader.Fields[columns[k]].Value, fields.get_Field(k + 2).Type);
                    int id = oidColumn >= 0 && reader.Fields[oidColumn].Value != null ? Convert.ToInt32(reader.Fields[oidColumn].Value) : next;
                    fc.Rows[id] = values;
                    next = Math.Max(next, id) + 1;
                }
                fc.NextOid = next;
                return fc;
            }
        }

        internal static TableImpl LoadTable(WorkspaceImpl ws, string dbfPath, bool gdb)
        {
            using (var reader = new DbfReader(dbfPath, null))
            {
                var fields = new FieldsClass();
                fields.AddField(FieldClass.Make(gdb ? GdbOid : ShpOid, esriFieldType.esriFieldTypeOID, 4));
                int oidColumn = -1;
                var columns = new List<int>();
                var names = ReadNames(Path.ChangeExtension(dbfPath, null));
                for (int i = 0; i < reader.Fields.Count; i++)
                {
                    var df = reader.Fields[i];
                    if (gdb && oidColumn < 0 && df.Name.Equals(GdbOid, StringComparison.OrdinalIgnoreCase) && df.FieldType == DbfType.Numeric) { oidColumn = i; continue; }
                    fields.AddField(FieldOf(df, names));
                    columns.Add(i);
                }
                var t = new TableImpl(ws, Path.GetFileNameWithoutExtension(dbfPath), fields);
                int next = gdb ? 1 : 0;
                bool deleted;
                while (reader.Read(out deleted))
                {
                    if (deleted) continue;
                    var values = new object[fields.FieldCount];
                    for (int k = 0; k < columns.Count; k++) values[k + 1] = ValueOf(reader.Fields[columns[k]].Value, fields.get_Field(k + 1).Type);
                    int id = oidColumn >= 0 && reader.Fields[oidColumn].Value != null ? Convert.ToInt32(reader.Fields[oidColumn].Value) : next;
                    t.Rows[id] = values;
                    next = Math.Max(next, id) + 1;
                }
                t.NextOid = next;
                return t;
            }
        }

        internal static void AddComputedFields(FieldsClass fields, esriGeometryType type, string shapeName)
        {
            if (type != esriGeometryType.esriGeometryPolyline && type != esriGeometryType.esriGeometryPolygon) return;
            var length = FieldClass.Make(shapeName + "_Length", esriFieldType.esriFieldTypeDouble);
            length.Computed = ComputedField.Length; length.Editable = false; length.Required = true;
            fields.AddField(length);
            if (type != esriGeometryType.esriGeometryPolygon) return;
            var area = FieldClass.Make(shapeName + "_Area", esriFieldType.esriFieldTypeDouble);
            area.Computed = ComputedField.Area; area.Editable = false; area.Required = true;
            fields.AddField(area);
        }

        private static FieldClass FieldOf(DbfField df, Dictionary<string, string[]> names)
        {
            FieldClass f;
            switch (df.FieldType)
            {
                case DbfType.Character: f = FieldClass.Make(df.Name, esriFieldType.esriFieldTypeString, df.Length); break;
                case DbfType.Logical: f = FieldClass.Make(df.Name, esriFieldType.esriFieldTypeString, 1); break;
                case DbfType.Date: f = FieldClass.Make(df.Name, esriFieldType.esriFieldTypeDate, 8); break;
                case DbfType.Numeric:
                    if (df.NumericScale == 0 && df.Length <= 4) f = Numeric(df, esriFieldType.esriFieldTypeSmallInteger);
                    else if (df.NumericScale == 0 && df.Length <= 9) f = Numeric(df, esriFieldType.esriFieldTypeInteger);
                    else f = Numeric(df, esriFieldType.esriFieldTypeDouble);
                    break;
                default: f = Numeric(df, esriFieldType.esriFieldTypeDouble); break;
            }
            string[] full;
            if (names.TryGetValue(df.Name, out full))
            {
                f.Name = full[0];
                if (full.Length > 1 && full[1].Length > 0) f.AliasName = full[1];
                if (full.Length > 2) { int len; if (int.TryParse(full[2], out len) && len > 0 && f.Type == esriFieldType.esriFieldTypeString) f.Length = len; }
            }
            return f;
        }

        private static FieldClass Numeric(DbfField df, esriFieldType type)
        {
            var f = FieldClass.Make(df.Name, type); f.Precision = df.Length; f.Scale = df.NumericScale; return f;
        }

        /// <summary>
        /// The ".names" side file keeps what a dBASE column cannot: the full field name, the alias and the declared
        /// text length (one line per column: column, name, alias, length, tab separated).
        /// </summary>
        private static Dictionary<string, string[]> ReadNames(string basePath)
        {
            var map = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);
            if (File.Exists(basePath + ".names"))
                foreach (var line in File.ReadAllLines(basePath + ".names", Encoding.UTF8))
                {
                    var parts = line.Split('\t');
                    if (parts.Length >= 2) map[parts[0]] = parts.Skip(1).ToArray();
                }
            return map;
        }

        /// <summary>dBASE column names: ASCII, at most 10 characters, unique.</summary>
        private static List<string> ColumnNames(TableImpl t, List<int> columns, bool gdb)
        {
            var used = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            if (gdb) used.Add(GdbOid);
            var result = new List<string>();
            foreach (var i in columns)
            {
                var name = t.FieldsImpl.get_Field(i).Name;
                bool fits = name.Length <= 10 && name.All(c => c < 128);
                var col = fits ? name : new string(name.Where(c => c < 128 && (char.IsLetterOrDigit(c) || c == '_')).Take(gdb ? 6 : 10).ToArray());
                if (col.Length == 0) col = "F";
                for (int n = 1; !used.Add(col); n++) col = (col.Length > 7 ? col.Substring(0, 7) : col) + "_" + n;
                result.Add(col);
            }
            return result;
        }

        private static object ValueOf(object v, esriFieldType type)
        {
            if (v == null) return null;
            switch (type)
            {
                case esriFieldType.esriFieldTypeSmallInteger: return Convert.ToInt16(v);
                case esriFieldType.esriFieldTypeInteger: return Convert.ToInt32(v);
                case esriFieldType.esriFieldTypeDouble: return Convert.ToDouble(v);
                case esriFieldType.esriFieldTypeString: var s = Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture); return s;
                default: return v;
            }
        }

        internal static esriGeometryType GeometryTypeOf(ShapeType t)
        {
            switch (t)
            {
                case ShapeType.Point: case ShapeType.PointM: case ShapeType.PointZM: return esriGeometryType.esriGeometryPoint;
                case ShapeType.MultiPoint: case ShapeType.MultiPointM: case ShapeType.MultiPointZM: return esriGeometryType.esriGeometryMultipoint;
                case ShapeType.PolyLine: case ShapeType.PolyLineM: case ShapeType.PolyLineZM: return esriGeometryType.esriGeometryPolyline;
                case ShapeType.Polygon: case ShapeType.PolygonM: case ShapeType.PolygonZM: return esriGeometryType.esriGeometryPolygon;
                case ShapeType.MultiPatch: return esriGeometryType.esriGeometryMultiPatch;
                default: return esriGeometryType.esriGeometryNull;
            }
        }

        private static ShapeType ShapeTypeOf(IGeometryDef def)
        {
            switch (def.GeometryType)
            {
                case esriGeometryType.esriGeometryPoint: return def.HasZ ? ShapeType.PointZM : def.HasM ? ShapeType.PointM : ShapeType.Point;
                case esriGeometryType.esriGeometryMultipoint: return def.HasZ ? ShapeType.MultiPointZM : def.HasM ? ShapeType.MultiPointM : ShapeType.MultiPoint;
                case esriGeometryType.esriGeometryPolyline: return def.HasZ ? ShapeType.PolyLineZM : def.HasM ? ShapeType.PolyLineM : ShapeType.PolyLine;
                case esriGeometryType.esriGeometryPolygon: return def.HasZ ? ShapeType.PolygonZM : def.HasM ? ShapeType.PolygonM : ShapeType.Polygon;
            }
            throw new NotSupportedException("geometry type " + def.GeometryType + " cannot be stored in a shapefile");
        }
        #endregion

        #region writing
        /// <summary>Writes a feature class to a shapefile (or a table to a .dbf) at the given path without extension.</summary>
        internal static void Save(TableImpl t, string basePath, bool gdb)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(basePath));
            var columns = new List<int>();
            for (int i = 0; i < t.FieldsImpl.FieldCount; i++)
            {
                var f = (FieldClass)t.FieldsImpl.get_Field(i);
                if (f.Computed != ComputedField.None || f.Type == esriFieldType.esriFieldTypeGeometry || f.Type == esriFieldType.esriFieldTypeOID) continue;
                if (FilterEval.ClrType(f.Type) == null) continue;
                columns.Add(i);
            }
            var dbfFields = new List<DbfField>();
            if (gdb) dbfFields.Add(new DbfNumericInt32Field(GdbOid));
            var colNames = ColumnNames(t, columns, gdb);
            for (int k = 0; k < columns.Count; k++) dbfFields.Add(DbfFieldOf(t, columns[k], colNames[k]));
            var sideLines = new List<string>();
            for (int k = 0; k < columns.Count; k++)
            {
                var f = t.FieldsImpl.get_Field(columns[k]);
                if (colNames[k] != f.Name || (f.AliasName != f.Name && gdb) || (gdb && f.Type == esriFieldType.esriFieldTypeString))
                    sideLines.Add(colNames[k] + "\t" + f.Name + "\t" + (f.AliasName == f.Name ? "" : f.AliasName) + "\t" + f.Length);
            }
            var fc = t as FeatureClassImpl;
            if (fc == null)
            {
                foreach (var ext in Sidecars) if (File.Exists(basePath + ext)) File.Delete(basePath + ext);
                using (var writer = new DbfWriter(basePath + ".dbf", dbfFields, Encoding.UTF8))
                    foreach (var kv in t.Rows) { Fill(writer.Fields, t, kv, columns, gdb); writer.Write(); }
                File.WriteAllText(basePath + ".cpg", "UTF-8");
                WriteNames(basePath, sideLines);
                return;
            }
            var options = new ShapefileWriterOptions(ShapeTypeOf(fc.GeomDef), dbfFields.ToArray()) { Encoding = Encoding.UTF8 };
            var wkt = SpatialReferences.ToWkt(fc.SpatialReference);
            if (!string.IsNullOrEmpty(wkt)) options.Projection = wkt;
            foreach (var ext in Sidecars) if (File.Exists(basePath + ext)) File.Delete(basePath + ext);
            using (var writer = Shapefile.OpenWrite(basePath + ".shp", options))
            {
                foreach (var kv in t.Rows)
                {
                    var g = kv.Value[fc.ShapeIndex] as GeometryBase;
                    writer.Geometry = g == null || g.IsEmpty ? EmptyShape(fc.ShapeType) : ForShapefile(g.ToNts(), fc.ShapeType);
                    Fill(writer.Fields, t, kv, columns, gdb);
                    writer.Write();
                }
            }
            if (!File.Exists(basePath + ".cpg")) File.WriteAllText(basePath + ".cpg", "UTF-8");
            WriteNames(basePath, sideLines);
        }

        private static void WriteNames(string basePath, List<string> lines)
        {
            if (File.Exists(basePath + ".names")) File.Delete(basePath + ".names");
            if (lines.Count > 0) File.WriteAllLines(basePath + ".names", lines, new UTF8Encoding(false));
        }

        /// <summary>A feature without a shape is written as an empty shape of the layer's type (a shapefile has no null shapes).</summary>
        private static NG.Geometry EmptyShape(esriGeometryType type)
        {
            switch (type)
            {
                case esriGeometryType.esriGeometryPolygon: return Nts.Factory.CreateMultiPolygon();
                case esriGeometryType.esriGeometryPolyline: return Nts.Factory.CreateMultiLineString();
                case esriGeometryType.esriGeometryMultipoint: return Nts.Factory.CreateMultiPoint();
                default: return Nts.Factory.CreatePoint();
            }
        }

        private static NG.Geometry ForShapefile(NG.Geometry g, esriGeometryType type)
        {
            if (type == esriGeometryType.esriGeometryPolygon && !(g is NG.Polygon) && !(g is NG.MultiPolygon))
                return Nts.Factory.CreateMultiPolygon(Nts.Flatten(g).OfType<NG.Polygon>().ToArray());
            if (type == esriGeometryType.esriGeometryPolyline && !(g is NG.LineString) && !(g is NG.MultiLineString))
                return Nts.Factory.CreateMultiLineString(Nts.Flatten(g).OfType<NG.LineString>().ToArray());
            return g;
        }

        private static void Fill(DbfFieldCollection target, TableImpl t, KeyValuePair<int, object[]> row, List<int> columns, bool gdb)
        {
            int k = 0;
            if (gdb) target[k++].Value = row.Key;
            foreach (var i in columns)
            {
                var v = row.Value[i];
                var df = target[k++];
                if (v == null) { df.Value = null; continue; }
                switch (df.FieldType)
                {
                    case DbfType.Character: df.Value = Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture); break;
                    case DbfType.Date: df.Value = Convert.ToDateTime(v); break;
                    default:
                        if (df is DbfNumericInt32Field) df.Value = Convert.ToInt32(v); else df.Value = Convert.ToDouble(v);
                        break;
                }
            }
        }

        private static DbfField DbfFieldOf(TableImpl t, int i, string column)
        {
            var f = t.FieldsImpl.get_Field(i);
            switch (f.Type)
            {
                case esriFieldType.esriFieldTypeSmallInteger: return new DbfNumericInt32Field(column, 4);
                case esriFieldType.esriFieldTypeInteger: return new DbfNumericInt32Field(column, 9);
                case esriFieldType.esriFieldTypeSingle:
                case esriFieldType.esriFieldTypeDouble: return new DbfNumericDoubleField(column);
                case esriFieldType.esriFieldTypeDate: return DbfField.Create(column, typeof(DateTime));
                default:
                    // Width in bytes: the declared length, widened to hold the longest UTF-8 value.
                    int width = Math.Max(f.Length > 0 ? f.Length : 50, t.Rows.Values.Select(v => v[i] == null ? 0 : Encoding.UTF8.GetByteCount(Convert.ToString(v[i], System.Globalization.CultureInfo.InvariantCulture))).DefaultIfEmpty(0).Max());
                    return new DbfCharacterField(column, Math.Min(254, Math.Max(1, width)));
            }
        }
        #endregion
    }
}

// Stand-in for ArcGIS Engine (not available here): overlay operations shared by the geoprocessing tools,
// carried out with NetTopologySuite on the features of the inputs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ESRI.ArcGIS.Carto;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using NG = NetTopologySuite.Geometries;

namespace ESRI.ArcGIS.Geoprocessing
{
    internal static class Overlay
    {
        /// <summary>Opens a feature class named by a path: a .shp file, or "x.gdb\[dataset\]class".</summary>
        internal static IFeatureClass Open(object input)
        {
            if (input is IFeatureClass) return (IFeatureClass)input;
            if (input is IFeatureLayer) return ((IFeatureLayer)input).FeatureClass;
            return (IFeatureClass)OpenTable(input);
        }

        /// <summary>Opens a table or feature class given as object or path.</summary>
        internal static ITable OpenTable(object input)
        {
            if (input is ITable && !(input is IFeatureLayer)) return (ITable)input;
            if (input is IFeatureLayer) return (ITable)((IFeatureLayer)input).FeatureClass;
            var path = Convert.ToString(input).Trim();
            string ws, name, dataset;
            Split(path, out ws, out dataset, out name);
            var fw = (IFeatureWorkspace)Factory(ws).OpenFromFile(ws, 0);
            return ((IWorkspace2)fw).get_NameExists(esriDatasetType.esriDTFeatureClass, name) ? (ITable)fw.OpenFeatureClass(name) : fw.OpenTable(name);
        }

        /// <summary>Opens the workspace holding a path and gives the dataset name within it.</summary>
        internal static IFeatureWorkspace OpenWorkspace(string path, out string dataset, out string name)
        {
            string ws;
            Split(path, out ws, out dataset, out name);
            return (IFeatureWorkspace)Factory(ws).OpenFromFile(ws, 0);
        }

        /// <summary>The inputs of a multi-value parameter: value table rows, a list, or "a;b" paths.</summary>
        internal static List<object> Many(object input)
        {
            var table = input as GpValueTableObjectClass;
            if (table != null) return table.Rows.ToList();
            if (input is string) return ((string)input).Split(';').Select(x => x.Trim().Trim('\'', '"')).Where(x => x.Length > 0).Select(x => (object)x).ToList();
            if (input is System.Collections.IEnumerable) return ((System.Collections.IEnumerable)input).Cast<object>().ToList();
            return new List<object> { input };
        }

        /// <summary>The features of an input (a layer with its definition, a feature class or a path) matching a where clause.</summary>
        internal static Src Input(object input, string where = null)
        {
            if (input is string)
            {
                var path = ((string)input).Trim();
                // A value-table row may carry a rank after the path ("x.shp 1").
                var m = System.Text.RegularExpressions.Regex.Match(path, @"^(.*\S)\s+\d+$");
                if (m.Success && !File.Exists(path) && !Directory.Exists(path)) path = m.Groups[1].Value;
                input = path;
            }
            var layer = input as IFeatureLayer;
            var fc = Open(input);
            var filter = string.IsNullOrWhiteSpace(where) ? null : new QueryFilterClass { WhereClause = where };
            var cursor = layer != null ? layer.Search(filter, false) : fc.Search(filter, false);
            var list = new List<IFeature>();
            for (var f = cursor.NextFeature(); f != null; f = cursor.NextFeature()) list.Add(f);
            return new Src { Fc = fc, Name = layer != null && !string.IsNullOrEmpty(layer.Name) ? layer.Name : ((IDataset)fc).Name, All = list };
        }

        internal static NG.Geometry G(IFeature f) { return ((GeometryBase)f.Shape).ToNts(); }

        internal static NG.Geometry UnionAll(IEnumerable<NG.Geometry> list)
        {
            var l = list.Where(g => g != null && !g.IsEmpty).ToList();
            return l.Count == 0 ? Nts.Factory.CreateGeometryCollection() : NetTopologySuite.Operation.Union.UnaryUnionOp.Union(l);
        }

        /// <summary>The components of a geometry of one dimension, or null when none is left.</summary>
        internal static NG.Geometry OfDim(NG.Geometry g, int dim)
        {
            if (g == null) return null;
            var parts = Nts.Flatten(g).Where(x => (int)x.Dimension == dim && !x.IsEmpty).ToList();
            if (parts.Count == 0) return null;
            var r = Nts.Factory.BuildGeometry(parts);
            return dim == 0 || (dim == 1 ? r.Length > 0 : r.Area > 0) ? r : null;
        }

        internal static int Dim(esriGeometryType t)
        {
            return t == esriGeometryType.esriGeometryPolygon ? 2 : t == esriGeometryType.esriGeometryPolyline ? 1 : 0;
        }

        internal static esriGeometryType TypeOf(int dim, bool multipoint)
        {
            return dim == 2 ? esriGeometryType.esriGeometryPolygon : dim == 1 ? esriGeometryType.esriGeometryPolyline : multipoint ? esriGeometryType.esriGeometryMultipoint : esriGeometryType.esriGeometryPoint;
        }

        internal static NetTopologySuite.Index.Strtree.STRtree<IFeature> Tree(IEnumerable<IFeature> features)
        {
            var t = new NetTopologySuite.Index.Strtree.STRtree<IFeature>();
            foreach (var f in features) t.Insert(G(f).EnvelopeInternal, f);
            t.Build();
            return t;
        }

        /// <summary>New fields holding a shape field of the given kind.</summary>
        internal static FieldsClass NewFields(esriGeometryType type, ISpatialReference sr, bool hasZ = false)
        {
            var fields = new FieldsClass();
            var shape = FieldClass.Make("Shape", esriFieldType.esriFieldTypeGeometry);
            shape.GeometryDef = GeometryDefClass.Make(type, sr, hasZ);
            fields.AddField(shape);
            return fields;
        }

        internal static string AddField(FieldsClass fields, FieldClass f) { Unique(fields, f); fields.AddField(f); return f.Name; }

        /// <summary>Adds the FID and/or attribute fields of an input; the block copies them into output buffers.</summary>
        internal static Block AddBlock(FieldsClass fields, Src src, bool fid, bool attributes, string fidName = null)
        {
            var b = new Block { Src = src };
            if (fid) b.Fid = AddField(fields, FieldClass.Make(fidName ?? "FID_" + src.Name, esriFieldType.esriFieldTypeInteger));
            if (attributes)
                for (int i = 0; i < src.Fc.Fields.FieldCount; i++)
                {
                    var f = (FieldClass)src.Fc.Fields.get_Field(i);
                    if (f.Type == esriFieldType.esriFieldTypeOID || f.Type == esriFieldType.esriFieldTypeGeometry || f.Computed != ComputedField.None) continue;
                    var c = (FieldClass)f.Clone(); c.Required = false; c.Editable = true;
                    b.Map.Add(Tuple.Create(i, AddField(fields, c)));
                }
            return b;
        }

        /// <summary>Inserts one output feature; each block takes its values from the paired feature (null: empty values).</summary>
        internal static void Insert(IFeatureClass target, IFeatureCursor cursor, NG.Geometry shape, params Tuple<Block, IFeature>[] values)
        {
            var buffer = target.CreateFeatureBuffer();
            buffer.Shape = Nts.ToEsri(shape, ((IGeoDataset)target).SpatialReference, target.ShapeType);
            foreach (var v in values) v.Item1.Put(buffer, target.Fields, v.Item2);
            cursor.InsertFeature(buffer);
        }

        /// <summary>Creates (replacing when asked) the output table named by a path.</summary>
        internal static ITable CreateTable(string path, IFields fields, bool overwrite)
        {
            string ws, name, dataset;
            Split(path, out ws, out dataset, out name);
            var factory = Factory(ws);
            if (!Directory.Exists(ws)) factory.Create(Path.GetDirectoryName(ws), Path.GetFileName(ws), null, 0);
            var workspace = (IFeatureWorkspace)factory.OpenFromFile(ws, 0);
            if (((IWorkspace2)workspace).get_NameExists(esriDatasetType.esriDTTable, name))
            {
                if (!overwrite) throw new InvalidOperationException("output " + path + " already exists");
                ((IDataset)workspace.OpenTable(name)).Delete();
            }
            return workspace.CreateTable(name, fields, null, null, "");
        }

        /// <summary>A number at the start of a linear distance such as "100 Meters", or NaN.</summary>
        internal static double Distance(object value)
        {
            if (value == null) return double.NaN;
            if (value is IConvertible && !(value is string)) return Convert.ToDouble(value);
            double d;
            var s = Convert.ToString(value).Trim().Split(' ')[0];
            return double.TryParse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d) ? d : double.NaN;
        }

        internal static IWorkspaceFactory Factory(string ws)
        {
            var progId = ws.EndsWith(".gdb", StringComparison.OrdinalIgnoreCase) ? "esriDataSourcesGDB.FileGDBWorkspaceFactory"
                       : ws.EndsWith(".mdb", StringComparison.OrdinalIgnoreCase) ? "esriDataSourcesGDB.AccessWorkspaceFactory" : "esriDataSourcesFile.ShapefileWorkspaceFactory";
            return (IWorkspaceFactory)ProgIds.Create(progId);
        }

        internal static void Split(string path, out string ws, out string dataset, out string name)
        {
            char sep = Path.DirectorySeparatorChar;
            path = WorkspaceFactoryBase.Norm(path);
            int gdb = path.IndexOf(".gdb" + sep, StringComparison.OrdinalIgnoreCase);
            if (gdb < 0) gdb = path.IndexOf(".mdb" + sep, StringComparison.OrdinalIgnoreCase);
            if (gdb >= 0)
            {
                ws = path.Substring(0, gdb + 4);
                var rest = path.Substring(gdb + 5).Split(new[] { sep }, StringSplitOptions.RemoveEmptyEntries);
                name = rest[rest.Length - 1]; dataset = rest.Length > 1 ? rest[0] : null;
            }
            else
            {
                ws = Path.GetDirectoryName(path);
                name = Path.GetFileNameWithoutExtension(path); dataset = null;
            }
        }

        /// <summary>Creates (replacing when asked) the output feature class named by a path.</summary>
        internal static IFeatureClass Create(string path, IFields fields, bool overwrite)
        {
            string ws, name, dataset;
            Split(path, out ws, out dataset, out name);
            var factory = Factory(ws);
            if (!Directory.Exists(ws)) factory.Create(Path.GetDirectoryName(ws), Path.GetFileName(ws), null, 0);
            var workspace = factory.OpenFromFile(ws, 0);
            if (((IWorkspace2)workspace).get_NameExists(esriDatasetType.esriDTFeatureClass, name))
            {
                if (!overwrite) throw new InvalidOperationException("output " + path + " already exists");
                ((IDataset)((IFeatureWorkspace)workspace).OpenFeatureClass(name)).Delete();
            }
            var fw = (IFeatureWorkspace)workspace;
            if (dataset != null)
            {
                var ds = ((IWorkspace2)workspace).get_NameExists(esriDatasetType.esriDTFeatureDataset, dataset) ? fw.OpenFeatureDataset(dataset) : fw.CreateFeatureDataset(dataset, Shape(fields).GeometryDef.SpatialReference);
                return ds.CreateFeatureClass(name, fields, null, null, esriFeatureType.esriFTSimple, Shape(fields).Name, "");
            }
            return fw.CreateFeatureClass(name, fields, null, null, esriFeatureType.esriFTSimple, Shape(fields).Name, "");
        }

        private static IField Shape(IFields fields)
        {
            for (int i = 0; i < fields.FieldCount; i++) if (fields.get_Field(i).Type == esriFieldType.esriFieldTypeGeometry) return fields.get_Field(i);
            throw new ArgumentException("no shape field");
        }

        /// <summary>Output fields: a shape field, then "FID_name" and the attributes of each input (names made unique).</summary>
        internal static FieldsClass OutputFields(IList<IFeatureClass> inputs, esriGeometryType type, bool attributes)
        {
            var fields = new FieldsClass();
            var shape = FieldClass.Make("Shape", esriFieldType.esriFieldTypeGeometry);
            shape.GeometryDef = GeometryDefClass.Make(type, ((IGeoDataset)inputs[0]).SpatialReference);
            fields.AddField(shape);
            foreach (var fc in inputs)
            {
                fields.AddField(Unique(fields, FieldClass.Make("FID_" + ((IDataset)fc).Name, esriFieldType.esriFieldTypeInteger)));
                if (!attributes) continue;
                for (int i = 0; i < fc.Fields.FieldCount; i++)
                {
                    var f = (FieldClass)fc.Fields.get_Field(i);
                    if (f.Type == esriFieldType.esriFieldTypeOID || f.Type == esriFieldType.esriFieldTypeGeometry || f.Computed != ComputedField.None) continue;
                    fields.AddField(Unique(fields, (FieldClass)f.Clone()));
                }
            }
            return fields;
        }

        internal static FieldClass Unique(FieldsClass fields, FieldClass f)
        {
            var name = f.Name; int n = 1;
            while (fields.FindField(name) >= 0) name = f.Name + "_" + n++;
            f.Name = name;
            return f;
        }

        /// <summary>Copies the attributes of a source feature into the buffer fields that follow its FID_ field.</summary>
        internal static void CopyAttributes(IFeatureBuffer buffer, IFeatureClass source, IFeature feature, int fidIndex, bool attributes)
        {
            buffer.set_Value(fidIndex, feature == null ? -1 : feature.OID);
            if (!attributes) return;
            int k = fidIndex + 1;
            for (int i = 0; i < source.Fields.FieldCount; i++)
            {
                var f = (FieldClass)source.Fields.get_Field(i);
                if (f.Type == esriFieldType.esriFieldTypeOID || f.Type == esriFieldType.esriFieldTypeGeometry || f.Computed != ComputedField.None) continue;
                buffer.set_Value(k++, feature == null ? null : feature.get_Value(i));
            }
        }

        internal static List<IFeature> Features(IFeatureClass fc, ISelectionSet selection)
        {
            var list = new List<IFeature>();
            IFeatureCursor cursor;
            if (selection != null) { ICursor c; selection.Search(null, false, out c); cursor = (IFeatureCursor)c; }
            else cursor = fc.Search(null, false);
            for (var f = cursor.NextFeature(); f != null; f = cursor.NextFeature()) if (f.Shape != null && !f.Shape.IsEmpty) list.Add(f);
            return list;
        }

        /// <summary>
        /// Polygon union overlay: the faces formed by all input boundaries, each carrying the attributes of the
        /// input features that cover it. Faces covered by no input are left out unless gaps are kept.
        /// </summary>
        internal static IFeatureClass Union(IList<Src> inputs, string output, bool fid, bool attributes, bool gaps, bool overwrite)
        {
            if (inputs.Any(i => i.Fc.ShapeType != esriGeometryType.esriGeometryPolygon)) throw new NotSupportedException("Union needs polygon inputs");
            var lines = inputs.SelectMany(i => i.Features).Select(f => G(f).Boundary).ToList();
            var polygonizer = new NetTopologySuite.Operation.Polygonize.Polygonizer();
            polygonizer.Add(UnionAll(lines));
            var faces = polygonizer.GetPolygons().Cast<NG.Geometry>().ToList();
            var fields = NewFields(esriGeometryType.esriGeometryPolygon, inputs[0].Sr);
            var blocks = inputs.Select(i => AddBlock(fields, i, fid || !attributes, attributes)).ToList();
            var target = Create(output, fields, overwrite);
            var cursor = target.Insert(true);
            var trees = inputs.Select(i => Tree(i.Features)).ToList();
            foreach (var face in faces)
            {
                var p = face.InteriorPoint;
                // Each input contributes only the first feature whose geometry covers the interior
                // point, so where features of one input overlap, the face carries just one of
                // them; the ArcGIS Union tool writes an output feature for each overlapping
                // polygon.
                var covering = trees.Select(t => t.Query(p.EnvelopeInternal).FirstOrDefault(f => G(f).Covers(p))).ToList();
                if (covering.All(f => f == null) && !gaps) continue;
                Insert(target, cursor, face, blocks.Select((b, i) => Tuple.Create(b, covering[i])).ToArray());
            }
            cursor.Flush();
            return target;
        }
    }
}

namespace ESRI.ArcGIS.Geoprocessing
{
    /// <summary>An input of a tool: its feature class, its name and the features it yields.</summary>
    internal class Src
    {
        internal IFeatureClass Fc;
        internal string Name;
        /// <summary>All features, including those without shape.</summary>
        internal List<IFeature> All;
        internal List<IFeature> Features { get { return All.Where(f => f.Shape != null && !f.Shape.IsEmpty).ToList(); } }
        internal ISpatialReference Sr { get { return ((IGeoDataset)Fc).SpatialReference; } }
    }

    /// <summary>Output fields taken from one input: its FID field and attribute fields by source index.</summary>
    internal class Block
    {
        internal Src Src;
        internal string Fid;
        internal readonly List<Tuple<int, string>> Map = new List<Tuple<int, string>>();

        internal void Put(IFeatureBuffer buffer, IFields target, IFeature f)
        {
            if (Fid != null) buffer.set_Value(target.FindField(Fid), f == null ? -1 : f.OID);
            foreach (var m in Map) buffer.set_Value(target.FindField(m.Item2), f == null ? null : f.get_Value(m.Item1));
        }
    }
}

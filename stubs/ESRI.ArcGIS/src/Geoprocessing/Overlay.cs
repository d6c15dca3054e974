// Stand-in for ArcGIS Engine (not available here): overlay operations shared by the geoprocessing tools,
// carried out with NetTopologySuite on the features of the inputs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
            var path = Convert.ToString(input);
            string ws, name, dataset;
            Split(path, out ws, out dataset, out name);
            return ((IFeatureWorkspace)Factory(ws).OpenFromFile(ws, 0)).OpenFeatureClass(name);
        }

        private static IWorkspaceFactory Factory(string ws)
        {
            var progId = ws.EndsWith(".gdb", StringComparison.OrdinalIgnoreCase) ? "esriDataSourcesGDB.FileGDBWorkspaceFactory"
                       : ws.EndsWith(".mdb", StringComparison.OrdinalIgnoreCase) ? "esriDataSourcesGDB.AccessWorkspaceFactory" : "esriDataSourcesFile.ShapefileWorkspaceFactory";
            return (IWorkspaceFactory)ProgIds.Create(progId);
        }

        private static void Split(string path, out string ws, out string dataset, out string name)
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
                var ds = ((IWorkspace2)workspace).get_NameExists(esriDatasetType.esriDTFeatureDataset, dataset) ? fw.OpenFeatureDataset(dataset) : fw.CreateFeatureDataset(dataset, ((IGeometryDef)Shape(fields).GeometryDef).SpatialReference);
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

        private static FieldClass Unique(FieldsClass fields, FieldClass f)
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
        /// input features that cover it. Faces covered by no input are left out.
        /// </summary>
        internal static IFeatureClass Union(IList<IFeatureClass> inputs, string output, bool attributes, bool overwrite)
        {
            if (inputs.Any(fc => fc.ShapeType != esriGeometryType.esriGeometryPolygon)) throw new NotSupportedException("Union needs polygon inputs");
            var all = inputs.Select(fc => Features(fc, null)).ToList();
            var lines = all.SelectMany(l => l).Select(f => ((GeometryBase)f.Shape).ToNts().Boundary).ToList();
            var noded = NetTopologySuite.Operation.Union.UnaryUnionOp.Union(lines);
            var polygonizer = new NetTopologySuite.Operation.Polygonize.Polygonizer();
            polygonizer.Add(noded);
            var faces = polygonizer.GetPolygons().Cast<NG.Geometry>().ToList();
            var fields = OutputFields(inputs, esriGeometryType.esriGeometryPolygon, attributes);
            var target = Create(output, fields, overwrite);
            var cursor = target.Insert(true);
            var sr = ((IGeoDataset)inputs[0]).SpatialReference;
            var trees = all.Select(list =>
            {
                var t = new NetTopologySuite.Index.Strtree.STRtree<IFeature>();
                foreach (var f in list) t.Insert(((GeometryBase)f.Shape).ToNts().EnvelopeInternal, f);
                t.Build(); return t;
            }).ToList();
            foreach (var face in faces)
            {
                var p = face.InteriorPoint;
                var covering = trees.Select(t => t.Query(p.EnvelopeInternal).FirstOrDefault(f => ((GeometryBase)f.Shape).ToNts().Covers(p))).ToList();
                if (covering.All(f => f == null)) continue;
                var buffer = target.CreateFeatureBuffer();
                buffer.Shape = Nts.ToEsri(face, sr, esriGeometryType.esriGeometryPolygon);
                for (int i = 0; i < inputs.Count; i++)
                    CopyAttributes(buffer, inputs[i], covering[i], target.Fields.FindField("FID_" + ((IDataset)inputs[i]).Name), attributes);
                cursor.InsertFeature(buffer);
            }
            cursor.Flush();
            return target;
        }
    }
}

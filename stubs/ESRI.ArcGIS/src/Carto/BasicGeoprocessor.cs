// Stand-in for ArcGIS Engine (not available here): clip, intersect and dissolve of layers (tables) into a new
// feature class, carried out with NetTopologySuite.
using System;
using System.Collections.Generic;
using System.Linq;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geometry;
using ESRI.ArcGIS.Geoprocessing;
using NG = NetTopologySuite.Geometries;

namespace ESRI.ArcGIS.Carto
{
    public interface IBasicGeoprocessor
    {
        ISpatialReference SpatialReference { get; set; }
        IFeatureClass Clip(ITable inputTable, bool useSelectedInput, ITable clipTable, bool useSelectedClip, double tolerance, IFeatureClassName outputName);
        IFeatureClass Intersect(ITable inputTable, bool useSelectedInput, ITable overlayTable, bool useSelectedOverlay, double tolerance, IFeatureClassName outputName);
        ITable Dissolve(ITable inputTable, bool useSelected, string dissolveField, string summaryFields, IDatasetName outputName);
    }

    public class BasicGeoprocessorClass : IBasicGeoprocessor
    {
        public ISpatialReference SpatialReference { get; set; }

        private static IFeatureClass ClassOf(ITable t) { return t is IFeatureLayer ? ((IFeatureLayer)t).FeatureClass : (IFeatureClass)t; }
        private static ISelectionSet SelectionOf(ITable t, bool useSelected) { return useSelected && t is IFeatureSelection ? ((IFeatureSelection)t).SelectionSet : null; }

        private IFeatureClass Create(IDatasetName outputName, FieldsClass fields)
        {
            var ws = (IFeatureWorkspace)((IName)outputName.WorkspaceName).Open();
            int shape = fields.List.FindIndex(f => f.Type == esriFieldType.esriFieldTypeGeometry);
            if (SpatialReference != null) ((GeometryDefClass)fields.get_Field(shape).GeometryDef).SpatialReference_2 = SpatialReference;
            return ws.CreateFeatureClass(outputName.Name, fields, null, null, esriFeatureType.esriFTSimple, fields.get_Field(shape).Name, "");
        }

        /// <summary>
        /// The tolerance argument is ignored in this stub, here and in Intersect, whereas ArcGIS
        /// applies it as the tolerance of the overlay.
        /// </summary>
        public IFeatureClass Clip(ITable inputTable, bool useSelectedInput, ITable clipTable, bool useSelectedClip, double tolerance, IFeatureClassName outputName)
        {
            var input = ClassOf(inputTable); var clip = ClassOf(clipTable);
            var clipper = NetTopologySuite.Operation.Union.UnaryUnionOp.Union(Overlay.Features(clip, SelectionOf(clipTable, useSelectedClip)).Select(f => ((GeometryBase)f.Shape).ToNts()).ToList());
            var fields = Overlay.OutputFields(new[] { input }, input.ShapeType, true);
            var target = Create((IDatasetName)outputName, fields);
            var cursor = target.Insert(true);
            int fid = target.Fields.FindField("FID_" + ((IDataset)input).Name);
            foreach (var f in Overlay.Features(input, SelectionOf(inputTable, useSelectedInput)))
            {
                if (clipper == null || clipper.IsEmpty) break;
                var part = ((GeometryBase)f.Shape).ToNts().Intersection(clipper);
                if (part.IsEmpty || (int)part.Dimension < (int)((GeometryBase)f.Shape).ToNts().Dimension) continue;
                var buffer = target.CreateFeatureBuffer();
                buffer.Shape = Nts.ToEsri(part, ((IGeoDataset)target).SpatialReference, input.ShapeType);
                Overlay.CopyAttributes(buffer, input, f, fid, true);
                cursor.InsertFeature(buffer);
            }
            cursor.Flush();
            return target;
        }

        public IFeatureClass Intersect(ITable inputTable, bool useSelectedInput, ITable overlayTable, bool useSelectedOverlay, double tolerance, IFeatureClassName outputName)
        {
            var input = ClassOf(inputTable); var overlay = ClassOf(overlayTable);
            var fields = Overlay.OutputFields(new[] { input, overlay }, input.ShapeType, true);
            var target = Create((IDatasetName)outputName, fields);
            var cursor = target.Insert(true);
            int fid1 = target.Fields.FindField("FID_" + ((IDataset)input).Name), fid2 = target.Fields.FindField("FID_" + ((IDataset)overlay).Name);
            var overlays = Overlay.Features(overlay, SelectionOf(overlayTable, useSelectedOverlay));
            var tree = new NetTopologySuite.Index.Strtree.STRtree<IFeature>();
            foreach (var o in overlays) tree.Insert(((GeometryBase)o.Shape).ToNts().EnvelopeInternal, o);
            tree.Build();
            foreach (var f in Overlay.Features(input, SelectionOf(inputTable, useSelectedInput)))
            {
                var g = ((GeometryBase)f.Shape).ToNts();
                foreach (var o in tree.Query(g.EnvelopeInternal))
                {
                    var part = g.Intersection(((GeometryBase)o.Shape).ToNts());
                    if (part.IsEmpty || (int)part.Dimension < (int)g.Dimension) continue;
                    var buffer = target.CreateFeatureBuffer();
                    buffer.Shape = Nts.ToEsri(part, ((IGeoDataset)target).SpatialReference, input.ShapeType);
                    Overlay.CopyAttributes(buffer, input, f, fid1, true);
                    Overlay.CopyAttributes(buffer, overlay, o, fid2, true);
                    cursor.InsertFeature(buffer);
                }
            }
            cursor.Flush();
            return target;
        }

        /// <summary>Dissolves by one field; the summary "Dissolve.Shape,Average.F" also gives the mean of F as Average_F.</summary>
        public ITable Dissolve(ITable inputTable, bool useSelected, string dissolveField, string summaryFields, IDatasetName outputName)
        {
            var input = ClassOf(inputTable);
            int key = input.FindField(dissolveField);
            if (key < 0) throw new ArgumentException("field " + dissolveField + " does not exist");
            var fields = new FieldsClass();
            var shape = FieldClass.Make("Shape", esriFieldType.esriFieldTypeGeometry);
            shape.GeometryDef = GeometryDefClass.Make(input.ShapeType, ((IGeoDataset)input).SpatialReference);
            fields.AddField(shape);
            fields.AddField((FieldClass)((IClone)input.Fields.get_Field(key)).Clone());
            fields.AddField(FieldClass.Make("Count", esriFieldType.esriFieldTypeInteger));
            var stats = (summaryFields ?? "").Split(',').Select(s => s.Trim().Split('.')).Where(p => p.Length == 2 && !p[0].Equals("Dissolve", StringComparison.OrdinalIgnoreCase)).ToList();
            foreach (var s in stats) fields.AddField(FieldClass.Make(s[0] + "_" + s[1], esriFieldType.esriFieldTypeDouble));
            var target = Create(outputName, fields);
            var cursor = target.Insert(true);
            foreach (var group in Overlay.Features(input, SelectionOf(inputTable, useSelected)).GroupBy(f => Convert.ToString(f.get_Value(key))))
            {
                var buffer = target.CreateFeatureBuffer();
                var merged = NetTopologySuite.Operation.Union.UnaryUnionOp.Union(group.Select(f => ((GeometryBase)f.Shape).ToNts()).ToList());
                buffer.Shape = Nts.ToEsri(merged, ((IGeoDataset)target).SpatialReference, input.ShapeType);
                buffer.set_Value(target.Fields.FindField(dissolveField), group.First().get_Value(key));
                buffer.set_Value(target.Fields.FindField("Count"), group.Count());
                foreach (var s in stats)
                {
                    int src = input.FindField(s[1]);
                    var values = group.Select(f => f.get_Value(src)).Where(v => v != null && !(v is DBNull)).Select(Convert.ToDouble).ToList();
                    // Only Sum, Minimum and Maximum are told apart here: every other statistic
                    // name, such as Count or StdDev, yields the mean, and a group with no non-null
                    // values gets 0, whereas ArcGIS computes the statistic that is named.
                    double r = values.Count == 0 ? 0 : s[0].ToUpperInvariant() == "SUM" ? values.Sum() : s[0].ToUpperInvariant() == "MINIMUM" ? values.Min() : s[0].ToUpperInvariant() == "MAXIMUM" ? values.Max() : values.Average();
                    buffer.set_Value(target.Fields.FindField(s[0] + "_" + s[1]), r);
                }
                cursor.InsertFeature(buffer);
            }
            cursor.Flush();
            return (ITable)target;
        }
    }
}

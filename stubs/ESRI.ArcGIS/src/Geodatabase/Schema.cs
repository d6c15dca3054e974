// Stand-in for ArcGIS Engine (not available here): class descriptions, field checking, feature conversion.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Geodatabase
{
    public class ObjectClassDescriptionClass : IObjectClassDescription
    {
        public virtual IFields RequiredFields
        {
            get { var f = new FieldsClass(); f.AddField(FieldClass.Make(ShapefileStore.GdbOid, esriFieldType.esriFieldTypeOID, 4)); return f; }
        }
        public UID InstanceCLSID { get { var u = new UIDClass(); u.Value = "esriGeoDatabase.Object"; return u; } }
        public UID ClassExtensionCLSID { get { return null; } }
        public string AliasName { get { return ""; } }
    }

    public class FeatureClassDescriptionClass : ObjectClassDescriptionClass, IFeatureClassDescription
    {
        public string ShapeFieldName { get { return ShapefileStore.GdbShape; } }
        public override IFields RequiredFields
        {
            get
            {
                var f = (FieldsClass)base.RequiredFields;
                var shape = FieldClass.Make(ShapeFieldName, esriFieldType.esriFieldTypeGeometry);
                shape.GeometryDef = GeometryDefClass.Make(esriGeometryType.esriGeometryPolygon, new UnknownCoordinateSystemClass());
                f.AddField(shape);
                return f;
            }
        }
    }

    internal class FieldErrorImpl : IFieldError { public int FieldIndex { get; internal set; } public esriFieldNameErrorType FieldError { get; internal set; } }

    internal class EnumFieldErrorImpl : IEnumFieldError
    {
        private readonly List<IFieldError> _errors; private int _pos;
        internal EnumFieldErrorImpl(List<IFieldError> errors) { _errors = errors; }
        public IFieldError Next() { return _pos < _errors.Count ? _errors[_pos++] : null; }
        public void Reset() { _pos = 0; }
    }

    /// <summary>Checks names against the rules of the stand-in's storage (letters, digits and '_', not starting with a digit).</summary>
    public class FieldCheckerClass : IFieldChecker
    {
        /// <summary>
        /// Validate never reads either workspace in this stub, while ArcGIS checks names against
        /// the rules and reserved words of the validate workspace.
        /// </summary>
        public IWorkspace ValidateWorkspace { get; set; }
        public IWorkspace InputWorkspace { get; set; }

        public void Validate(IFields fields, out IEnumFieldError error, out IFields fixedFields)
        {
            var errors = new List<IFieldError>();
            var copy = (FieldsClass)((IClone)fields).Clone();
            var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < copy.FieldCount; i++)
            {
                var f = (FieldClass)copy.get_Field(i);
                var fixedName = Fix(f.Name);
                var kind = fixedName != f.Name ? esriFieldNameErrorType.esriInvalidCharacter : esriFieldNameErrorType.esriNoFieldError;
                while (!seen.Add(fixedName)) { fixedName += "_1"; kind = esriFieldNameErrorType.esriDuplicatedFieldName; }
                if (fixedName != f.Name) { errors.Add(new FieldErrorImpl { FieldIndex = i, FieldError = kind }); f.Name = fixedName; }
            }
            error = errors.Count == 0 ? null : new EnumFieldErrorImpl(errors);
            fixedFields = copy;
        }

        public int ValidateTableName(string tableName, out string fixedName)
        {
            fixedName = Fix(tableName);
            return fixedName == tableName ? 0 : 1;
        }

        private static string Fix(string name)
        {
            var s = Regex.Replace(name ?? "", @"[^\w]", "_");
            if (s.Length == 0 || char.IsDigit(s[0])) s = "T" + s;
            return s;
        }
    }

    /// <summary>
    /// Always empty here: a value that does not fit its field makes ConvertFeatureClass throw in
    /// this stub, whereas ArcGIS skips such a feature and lists it in this enumeration.
    /// </summary>
    internal class EnumInvalidObjectImpl : IEnumInvalidObject
    {
        public object Next() { return null; }
        public void Reset() { }
    }

    /// <summary>Copies the features matching a filter into a new feature class.</summary>
    public class FeatureDataConverterClass : IFeatureDataConverter
    {
        /// <summary>
        /// flushInterval and parentHWnd are ignored in this stub; the insert cursor is flushed only
        /// once, after every matching feature has been copied.
        /// </summary>
        public IEnumInvalidObject ConvertFeatureClass(IFeatureClassName inputDatasetName, IQueryFilter inputQueryFilter, IFeatureDatasetName outputFDatasetName,
            IFeatureClassName outputFClassName, IGeometryDef outputGeometryDef, IFields outputFields, string configKey, int flushInterval, int parentHWnd)
        {
            var source = (IFeatureClass)((IName)inputDatasetName).Open();
            var outName = (IDatasetName)outputFClassName;
            var fields = (FieldsClass)((IClone)(outputFields ?? source.Fields)).Clone();
            fields.List.RemoveAll(f => f.Type == esriFieldType.esriFieldTypeOID || ((FieldClass)f).Computed != ComputedField.None);
            if (outputGeometryDef != null)
            {
                var shape = (FieldClass)fields.get_Field(fields.FindField(source.ShapeFieldName));
                shape.GeometryDef = (IGeometryDef)((IClone)outputGeometryDef).Clone();
            }
            IFeatureClass target;
            if (outputFDatasetName != null)
            {
                var ds = (IFeatureDataset)((IName)outputFDatasetName).Open();
                target = ds.CreateFeatureClass(outName.Name, fields, null, null, esriFeatureType.esriFTSimple, source.ShapeFieldName, configKey);
            }
            else
            {
                var ws = (IFeatureWorkspace)((IName)outName.WorkspaceName).Open();
                target = ws.CreateFeatureClass(outName.Name, fields, null, null, esriFeatureType.esriFTSimple, source.ShapeFieldName, configKey);
            }
            var cursor = target.Insert(true);
            var from = source.Search(inputQueryFilter, false);
            for (var f = from.NextFeature(); f != null; f = from.NextFeature())
            {
                var buffer = target.CreateFeatureBuffer();
                for (int i = 0; i < f.Fields.FieldCount; i++)
                {
                    var field = (FieldClass)f.Fields.get_Field(i);
                    if (field.Type == esriFieldType.esriFieldTypeOID || field.Computed != ComputedField.None) continue;
                    int k = buffer.Fields.FindField(field.Name);
                    if (k >= 0) buffer.set_Value(k, field.Type == esriFieldType.esriFieldTypeGeometry ? f.ShapeCopy : f.get_Value(i));
                }
                cursor.InsertFeature(buffer);
            }
            cursor.Flush();
            return new EnumInvalidObjectImpl();
        }
    }

    /// <summary>Spatial index over the features of a class (or of a cursor), answered through an STR-tree.</summary>
    public class FeatureIndexClass : IFeatureIndex2, IIndexQuery2
    {
        private NetTopologySuite.Index.Strtree.STRtree<Tuple<int, NetTopologySuite.Geometries.Geometry>> _tree;
        public IFeatureClass FeatureClass { get; set; }
        public IFeatureCursor FeatureCursor { get; set; }

        /// <summary>
        /// The cancel tracker and the extent are ignored in this stub, so every feature with a
        /// non-empty shape is indexed, while ArcGIS indexes only the features inside the given
        /// extent.
        /// </summary>
        public void Index(ITrackCancel trackCancel, IEnvelope extent)
        {
            var tree = new NetTopologySuite.Index.Strtree.STRtree<Tuple<int, NetTopologySuite.Geometries.Geometry>>();
            var cursor = FeatureCursor ?? FeatureClass.Search(null, false);
            for (var f = cursor.NextFeature(); f != null; f = cursor.NextFeature())
            {
                var g = f.Shape as GeometryBase;
                if (g == null || g.IsEmpty) continue;
                var n = g.ToNts();
                tree.Insert(n.EnvelopeInternal, Tuple.Create(f.OID, n));
            }
            tree.Build();
            _tree = tree;
        }

        private NetTopologySuite.Index.Strtree.STRtree<Tuple<int, NetTopologySuite.Geometries.Geometry>> Tree
        {
            get { if (_tree == null) Index(null, null); return _tree; }
        }

        public void IntersectedFeatures(IGeometry geometry, out object fids)
        {
            var q = ((GeometryBase)geometry).ToNts();
            fids = Tree.Query(q.EnvelopeInternal).Where(t => t.Item2.Intersects(q)).Select(t => t.Item1).Distinct().OrderBy(i => i).ToArray();
        }

        public void WithinDistance(IGeometry geometry, double distance, out object fids)
        {
            var q = ((GeometryBase)geometry).ToNts();
            var env = new NetTopologySuite.Geometries.Envelope(q.EnvelopeInternal); env.ExpandBy(distance);
            fids = Tree.Query(env).Where(t => t.Item2.IsWithinDistance(q, distance)).Select(t => t.Item1).Distinct().OrderBy(i => i).ToArray();
        }

        /// <summary>Id of the first feature (lowest id) covering the point, or -1.</summary>
        public int WithinFeature(IPoint location)
        {
            var q = ((GeometryBase)location).ToNts();
            return Tree.Query(q.EnvelopeInternal).Where(t => t.Item2.Covers(q)).Select(t => t.Item1).DefaultIfEmpty(-1).Min();
        }

        public void NearestFeature(IPoint location, out int fid, out double distance)
        {
            var q = ((GeometryBase)location).ToNts();
            fid = -1; distance = double.MaxValue;
            foreach (var item in Tree.Query(new NetTopologySuite.Geometries.Envelope(double.MinValue, double.MaxValue, double.MinValue, double.MaxValue)))
            {
                var d = item.Item2.Distance(q);
                if (d < distance) { distance = d; fid = item.Item1; }
            }
        }
    }

    /// <summary>Fetches features by their ids.</summary>
    public class GeoDatabaseHelperClass : IGeoDatabaseBridge
    {
        /// <summary>
        /// The recycling flag is ignored, so each fetched feature is a new object, unlike an ArcGIS
        /// recycling cursor.
        /// </summary>
        public IFeatureCursor GetFeatures(IFeatureClass featureClass, ref int[] fids, bool recycling)
        {
            var t = featureClass as FeatureClassImpl;
            if (t == null) throw new ArgumentException("the feature class is not a stand-in feature class");
            return new CursorImpl(t, fids.Where(t.Rows.ContainsKey).ToList(), CursorMode.Search);
        }
    }

    /// <summary>Enumerates the shapes of a feature class or a selection set.</summary>
    public class EnumFeatureGeometryClass : IEnumGeometry, IEnumGeometryBind
    {
        private List<IGeometry> _items = new List<IGeometry>();
        private int _pos;

        public void BindGeometrySource(IQueryFilter outputFilter, object source)
        {
            ICursor cursor;
            if (source is ISelectionSet) ((ISelectionSet)source).Search(outputFilter, false, out cursor);
            else if (source is ITable) cursor = ((ITable)source).Search(outputFilter, false);
            else throw new ArgumentException("the geometry source must be a feature class or a selection set");
            _items = new List<IGeometry>();
            for (var r = cursor.NextRow(); r != null; r = cursor.NextRow())
            {
                var g = ((IFeature)r).Shape;
                if (g != null) _items.Add(g);
            }
            _pos = 0;
        }

        public IGeometry Next() { return _pos < _items.Count ? _items[_pos++] : null; }
        public void Reset() { _pos = 0; }
        public int Count { get { return _items.Count; } }
    }
}

namespace ESRI.ArcGIS.Geodatabase
{
    /// <summary>Query filter of raster catalogs; it filters like a query filter.</summary>
    public class ImageQueryFilterClass : QueryFilterClass { }

    internal class StatisticsResultsImpl : IStatisticsResults
    {
        public int Count { get; internal set; }
        public double Minimum { get; internal set; }
        public double Maximum { get; internal set; }
        public double Sum { get; internal set; }
        public double Mean { get; internal set; }
        public double StandardDeviation { get; internal set; }
    }

    /// <summary>Unique values and statistics of one field over the rows of a cursor.</summary>
    public class DataStatisticsClass : IDataStatistics
    {
        private List<object> _values;
        private ICursor _cursor;
        public string Field { get; set; }
        public ICursor Cursor { set { _cursor = value; _values = null; } }

        private List<object> Values
        {
            get
            {
                if (_values != null) return _values;
                if (_cursor == null) throw new InvalidOperationException("no cursor is set");
                int index = _cursor.FindField(Field);
                if (index < 0) throw new COMException("field " + Field + " is not in the cursor");
                _values = new List<object>();
                for (var r = _cursor.NextRow(); r != null; r = _cursor.NextRow()) _values.Add(r.get_Value(index));
                return _values;
            }
        }

        public System.Collections.IEnumerator UniqueValues
        {
            get { return Values.Where(v => v != null && !(v is DBNull)).Distinct().OrderBy(v => v as IComparable).ToList().GetEnumerator(); }
        }

        public int UniqueValueCount { get { return Values.Where(v => v != null && !(v is DBNull)).Distinct().Count(); } }

        public IStatisticsResults Statistics
        {
            get
            {
                var d = Values.Where(v => v != null && !(v is DBNull)).Select(v => Convert.ToDouble(v, System.Globalization.CultureInfo.InvariantCulture)).ToList();
                if (d.Count == 0) return new StatisticsResultsImpl();
                double mean = d.Average();
                return new StatisticsResultsImpl { Count = d.Count, Minimum = d.Min(), Maximum = d.Max(), Sum = d.Sum(), Mean = mean, StandardDeviation = Math.Sqrt(d.Sum(x => (x - mean) * (x - mean)) / d.Count) };
            }
        }
    }
}

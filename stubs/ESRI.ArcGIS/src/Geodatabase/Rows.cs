// Stand-in for ArcGIS Engine (not available here): rows, features, cursors, selection sets and enumerators.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Geodatabase
{
    /// <summary>A row or row buffer: a detached copy of the stored values until Store() or a cursor writes it.</summary>
    internal class RowImpl : IRow, IObject, IRowBuffer
    {
        internal readonly TableImpl T;
        internal int Oid;
        internal readonly object[] V;

        internal RowImpl(TableImpl t, int oid, object[] values) { T = t; Oid = oid; V = values; }

        /// <summary>A feature for a feature class, a plain row for a table.</summary>
        internal static RowImpl Make(TableImpl t, int oid, object[] values) { return t is FeatureClassImpl ? new FeatureImpl(t, oid, values) : new RowImpl(t, oid, values); }

        private FieldClass F(int i) { return (FieldClass)T.FieldsImpl.get_Field(i); }

        public object get_Value(int index)
        {
            var f = F(index);
            if (f.Type == esriFieldType.esriFieldTypeOID) return Oid < 0 ? (object)DBNull.Value : Oid;
            if (f.Computed != ComputedField.None)
            {
                var g = ShapeValue as GeometryBase;
                if (g == null || g.IsEmpty) return 0.0;
                return f.Computed == ComputedField.Area ? g.ToNts().Area : g.ToNts().Length;
            }
            return V[index] ?? DBNull.Value;
        }

        public void set_Value(int index, object value)
        {
            var f = F(index);
            if (f.Type == esriFieldType.esriFieldTypeOID || f.Computed != ComputedField.None) throw new COMException("field " + f.Name + " is not editable");
            V[index] = value is DBNull ? null : Coerce(f, value);
        }

        private static object Coerce(FieldClass f, object value)
        {
            if (value == null) return null;
            try
            {
                switch (f.Type)
                {
                    case esriFieldType.esriFieldTypeSmallInteger: return Convert.ToInt16(value);
                    case esriFieldType.esriFieldTypeInteger: return Convert.ToInt32(value);
                    case esriFieldType.esriFieldTypeSingle: return Convert.ToSingle(value);
                    case esriFieldType.esriFieldTypeDouble: return Convert.ToDouble(value);
                    case esriFieldType.esriFieldTypeDate: return Convert.ToDateTime(value);
                    case esriFieldType.esriFieldTypeString:
                        var s = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
                        if (f.Length > 0 && s.Length > f.Length) throw new COMException("The value of field " + f.Name + " is longer than its length " + f.Length, unchecked((int)0x80041067));
                        return s;
                    case esriFieldType.esriFieldTypeGeometry:
                        if (!(value is IGeometry)) throw new COMException("field " + f.Name + " takes a geometry");
                        return value;
                    default: return value;
                }
            }
            catch (FormatException ex) { throw new COMException("value '" + value + "' does not fit field " + f.Name + ": " + ex.Message); }
            catch (InvalidCastException ex) { throw new COMException("value '" + value + "' does not fit field " + f.Name + ": " + ex.Message); }
            catch (OverflowException ex) { throw new COMException("value '" + value + "' does not fit field " + f.Name + ": " + ex.Message); }
        }

        public IndexedProperty<object> Value { get { return new IndexedProperty<object>(get_Value, set_Value); } }
        public IFields Fields { get { return T.FieldsImpl; } }
        public bool HasOID { get { return T.HasOID; } }
        public int OID { get { return Oid; } }
        public ITable Table { get { return T; } }
        public IObjectClass Class { get { return T; } }

        public void Store() { if (Oid < 0) Oid = T.AddRow(V); else T.UpdateRow(Oid, V); }
        public void Delete() { T.DeleteRow(Oid); }

        internal IGeometry ShapeValue { get { int i = ShapeIndex; return i < 0 ? null : V[i] as IGeometry; } }

        private int ShapeIndex { get { var fc = T as FeatureClassImpl; return fc == null ? -1 : fc.ShapeIndex; } }
    }

    internal class FeatureImpl : RowImpl, IFeature, IFeatureBuffer
    {
        internal FeatureImpl(TableImpl t, int oid, object[] values) : base(t, oid, values) { }
        private int ShapeIndex { get { return ((FeatureClassImpl)T).ShapeIndex; } }

        public IGeometry Shape
        {
            get { int i = ShapeIndex; return i < 0 ? null : V[i] as IGeometry; }
            set
            {
                int i = ShapeIndex;
                if (i < 0) throw new COMException(T.DsName + " has no shape field");
                V[i] = value;
            }
        }
        public IGeometry ShapeCopy { get { var g = Shape as GeometryBase; return g == null ? null : g.CopyShape(); } }
        public IEnvelope Extent { get { var g = Shape; return g == null ? new EnvelopeClass() : g.Envelope; } }
        /// <summary>
        /// Every feature reports a simple feature type in this stub, whatever its class holds,
        /// whereas ArcGIS reports the feature type of the class, such as annotation or dimension.
        /// </summary>
        public esriFeatureType FeatureType { get { return esriFeatureType.esriFTSimple; } }
    }

    internal enum CursorMode { Search, Update, Insert }

    /// <summary>Search, update and insert cursor over a snapshot of the matching ids.</summary>
    internal class CursorImpl : ICursor, IFeatureCursor, IDisposable
    {
        private readonly TableImpl _t;
        private readonly List<int> _ids;
        private readonly CursorMode _mode;
        private int _pos = -1;

        internal CursorImpl(TableImpl t, List<int> ids, CursorMode mode) { _t = t; _ids = ids ?? new List<int>(); _mode = mode; }

        public IRow NextRow()
        {
            if (_mode == CursorMode.Insert) throw new COMException("an insert cursor cannot fetch rows");
            while (++_pos < _ids.Count)
            {
                var r = _t.MakeRow(_ids[_pos]);
                if (r != null) return r;
            }
            return null;
        }
        public IFeature NextFeature() { return (IFeature)NextRow(); }

        public object InsertRow(IRowBuffer buffer)
        {
            if (_mode != CursorMode.Insert) throw new COMException("not an insert cursor");
            var r = (RowImpl)buffer;
            if (r.T != _t) throw new COMException("the buffer belongs to another table");
            return _t.AddRow(r.V);
        }
        public object InsertFeature(IFeatureBuffer buffer) { return InsertRow(buffer); }

        public void UpdateRow(IRow row)
        {
            if (_mode != CursorMode.Update) throw new COMException("not an update cursor");
            _t.UpdateRow(row.OID, ((RowImpl)row).V);
        }
        public void UpdateFeature(IFeature feature) { UpdateRow(feature); }

        public void DeleteRow()
        {
            if (_mode != CursorMode.Update) throw new COMException("not an update cursor");
            if (_pos >= 0 && _pos < _ids.Count) _t.DeleteRow(_ids[_pos]);
        }
        public void DeleteFeature() { DeleteRow(); }

        public void Flush() { if (_t.Ws != null) _t.Ws.Save(_t); }
        public IFields Fields { get { return _t.FieldsImpl; } }
        public int FindField(string name) { return _t.FieldsImpl.FindField(name); }
        public void Dispose() { if (_mode != CursorMode.Search) Flush(); }
    }

    internal class SelectionSetImpl : ISelectionSet
    {
        internal readonly TableImpl T;
        internal readonly SortedSet<int> Ids;

        internal SelectionSetImpl(TableImpl t, IEnumerable<int> ids) { T = t; Ids = new SortedSet<int>(ids); }

        public int Count { get { Ids.RemoveWhere(id => !T.Rows.ContainsKey(id)); return Ids.Count; } }
        public IEnumIDs IDs { get { return new EnumIDsImpl(Ids.Where(id => T.Rows.ContainsKey(id)).ToList()); } }
        public ITable Target { get { return T; } }
        public void Add(int oid) { Ids.Add(oid); }
        /// <summary>
        /// Unlike ArcGIS, which adds or removes every id in the given array, this stub throws for
        /// both list methods, so ids can only be added one at a time through Add.
        /// </summary>
        public void AddList(int count, ref int oidList) { throw new NotSupportedException("AddList by pointer is not supported by this stand-in; call Add"); }
        public void RemoveList(int count, ref int oidList) { throw new NotSupportedException("RemoveList by pointer is not supported by this stand-in"); }

        /// <summary>
        /// The recycling flag is ignored: each row fetched is a new object, whereas an ArcGIS
        /// recycling cursor hands back the same row object on every call.
        /// </summary>
        public void Search(IQueryFilter queryFilter, bool recycling, out ICursor cursor)
        {
            cursor = new CursorImpl(T, FilterEval.Query(T, queryFilter).Where(Ids.Contains).ToList(), CursorMode.Search);
        }

        public void Combine(ISelectionSet otherSet, esriSetOperation setOp, out ISelectionSet resultSet)
        {
            var other = otherSet as SelectionSetImpl;
            if (other != null && other.T != T) throw new COMException("selection sets of different tables cannot be combined");
            var o = other == null ? new SortedSet<int>() : other.Ids;
            var r = new SortedSet<int>(Ids);
            switch (setOp)
            {
                case esriSetOperation.esriSetUnion: r.UnionWith(o); break;
                case esriSetOperation.esriSetIntersection: r.IntersectWith(o); break;
                case esriSetOperation.esriSetDifference: r.ExceptWith(o); break;
                case esriSetOperation.esriSetSymDifference: r.SymmetricExceptWith(o); break;
            }
            resultSet = new SelectionSetImpl(T, r);
        }

        /// <summary>
        /// The selection type and the container workspace are ignored; ArcGIS uses the type to
        /// choose between an id set, a snapshot and a hybrid selection.
        /// </summary>
        public ISelectionSet Select(IQueryFilter queryFilter, esriSelectionType selType, esriSelectionOption selOption, IWorkspace selectionContainer)
        {
            if (selOption == esriSelectionOption.esriSelectionOptionEmpty) return new SelectionSetImpl(T, new int[0]);
            var ids = FilterEval.Query(T, queryFilter).Where(Ids.Contains);
            return new SelectionSetImpl(T, selOption == esriSelectionOption.esriSelectionOptionOnlyOne ? ids.Take(1) : ids);
        }

        public void Refresh() { }
        public void MakePermanent() { }
    }

    internal class EnumIDsImpl : IEnumIDs
    {
        private readonly List<int> _ids; private int _pos;
        internal EnumIDsImpl(List<int> ids) { _ids = ids; }
        public int Next() { return _pos < _ids.Count ? _ids[_pos++] : -1; }
        public void Reset() { _pos = 0; }
    }

    internal class EnumDatasetImpl : IEnumDataset
    {
        private readonly List<IDataset> _items; private int _pos;
        internal EnumDatasetImpl(IEnumerable<IDataset> items) { _items = items.ToList(); }
        public IDataset Next() { return _pos < _items.Count ? _items[_pos++] : null; }
        public void Reset() { _pos = 0; }
    }

    internal class EnumDatasetNameImpl : IEnumDatasetName
    {
        private readonly List<IDatasetName> _items; private int _pos;
        internal EnumDatasetNameImpl(IEnumerable<IDatasetName> items) { _items = items.ToList(); }
        public IDatasetName Next() { return _pos < _items.Count ? _items[_pos++] : null; }
        public void Reset() { _pos = 0; }
    }
}

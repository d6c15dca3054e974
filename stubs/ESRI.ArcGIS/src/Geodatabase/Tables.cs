// Stand-in for ArcGIS Engine (not available here): in-memory tables and feature classes, kept in step with
// shapefiles/dBASE files on disk by their workspace.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;
using NetTopologySuite.Index.Strtree;

namespace ESRI.ArcGIS.Geodatabase
{
    internal class TableImpl : IDataset, ITable, IObjectClass, ISchemaLock
    {
        private static int _classIds;
        internal readonly SortedDictionary<int, object[]> Rows = new SortedDictionary<int, object[]>();
        internal FieldsClass FieldsImpl;
        internal WorkspaceImpl Ws;
        internal FeatureDatasetImpl Dataset;
        internal string DsName;
        internal int NextOid = 1;
        internal int Version;
        internal readonly int ClassId = Interlocked.Increment(ref _classIds);

        internal TableImpl(WorkspaceImpl ws, string name, FieldsClass fields)
        {
            Ws = ws; DsName = name; FieldsImpl = fields; BrowseName = name;
        }

        /// <summary>Marks the data changed; the workspace writes it back to disk.</summary>
        internal void Touch() { Version++; if (Ws != null) Ws.MarkDirty(this); }

        internal int OidIndex { get { for (int i = 0; i < FieldsImpl.FieldCount; i++) if (FieldsImpl.get_Field(i).Type == esriFieldType.esriFieldTypeOID) return i; return -1; } }

        internal virtual object ValueOf(int oid, int index)
        {
            var f = (FieldClass)FieldsImpl.get_Field(index);
            if (f.Type == esriFieldType.esriFieldTypeOID) return oid;
            var v = Rows[oid][index];
            return v ?? DBNull.Value;
        }

        internal int AddRow(object[] values)
        {
            int oid = NextOid++;
            var copy = new object[FieldsImpl.FieldCount];
            for (int i = 0; i < copy.Length && i < values.Length; i++) copy[i] = Stored(i, values[i]);
            Rows[oid] = copy;
            Touch();
            return oid;
        }

        internal void UpdateRow(int oid, object[] values)
        {
            if (!Rows.ContainsKey(oid)) throw new System.Runtime.InteropServices.COMException("row " + oid + " does not exist in " + DsName);
            var copy = new object[FieldsImpl.FieldCount];
            for (int i = 0; i < copy.Length && i < values.Length; i++) copy[i] = Stored(i, values[i]);
            Rows[oid] = copy;
            Touch();
        }

        internal void DeleteRow(int oid) { if (Rows.Remove(oid)) Touch(); }

        /// <summary>Value as kept in the table: shapes are copied, computed and OID fields are not kept.</summary>
        private object Stored(int index, object v)
        {
            var f = (FieldClass)FieldsImpl.get_Field(index);
            if (f.Type == esriFieldType.esriFieldTypeOID || f.Computed != ComputedField.None) return null;
            if (v is GeometryBase)
            {
                var g = ((GeometryBase)v).CopyShape();
                var fc = this as FeatureClassImpl;
                if (fc != null && fc.SpatialReference != null)
                {
                    if (g.SpatialReference == null) g.SpatialReference = fc.SpatialReference; else g.Project(fc.SpatialReference);
                }
                return g;
            }
            return v is DBNull ? null : v;
        }

        internal RowImpl MakeRow(int oid)
        {
            object[] values;
            if (!Rows.TryGetValue(oid, out values)) return null;
            var copy = (object[])values.Clone();
            for (int i = 0; i < copy.Length; i++) if (copy[i] is GeometryBase) copy[i] = ((GeometryBase)copy[i]).CopyShape();
            return RowImpl.Make(this, oid, copy);
        }

        #region IDataset
        public string Name { get { return DsName; } }
        public string BrowseName { get; set; }
        public virtual esriDatasetType Type { get { return esriDatasetType.esriDTTable; } }
        public string Category { get { return Ws == null ? "" : Ws.CategoryOf(this); } }
        public IWorkspace Workspace { get { return Ws; } }
        public virtual IName FullName
        {
            get { return new TableNameClass { Name = DsName, WorkspaceName = Ws == null ? null : Ws.MakeName() }; }
        }
        public IEnumDataset Subsets { get { return new EnumDatasetImpl(new IDataset[0]); } }
        public bool CanCopy() { return false; }
        public IDataset Copy(string copyName, IWorkspace copyWorkspace) { throw new NotSupportedException("IDataset.Copy is not supported by this stand-in"); }
        public bool CanDelete() { return Ws != null; }
        public void Delete() { Ws.Delete(this); }
        public bool CanRename() { return Ws != null; }
        public void Rename(string name) { Ws.Rename(this, name); }
        #endregion

        #region IClass / IObjectClass
        public IFields Fields { get { return FieldsImpl; } }
        public int FindField(string name) { return FieldsImpl.FindField(name); }
        public bool HasOID { get { return OidIndex >= 0; } }
        public string OIDFieldName { get { int i = OidIndex; return i < 0 ? "" : FieldsImpl.get_Field(i).Name; } }
        public int ObjectClassID { get { return ClassId; } }
        public string AliasName { get { return BrowseName ?? DsName; } }

        public void AddField(IField field)
        {
            if (FieldsImpl.FindField(field.Name) >= 0) throw new System.Runtime.InteropServices.COMException("field " + field.Name + " already exists in " + DsName);
            var f = field as FieldClass ?? new FieldClass { Name = field.Name, Type = field.Type, Length = field.Length, Precision = field.Precision, Scale = field.Scale, IsNullable = field.IsNullable, Editable = field.Editable, Required = field.Required, AliasName = field.AliasName };
            // Computed geometry fields stay last, as in a geodatabase.
            int at = FieldsImpl.List.FindIndex(x => ((FieldClass)x).Computed != ComputedField.None);
            if (at < 0) at = FieldsImpl.FieldCount;
            FieldsImpl.List.Insert(at, f);
            foreach (var key in Rows.Keys.ToList())
            {
                var list = Rows[key].ToList(); list.Insert(at, f.DefaultValue); Rows[key] = list.ToArray();
            }
            Touch();
        }

        public void DeleteField(IField field)
        {
            int i = FieldsImpl.FindField(field.Name);
            if (i < 0) return;
            var f = FieldsImpl.get_Field(i);
            if (f.Required) throw new System.Runtime.InteropServices.COMException("required field " + f.Name + " cannot be deleted");
            FieldsImpl.List.RemoveAt(i);
            foreach (var key in Rows.Keys.ToList()) { var list = Rows[key].ToList(); list.RemoveAt(i); Rows[key] = list.ToArray(); }
            Touch();
        }
        #endregion

        #region ITable
        public IRow CreateRow() { var r = RowImpl.Make(this, -1, new object[FieldsImpl.FieldCount]); r.Oid = AddRow(r.V); return r; }
        public IRow GetRow(int oid)
        {
            var r = MakeRow(oid);
            if (r == null) throw new System.Runtime.InteropServices.COMException("A requested row object could not be located. OID " + oid, unchecked((int)0x80040952));
            return r;
        }
        public IRowBuffer CreateRowBuffer() { return RowImpl.Make(this, -1, new object[FieldsImpl.FieldCount]); }
        /// <summary>
        /// The useBuffering argument is not passed to the cursor, and neither is recycling in
        /// Search and Update below. In ArcGIS, a recycling cursor hands back one reused row object
        /// on each fetch.
        /// </summary>
        ICursor ITable.Insert(bool useBuffering) { return new CursorImpl(this, null, CursorMode.Insert); }
        ICursor ITable.Search(IQueryFilter queryFilter, bool recycling) { return new CursorImpl(this, FilterEval.Query(this, queryFilter), CursorMode.Search); }
        ICursor ITable.Update(IQueryFilter queryFilter, bool recycling) { return new CursorImpl(this, FilterEval.Query(this, queryFilter), CursorMode.Update); }
        public int RowCount(IQueryFilter queryFilter) { return queryFilter == null ? Rows.Count : FilterEval.Query(this, queryFilter).Count; }
        /// <summary>
        /// The selType and selectionContainer arguments are ignored. In ArcGIS, selType chooses how
        /// the selection set keeps its rows, for example as an ID set or as a snapshot.
        /// </summary>
        public ISelectionSet Select(IQueryFilter queryFilter, esriSelectionType selType, esriSelectionOption selOption, IWorkspace selectionContainer)
        {
            if (selOption == esriSelectionOption.esriSelectionOptionEmpty) return new SelectionSetImpl(this, new int[0]);
            var ids = FilterEval.Query(this, queryFilter);
            return new SelectionSetImpl(this, selOption == esriSelectionOption.esriSelectionOptionOnlyOne ? ids.Take(1) : ids);
        }
        public void DeleteSearchedRows(IQueryFilter queryFilter) { foreach (var id in FilterEval.Query(this, queryFilter)) Rows.Remove(id); Touch(); }
        #endregion

        /// <summary>
        /// The body is empty, so asking for a lock never blocks or fails. In ArcGIS this takes or
        /// drops a shared or exclusive schema lock and throws when another lock stands in the way.
        /// </summary>
        public void ChangeSchemaLock(esriSchemaLock schemaLock) { }
    }

    internal class FeatureClassImpl : TableImpl, IFeatureClass, IGeoDataset, IFeatureClassLoad, IFeatureClassManage, IGeoDatasetSchemaEdit
    {
        private STRtree<int> _index;
        private int _indexVersion = -1;

        internal FeatureClassImpl(WorkspaceImpl ws, string name, FieldsClass fields, string shapeFieldName) : base(ws, name, fields)
        {
            ShapeFieldName = shapeFieldName;
        }

        internal int ShapeIndex { get { return FieldsImpl.FindField(ShapeFieldName); } }
        internal IGeometryDef GeomDef { get { return FieldsImpl.get_Field(ShapeIndex).GeometryDef; } }

        internal GeometryBase ShapeOf(int oid) { object[] v; return Rows.TryGetValue(oid, out v) ? v[ShapeIndex] as GeometryBase : null; }

        internal override object ValueOf(int oid, int index)
        {
            var f = (FieldClass)FieldsImpl.get_Field(index);
            if (f.Computed == ComputedField.None) return base.ValueOf(oid, index);
            var shape = ShapeOf(oid);
            if (shape == null || shape.IsEmpty) return 0.0;
            return f.Computed == ComputedField.Area ? shape.ToNts().Area : shape.ToNts().Length;
        }

        /// <summary>Spatial index of the feature envelopes, rebuilt after changes.</summary>
        internal STRtree<int> Index
        {
            get
            {
                if (_index == null || _indexVersion != Version)
                {
                    var tree = new STRtree<int>();
                    foreach (var kv in Rows)
                    {
                        var g = kv.Value[ShapeIndex] as GeometryBase;
                        if (g != null && !g.IsEmpty) tree.Insert(g.ToNts().EnvelopeInternal, kv.Key);
                    }
                    tree.Build();
                    _index = tree; _indexVersion = Version;
                }
                return _index;
            }
        }

        public override esriDatasetType Type { get { return esriDatasetType.esriDTFeatureClass; } }
        public override IName FullName
        {
            get
            {
                return new FeatureClassNameClass
                {
                    Name = DsName, WorkspaceName = Ws == null ? null : Ws.MakeName(), ShapeType = ShapeType, ShapeFieldName = ShapeFieldName, FeatureType = FeatureType,
                    FeatureDatasetName = Dataset == null ? null : (IDatasetName)Dataset.FullName
                };
            }
        }

        public esriGeometryType ShapeType { get { return GeomDef.GeometryType; } }
        public string ShapeFieldName { get; private set; }
        /// <summary>
        /// This is fixed to simple features. In ArcGIS a feature class can also report annotation,
        /// dimension and other feature types.
        /// </summary>
        public esriFeatureType FeatureType { get { return esriFeatureType.esriFTSimple; } }
        public int FeatureClassID { get { return ClassId; } }
        public IField AreaField { get { return FieldsImpl.List.FirstOrDefault(f => ((FieldClass)f).Computed == ComputedField.Area); } }
        public IField LengthField { get { return FieldsImpl.List.FirstOrDefault(f => ((FieldClass)f).Computed == ComputedField.Length); } }
        public IFeatureDataset FeatureDataset { get { return Dataset; } }

        public IFeature CreateFeature() { return (IFeature)CreateRow(); }
        public IFeature GetFeature(int id) { return (IFeature)GetRow(id); }
        public IFeatureBuffer CreateFeatureBuffer() { return (IFeatureBuffer)CreateRowBuffer(); }
        public IFeatureCursor Insert(bool useBuffering) { return new CursorImpl(this, null, CursorMode.Insert); }
        public IFeatureCursor Search(IQueryFilter filter, bool recycling) { return new CursorImpl(this, FilterEval.Query(this, filter), CursorMode.Search); }
        public IFeatureCursor Update(IQueryFilter filter, bool recycling) { return new CursorImpl(this, FilterEval.Query(this, filter), CursorMode.Update); }
        public int FeatureCount(IQueryFilter queryFilter) { return RowCount(queryFilter); }

        public ISpatialReference SpatialReference { get { return GeomDef.SpatialReference; } }
        public IEnvelope Extent
        {
            get
            {
                var env = new EnvelopeClass { SpatialReference = SpatialReference };
                foreach (var kv in Rows) { var g = kv.Value[ShapeIndex] as GeometryBase; if (g != null && !g.IsEmpty) env.Union(g.Envelope); }
                return env;
            }
        }

        /// <summary>
        /// Setting this only stores the flag and changes nothing else. In ArcGIS, load-only mode
        /// suspends upkeep of the class's indexes while loading, and they are rebuilt when it is
        /// set back to false.
        /// </summary>
        public bool LoadOnlyMode { get; set; }
        /// <summary>
        /// The body is empty because Extent is worked out from the stored shapes on every read. In
        /// ArcGIS this recomputes the extent the class stores, which can otherwise stay larger than
        /// the features after deletions.
        /// </summary>
        public void UpdateExtent() { }

        public bool CanAlterSpatialReference { get { return true; } }
        public void AlterSpatialReference(ISpatialReference spatialReference)
        {
            ((GeometryDefClass)GeomDef).SpatialReference_2 = spatialReference;
            foreach (var v in Rows.Values) { var g = v[ShapeIndex] as GeometryBase; if (g != null) g.SpatialReference = spatialReference; }
            Touch();
        }
    }
}

// Stand-in for ArcGIS Engine (not available here): workspaces. A shapefile workspace is a folder of .shp/.dbf
// files; a file (or personal) geodatabase is a folder of shapefiles, one per feature class, with a sub-folder
// per feature dataset; an in-memory workspace lives only in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Geodatabase
{
    internal enum WorkspaceKind { Shapefile, Geodatabase, Memory }

    internal class WorkspaceImpl : IWorkspace, IWorkspace2, IFeatureWorkspace, IFeatureWorkspaceManage, IWorkspaceEdit, IDataset, IWorkspaceDomains
    {
        private readonly List<IDomain> _domains = new List<IDomain>();
        public IEnumDomain Domains { get { return new EnumDomainImpl(_domains.ToList()); } }
        public IDomain get_DomainByName(string domainName) { return _domains.FirstOrDefault(d => string.Equals(d.Name, domainName, StringComparison.OrdinalIgnoreCase)); }
        /// <summary>
        /// Returns the number of domains now held, not an id for the added domain as ArcGIS does.
        /// </summary>
        public int AddDomain(IDomain domain)
        {
            if (get_DomainByName(domain.Name) != null) throw new COMException("domain " + domain.Name + " already exists");
            _domains.Add(domain); return _domains.Count;
        }
        public void DeleteDomain(string domainName) { _domains.RemoveAll(d => string.Equals(d.Name, domainName, StringComparison.OrdinalIgnoreCase)); }

        private static readonly Dictionary<string, WorkspaceImpl> Opened = new Dictionary<string, WorkspaceImpl>(StringComparer.OrdinalIgnoreCase);
        private static readonly HashSet<WorkspaceImpl> WithChanges = new HashSet<WorkspaceImpl>();
        private static bool _exitHook;

        internal readonly WorkspaceKind Kind;
        internal readonly string Root;
        internal readonly string FactoryProgId;
        private readonly Dictionary<string, TableImpl> _loaded = new Dictionary<string, TableImpl>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<TableImpl, DateTime> _stamps = new Dictionary<TableImpl, DateTime>();
        private readonly Dictionary<string, FeatureDatasetImpl> _datasets = new Dictionary<string, FeatureDatasetImpl>(StringComparer.OrdinalIgnoreCase);
        private readonly HashSet<TableImpl> _dirty = new HashSet<TableImpl>();
        private bool _editing;

        private WorkspaceImpl(WorkspaceKind kind, string root, string progId) { Kind = kind; Root = root; FactoryProgId = progId; }

        /// <summary>One workspace object per folder, as ArcGIS hands out one workspace per connection.</summary>
        internal static WorkspaceImpl Open(WorkspaceKind kind, string path, string progId)
        {
            if (kind == WorkspaceKind.Memory) return new WorkspaceImpl(kind, path, progId);
            var full = Path.GetFullPath(path).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            lock (Opened)
            {
                WorkspaceImpl ws;
                if (!Opened.TryGetValue(full, out ws)) Opened[full] = ws = new WorkspaceImpl(kind, full, progId);
                return ws;
            }
        }

        private bool Gdb { get { return Kind == WorkspaceKind.Geodatabase; } }
        private bool OnDisk { get { return Kind != WorkspaceKind.Memory; } }

        internal IWorkspaceName MakeName()
        {
            return new WorkspaceNameClass { PathName = Root, WorkspaceFactoryProgID = FactoryProgId, Memory = Kind == WorkspaceKind.Memory ? this : null };
        }

        #region files
        private IEnumerable<string> Folders() { yield return Root; if (Gdb && Directory.Exists(Root)) foreach (var d in Directory.GetDirectories(Root)) yield return d; }

        private string ShpPath(string folder, string name) { return Path.Combine(folder, name + ".shp"); }

        private static IEnumerable<string> Shapefiles(string folder)
        {
            return Directory.Exists(folder) ? Directory.GetFiles(folder, "*.shp").Where(f => f.EndsWith(".shp", StringComparison.OrdinalIgnoreCase)).Select(Path.GetFileNameWithoutExtension) : new string[0];
        }

        private static IEnumerable<string> DbfTables(string folder)
        {
            if (!Directory.Exists(folder)) return new string[0];
            return Directory.GetFiles(folder, "*.dbf").Where(f => f.EndsWith(".dbf", StringComparison.OrdinalIgnoreCase) && !File.Exists(Path.ChangeExtension(f, ".shp")))
                            .Select(Path.GetFileNameWithoutExtension);
        }

        /// <summary>Base path (folder + name, no extension) of a stored dataset, or null when none exists.</summary>
        private string Locate(string name, bool featureClass, out string folder)
        {
            folder = null;
            if (!OnDisk) return null;
            foreach (var f in Folders())
            {
                if (f != Root && !featureClass) continue;
                var names = featureClass ? Shapefiles(f) : DbfTables(f);
                var match = names.FirstOrDefault(n => n.Equals(name, StringComparison.OrdinalIgnoreCase));
                if (match != null) { folder = f; return Path.Combine(f, match); }
            }
            return null;
        }

        private DateTime Stamp(string basePath) { var p = File.Exists(basePath + ".shp") ? basePath + ".shp" : basePath + ".dbf"; return File.Exists(p) ? File.GetLastWriteTimeUtc(p) : DateTime.MinValue; }

        private string BasePath(TableImpl t)
        {
            var folder = t.Dataset == null ? Root : t.Dataset.Folder;
            return Path.Combine(folder, t.DsName);
        }

        /// <summary>Finds a loaded dataset, (re)reading it from disk when the file is newer than the copy in memory.</summary>
        internal TableImpl Get(string name, bool featureClass)
        {
            name = BareName(name);
            TableImpl t;
            if (_loaded.TryGetValue(name, out t) && (t is FeatureClassImpl) == featureClass)
            {
                if (!OnDisk || _dirty.Contains(t)) return t;
                var b = BasePath(t);
                if ((File.Exists(b + ".shp") || File.Exists(b + ".dbf")) && Stamp(b) == _stamps[t]) return t;
            }
            string folder;
            var basePath = Locate(name, featureClass, out folder);
            if (basePath == null) return null;
            var loaded = featureClass ? ShapefileStore.LoadFeatureClass(this, basePath + ".shp", Gdb) : ShapefileStore.LoadTable(this, basePath + ".dbf", Gdb);
            if (folder != Root) { loaded.Dataset = Dataset(Path.GetFileName(folder)); ApplyDatasetReference(loaded); }
            _loaded[loaded.DsName] = loaded;
            _stamps[loaded] = Stamp(basePath);
            return loaded;
        }

        private void ApplyDatasetReference(TableImpl t)
        {
            var fc = t as FeatureClassImpl;
            if (fc == null || fc.Dataset == null) return;
            var sr = fc.Dataset.SpatialReference;
            if (sr != null && fc.SpatialReference is IUnknownCoordinateSystem && !(sr is IUnknownCoordinateSystem)) fc.AlterSpatialReference(sr);
        }

        private static string BareName(string name)
        {
            if (name == null) throw new ArgumentNullException("name");
            int dot = name.LastIndexOf('.');
            if (dot > 0 && name.EndsWith(".shp", StringComparison.OrdinalIgnoreCase)) return name.Substring(0, dot);
            return name;
        }

        internal FeatureDatasetImpl Dataset(string name)
        {
            FeatureDatasetImpl ds;
            if (_datasets.TryGetValue(name, out ds) && (!OnDisk || Directory.Exists(ds.Folder))) return ds;
            if (!Gdb) return null;
            var dir = Directory.Exists(Root) ? Directory.GetDirectories(Root).FirstOrDefault(d => Path.GetFileName(d).Equals(name, StringComparison.OrdinalIgnoreCase)) : null;
            if (dir == null) return null;
            ds = new FeatureDatasetImpl(this, Path.GetFileName(dir), dir, ReadPrj(Path.Combine(dir, Path.GetFileName(dir) + ".prj")));
            _datasets[ds.DsName] = ds;
            return ds;
        }

        private static ISpatialReference ReadPrj(string path)
        {
            return File.Exists(path) ? SpatialReferences.FromWkt(File.ReadAllText(path)) : new UnknownCoordinateSystemClass();
        }

        internal IEnumerable<FeatureDatasetImpl> AllDatasets()
        {
            if (Gdb && Directory.Exists(Root)) foreach (var d in Directory.GetDirectories(Root)) { var ds = Dataset(Path.GetFileName(d)); if (ds != null) yield return ds; }
            if (!OnDisk) foreach (var ds in _datasets.Values) yield return ds;
        }

        internal IEnumerable<TableImpl> ClassesIn(FeatureDatasetImpl ds)
        {
            if (OnDisk) return Shapefiles(ds.Folder).Select(n => Get(n, true)).Where(t => t != null).ToList();
            return _loaded.Values.Where(t => t.Dataset == ds).ToList();
        }

        private IEnumerable<TableImpl> RootClasses(bool featureClass)
        {
            if (!OnDisk) return _loaded.Values.Where(t => t.Dataset == null && (t is FeatureClassImpl) == featureClass).ToList();
            var names = featureClass ? Shapefiles(Root) : DbfTables(Root);
            return names.Select(n => Get(n, featureClass)).Where(t => t != null).ToList();
        }

        internal string CategoryOf(TableImpl t)
        {
            if (Kind == WorkspaceKind.Shapefile) return t is FeatureClassImpl ? "Shapefile Feature Class" : "dBASE Table";
            return (Gdb ? "File Geodatabase " : "In Memory ") + (t is FeatureClassImpl ? "Feature Class" : "Table");
        }
        #endregion

        #region saving
        /// <summary>
        /// Edits reach disk only through Save, SaveAll, StopEditing or the process-exit hook below,
        /// whereas ArcGIS writes a stored row to the data source at once when no edit session is
        /// open.
        /// </summary>
        internal void MarkDirty(TableImpl t)
        {
            if (!OnDisk || !_loaded.ContainsKey(t.DsName)) return;
            _dirty.Add(t);
            lock (WithChanges)
            {
                WithChanges.Add(this);
                if (!_exitHook) { _exitHook = true; AppDomain.CurrentDomain.ProcessExit += (s, e) => SaveAllWorkspaces(); }
            }
        }

        internal static void SaveAllWorkspaces()
        {
            List<WorkspaceImpl> list;
            lock (WithChanges) { list = WithChanges.ToList(); WithChanges.Clear(); }
            foreach (var ws in list) ws.SaveAll();
        }

        internal void SaveAll() { foreach (var t in _dirty.ToList()) Save(t); }

        internal void Save(TableImpl t)
        {
            if (!OnDisk || !_loaded.ContainsKey(t.DsName)) return;
            var b = BasePath(t);
            ShapefileStore.Save(t, b, Gdb);
            _stamps[t] = Stamp(b);
            _dirty.Remove(t);
        }

        internal void Delete(TableImpl t)
        {
            if (OnDisk) { var b = BasePath(t); foreach (var ext in ShapefileStore.Sidecars) if (File.Exists(b + ext)) File.Delete(b + ext); }
            _loaded.Remove(t.DsName); _stamps.Remove(t); _dirty.Remove(t);
        }

        internal void Rename(TableImpl t, string name)
        {
            if (Get(name, true) != null || Get(name, false) != null) throw new COMException("a dataset named " + name + " already exists");
            var old = BasePath(t);
            _loaded.Remove(t.DsName);
            t.DsName = name; t.BrowseName = name;
            _loaded[name] = t;
            if (OnDisk) { foreach (var ext in ShapefileStore.Sidecars) if (File.Exists(old + ext)) File.Move(old + ext, BasePath(t) + ext); _stamps[t] = Stamp(BasePath(t)); }
        }

        internal void DeleteDataset(FeatureDatasetImpl ds)
        {
            foreach (var t in ClassesIn(ds).ToList()) Delete(t);
            if (OnDisk && Directory.Exists(ds.Folder)) Directory.Delete(ds.Folder, true);
            _datasets.Remove(ds.DsName);
        }
        #endregion

        #region IWorkspace
        public string PathName { get { return Root; } }
        public esriWorkspaceType Type
        {
            get { return Kind == WorkspaceKind.Shapefile ? esriWorkspaceType.esriFileSystemWorkspace : esriWorkspaceType.esriLocalDatabaseWorkspace; }
        }
        esriDatasetType IDataset.Type { get { return esriDatasetType.esriDTContainer; } }
        public IWorkspaceFactory WorkspaceFactory { get { return (IWorkspaceFactory)ProgIds.Create(FactoryProgId); } }
        public IPropertySet ConnectionProperties { get { var p = new PropertySetClass(); p.SetProperty("DATABASE", Root); return p; } }

        public IEnumDataset get_Datasets(esriDatasetType datasetType)
        {
            var list = new List<IDataset>();
            if (datasetType == esriDatasetType.esriDTAny || datasetType == esriDatasetType.esriDTFeatureDataset) list.AddRange(AllDatasets());
            if (datasetType == esriDatasetType.esriDTAny || datasetType == esriDatasetType.esriDTFeatureClass) list.AddRange(RootClasses(true));
            if (datasetType == esriDatasetType.esriDTAny || datasetType == esriDatasetType.esriDTTable) list.AddRange(RootClasses(false));
            return new EnumDatasetImpl(list);
        }

        public IEnumDatasetName get_DatasetNames(esriDatasetType datasetType)
        {
            var names = new List<IDatasetName>();
            var e = get_Datasets(datasetType);
            for (var d = e.Next(); d != null; d = e.Next()) names.Add((IDatasetName)d.FullName);
            return new EnumDatasetNameImpl(names);
        }

        public IndexedProperty<esriDatasetType, IEnumDataset> Datasets { get { return new IndexedProperty<esriDatasetType, IEnumDataset>(get_Datasets); } }
        public IndexedProperty<esriDatasetType, string, bool> NameExists { get { return new IndexedProperty<esriDatasetType, string, bool>(get_NameExists); } }
        public IQueryDef CreateQueryDef() { return new QueryDefImpl(this); }
        public bool Exists() { return !OnDisk || Directory.Exists(Root); }
        public bool IsDirectory() { return Kind == WorkspaceKind.Shapefile; }
        /// <summary>
        /// Always throws, whereas ArcGIS runs the statement against the geodatabase's data.
        /// </summary>
        public void ExecuteSQL(string sqlStmt) { throw new NotSupportedException("ExecuteSQL is not supported by this stand-in"); }

        public bool get_NameExists(esriDatasetType type, string name)
        {
            switch (type)
            {
                case esriDatasetType.esriDTFeatureClass: return Get(name, true) != null;
                case esriDatasetType.esriDTTable: return Get(name, false) != null;
                case esriDatasetType.esriDTFeatureDataset: return Dataset(name) != null;
                case esriDatasetType.esriDTAny: return Get(name, true) != null || Get(name, false) != null || Dataset(name) != null;
                default: return false;
            }
        }
        #endregion

        #region IFeatureWorkspace
        public IFeatureClass OpenFeatureClass(string name)
        {
            var t = Get(name, true);
            if (t == null) throw new COMException("Cannot open feature class " + name + " in " + Root, unchecked((int)0x80040351));
            return (IFeatureClass)t;
        }

        public ITable OpenTable(string name)
        {
            var t = Get(name, false) ?? Get(name, true);
            if (t == null) throw new COMException("Cannot open table " + name + " in " + Root, unchecked((int)0x80040351));
            return t;
        }

        public IFeatureDataset OpenFeatureDataset(string name)
        {
            var ds = Dataset(name);
            if (ds == null) throw new COMException("Cannot open feature dataset " + name + " in " + Root, unchecked((int)0x80040351));
            return ds;
        }

        /// <summary>
        /// clsid, extclsid, featureType and configKeyword are ignored here; ArcGIS uses them to
        /// choose the class and extension behaviour, the feature type and the storage
        /// configuration.
        /// </summary>
        public IFeatureClass CreateFeatureClass(string name, IFields fields, UID clsid, UID extclsid, esriFeatureType featureType, string shapeFieldName, string configKeyword)
        {
            return CreateFeatureClass(name, fields, shapeFieldName, null);
        }

        internal IFeatureClass CreateFeatureClass(string name, IFields fields, string shapeFieldName, FeatureDatasetImpl ds)
        {
            CheckNewName(name);
            var own = (FieldsClass)((IClone)fields).Clone();
            int shapeIndex = own.FindField(shapeFieldName ?? "");
            if (shapeIndex < 0) shapeIndex = own.List.FindIndex(f => f.Type == esriFieldType.esriFieldTypeGeometry);
            if (shapeIndex < 0 || own.get_Field(shapeIndex).GeometryDef == null) throw new COMException("the fields hold no shape field with a geometry definition");
            var shapeField = (FieldClass)own.get_Field(shapeIndex);
            var def = (GeometryDefClass)shapeField.GeometryDef;
            if (ds != null && ds.SpatialReference != null) def.SpatialReference_2 = ds.SpatialReference;
            if (def.SpatialReference == null) def.SpatialReference_2 = new UnknownCoordinateSystemClass();
            if (!own.List.Any(f => f.Type == esriFieldType.esriFieldTypeOID))
                own.List.Insert(0, FieldClass.Make(Kind == WorkspaceKind.Shapefile ? ShapefileStore.ShpOid : ShapefileStore.GdbOid, esriFieldType.esriFieldTypeOID, 4));
            if (Kind != WorkspaceKind.Shapefile && !own.List.Any(f => ((FieldClass)f).Computed != ComputedField.None))
                ShapefileStore.AddComputedFields(own, def.GeometryType, shapeField.Name);
            var fc = new FeatureClassImpl(this, name, own, shapeField.Name) { Dataset = ds, NextOid = Kind == WorkspaceKind.Shapefile ? 0 : 1 };
            Register(fc);
            return fc;
        }

        /// <summary>
        /// clsid, extclsid and configKeyword are ignored here, as in CreateFeatureClass, while
        /// ArcGIS uses them for the table's class behaviour and storage configuration.
        /// </summary>
        public ITable CreateTable(string name, IFields fields, UID clsid, UID extclsid, string configKeyword)
        {
            CheckNewName(name);
            var own = (FieldsClass)((IClone)fields).Clone();
            if (!own.List.Any(f => f.Type == esriFieldType.esriFieldTypeOID))
                own.List.Insert(0, FieldClass.Make(Kind == WorkspaceKind.Shapefile ? ShapefileStore.ShpOid : ShapefileStore.GdbOid, esriFieldType.esriFieldTypeOID, 4));
            var t = new TableImpl(this, name, own) { NextOid = Kind == WorkspaceKind.Shapefile ? 0 : 1 };
            Register(t);
            return t;
        }

        private void Register(TableImpl t)
        {
            _loaded[t.DsName] = t;
            _stamps[t] = DateTime.MinValue;
            Save(t);
        }

        private void CheckNewName(string name)
        {
            if (string.IsNullOrWhiteSpace(name)) throw new COMException("a dataset name is required");
            if (get_NameExists(esriDatasetType.esriDTAny, name)) throw new COMException("The table " + name + " already exists.", unchecked((int)0x80040352));
        }

        public IFeatureDataset CreateFeatureDataset(string name, ISpatialReference spatialReference)
        {
            if (Kind == WorkspaceKind.Shapefile) throw new COMException("a shapefile workspace cannot hold feature datasets");
            CheckNewName(name);
            var folder = OnDisk ? Path.Combine(Root, name) : name;
            var ds = new FeatureDatasetImpl(this, name, folder, spatialReference ?? new UnknownCoordinateSystemClass());
            if (OnDisk)
            {
                Directory.CreateDirectory(folder);
                File.WriteAllText(Path.Combine(folder, name + ".prj"), SpatialReferences.ToWkt(ds.SpatialReference));
            }
            _datasets[name] = ds;
            return ds;
        }

        public void DeleteByName(IDatasetName name)
        {
            if (name.Type == esriDatasetType.esriDTFeatureDataset) { var ds = Dataset(name.Name); if (ds != null) DeleteDataset(ds); return; }
            var t = Get(name.Name, name.Type != esriDatasetType.esriDTTable);
            if (t == null) throw new COMException("dataset " + name.Name + " not found in " + Root);
            Delete(t);
        }
        #endregion

        #region IWorkspaceEdit
        /// <summary>
        /// withUndoRedo is ignored and only a flag is kept; ArcGIS enables undo and redo of edit
        /// operations when it is true.
        /// </summary>
        public void StartEditing(bool withUndoRedo) { _editing = true; }
        /// <summary>
        /// Saves every dirty dataset even when saveEdits is false, whereas ArcGIS discards the
        /// session's edits in that case.
        /// </summary>
        public void StopEditing(bool saveEdits) { _editing = false; SaveAll(); }
        /// <summary>
        /// These three calls do nothing, so AbortEditOperation does not roll back the edits made
        /// since StartEditOperation as it does in ArcGIS.
        /// </summary>
        public void StartEditOperation() { }
        public void StopEditOperation() { }
        public void AbortEditOperation() { }
        public bool IsBeingEdited() { return _editing; }
        #endregion

        #region IDataset
        public string Name { get { return Path.GetFileName(Root); } }
        public string BrowseName { get { return Name; } set { } }
        public string Category { get { return Kind.ToString(); } }
        public IWorkspace Workspace { get { return this; } }
        public IName FullName { get { return (IName)MakeName(); } }
        public IEnumDataset Subsets { get { return get_Datasets(esriDatasetType.esriDTAny); } }
        public bool CanCopy() { return false; }
        public IDataset Copy(string copyName, IWorkspace copyWorkspace) { throw new NotSupportedException("copying a workspace is not supported by this stand-in"); }
        public bool CanDelete() { return false; }
        public void Delete() { throw new NotSupportedException("deleting a workspace is not supported by this stand-in"); }
        public bool CanRename() { return false; }
        public void Rename(string name) { throw new NotSupportedException("renaming a workspace is not supported by this stand-in"); }
        #endregion
    }

    internal class EnumDomainImpl : IEnumDomain
    {
        private readonly List<IDomain> _items; private int _pos;
        internal EnumDomainImpl(List<IDomain> items) { _items = items; }
        public IDomain Next() { return _pos < _items.Count ? _items[_pos++] : null; }
        public void Reset() { _pos = 0; }
    }

    internal class FeatureDatasetImpl : IFeatureDataset, IGeoDataset, ISchemaLock, IGeoDatasetSchemaEdit, ITopologyContainer2
    {
        internal readonly WorkspaceImpl Ws;
        internal string DsName;
        internal readonly string Folder;
        private ISpatialReference _sr;

        internal FeatureDatasetImpl(WorkspaceImpl ws, string name, string folder, ISpatialReference sr) { Ws = ws; DsName = name; Folder = folder; _sr = sr; BrowseName = name; }

        public string Name { get { return DsName; } }
        public string BrowseName { get; set; }
        public esriDatasetType Type { get { return esriDatasetType.esriDTFeatureDataset; } }
        public string Category { get { return "Feature Dataset"; } }
        public IWorkspace Workspace { get { return Ws; } }
        public IName FullName { get { return new FeatureDatasetNameClass { Name = DsName, WorkspaceName = Ws.MakeName() }; } }
        public IEnumDataset Subsets { get { return new EnumDatasetImpl(Ws.ClassesIn(this).Cast<IDataset>().Concat(Topologies)); } }
        internal readonly List<IDataset> Topologies = new List<IDataset>();
        public bool CanCopy() { return false; }
        public IDataset Copy(string copyName, IWorkspace copyWorkspace) { throw new NotSupportedException("IDataset.Copy is not supported by this stand-in"); }
        public bool CanDelete() { return true; }
        public void Delete() { Ws.DeleteDataset(this); }
        public bool CanRename() { return false; }
        /// <summary>
        /// Always throws here, while ArcGIS can rename a feature dataset in a geodatabase.
        /// </summary>
        public void Rename(string name) { throw new NotSupportedException("renaming a feature dataset is not supported by this stand-in"); }

        public IFeatureClass CreateFeatureClass(string name, IFields fields, UID clsid, UID extclsid, esriFeatureType featureType, string shapeFieldName, string configKeyword)
        {
            return Ws.CreateFeatureClass(name, fields, shapeFieldName, this);
        }

        public ISpatialReference SpatialReference { get { return _sr; } }
        public IEnvelope Extent
        {
            get
            {
                var env = new EnvelopeClass { SpatialReference = _sr };
                foreach (var t in Ws.ClassesIn(this).OfType<IGeoDataset>()) env.Union(t.Extent);
                return env;
            }
        }

        /// <summary>
        /// No lock is taken or checked; ArcGIS acquires the requested shared or exclusive schema
        /// lock and fails when another holder's lock conflicts.
        /// </summary>
        public void ChangeSchemaLock(esriSchemaLock schemaLock) { }

        public double DefaultClusterTolerance { get { var t = _sr as ISpatialReferenceTolerance; return t == null ? 0.001 : t.XYTolerance; } }
        /// <summary>
        /// maxGeneratedErrorCount and configurationKeyword are ignored, whereas ArcGIS stops
        /// generating errors once that count is reached.
        /// </summary>
        public ITopology CreateTopology(string name, double clusterTolerance, int maxGeneratedErrorCount, string configurationKeyword)
        {
            if (get_TopologyByName(name) != null) throw new COMException("a topology named " + name + " already exists");
            var t = new TopologyImpl(this, name, clusterTolerance > 0 ? clusterTolerance : DefaultClusterTolerance);
            Topologies.Add(t);
            return t;
        }
        public int TopologyCount { get { return Topologies.Count; } }
        public ITopology get_Topology(int index) { return (ITopology)Topologies[index]; }
        public ITopology get_TopologyByName(string name) { return Topologies.OfType<TopologyImpl>().FirstOrDefault(t => t.Name.Equals(name, StringComparison.OrdinalIgnoreCase)); }

        public bool CanAlterSpatialReference { get { return true; } }
        public void AlterSpatialReference(ISpatialReference spatialReference)
        {
            _sr = spatialReference;
            if (Directory.Exists(Folder)) File.WriteAllText(Path.Combine(Folder, DsName + ".prj"), SpatialReferences.ToWkt(spatialReference));
            foreach (var t in Ws.ClassesIn(this).OfType<FeatureClassImpl>()) t.AlterSpatialReference(spatialReference);
        }
    }
}

// Stand-in for ArcGIS Engine (not available here): name objects, which open the dataset they name.
using System;
using System.Linq;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geometry;

namespace ESRI.ArcGIS.Geodatabase
{
    /// <summary>Finds the stand-in class that carries a ProgID (the version suffix and the library prefix may differ).</summary>
    internal static class ProgIds
    {
        /// <summary>
        /// Name objects open their dataset through a workspace factory created from a ProgID. The
        /// ProgID is looked up only among this assembly's own types, not in the COM registry. A
        /// ProgID matches exactly, or else by its last dot-separated part once a trailing all-digit
        /// version part is dropped.
        /// </summary>
        internal static Type Find(string progId)
        {
            if (string.IsNullOrWhiteSpace(progId)) return null;
            Func<string, string> key = p =>
            {
                var parts = p.Split('.').ToList();
                if (parts.Count > 1 && parts[parts.Count - 1].All(char.IsDigit)) parts.RemoveAt(parts.Count - 1);
                return parts[parts.Count - 1];
            };
            var types = typeof(ProgIds).Assembly.GetTypes();
            var exact = types.FirstOrDefault(t => t.GetCustomAttributes(typeof(ProgIdAttribute), false).Cast<ProgIdAttribute>().Any(a => a.Value.Equals(progId, StringComparison.OrdinalIgnoreCase)));
            return exact ?? types.FirstOrDefault(t => t.GetCustomAttributes(typeof(ProgIdAttribute), false).Cast<ProgIdAttribute>().Any(a => key(a.Value).Equals(key(progId), StringComparison.OrdinalIgnoreCase)));
        }

        internal static object Create(string progId)
        {
            var t = Find(progId);
            if (t == null) throw new COMException("class " + progId + " is not registered", unchecked((int)0x80040154));
            return Activator.CreateInstance(t);
        }
    }

    public class WorkspaceNameClass : IWorkspaceName, IName
    {
        internal WorkspaceImpl Memory;
        public string PathName { get; set; }
        public string WorkspaceFactoryProgID { get; set; }
        public string BrowseName { get; set; }
        public esriWorkspaceType Type { get { return WorkspaceFactory.WorkspaceType; } }
        public IWorkspaceFactory WorkspaceFactory { get { return (IWorkspaceFactory)ProgIds.Create(WorkspaceFactoryProgID); } }
        public IPropertySet ConnectionProperties { get; set; }
        public string NameString { get { return PathName; } set { PathName = value; } }
        /// <summary>
        /// A workspace held in Memory is returned as is, without asking the factory, which ArcGIS
        /// Engine name objects do not offer.
        /// </summary>
        public object Open() { return Memory ?? WorkspaceFactory.OpenFromFile(PathName, 0); }
    }

    public abstract class DatasetNameBase : IDatasetName, IName
    {
        public string Name { get; set; }
        public abstract esriDatasetType Type { get; }
        public string Category { get; set; }
        public IWorkspaceName WorkspaceName { get; set; }
        public virtual IEnumDatasetName SubsetNames { get { return new EnumDatasetNameImpl(new IDatasetName[0]); } }
        public string NameString { get { return Name; } set { Name = value; } }
        internal IFeatureWorkspace OpenWorkspace()
        {
            if (WorkspaceName == null) throw new COMException("the name has no workspace name");
            return (IFeatureWorkspace)((IName)WorkspaceName).Open();
        }
        public abstract object Open();
    }

    public class FeatureClassNameClass : DatasetNameBase, IFeatureClassName
    {
        public override esriDatasetType Type { get { return esriDatasetType.esriDTFeatureClass; } }
        public esriFeatureType FeatureType { get; set; }
        public esriGeometryType ShapeType { get; set; }
        public string ShapeFieldName { get; set; }
        public IDatasetName FeatureDatasetName { get; set; }
        public override object Open() { return OpenWorkspace().OpenFeatureClass(Name); }
    }

    public class FeatureDatasetNameClass : DatasetNameBase, IFeatureDatasetName
    {
        public override esriDatasetType Type { get { return esriDatasetType.esriDTFeatureDataset; } }
        public IEnumDatasetName FeatureClassNames { get { return SubsetNames; } }
        public override IEnumDatasetName SubsetNames
        {
            get
            {
                var ds = (IDataset)Open();
                var names = new System.Collections.Generic.List<IDatasetName>();
                var e = ds.Subsets;
                for (var d = e.Next(); d != null; d = e.Next()) names.Add((IDatasetName)d.FullName);
                return new EnumDatasetNameImpl(names);
            }
        }
        public override object Open() { return OpenWorkspace().OpenFeatureDataset(Name); }
    }

    public class TableNameClass : DatasetNameBase, ITableName
    {
        public override esriDatasetType Type { get { return esriDatasetType.esriDTTable; } }
        public override object Open() { return OpenWorkspace().OpenTable(Name); }
    }
}

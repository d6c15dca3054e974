// Stand-in for ArcGIS Engine (not available here): workspace factories, found by their ProgID.
using System;
using System.IO;
using System.Runtime.InteropServices;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;

namespace ESRI.ArcGIS.Geodatabase
{
    /// <summary>Common part of the workspace factories of the stand-in.</summary>
    public abstract class WorkspaceFactoryBase : IWorkspaceFactory2, IWorkspaceFactoryLockControl
    {
        private bool _locking = true;
        internal abstract WorkspaceKind Kind { get; }
        /// <summary>Extension of the workspace folder (".gdb"), or empty for a plain folder.</summary>
        internal virtual string Extension { get { return ""; } }
        internal string ProgId
        {
            get
            {
                for (var t = GetType(); t != null; t = t.BaseType)
                {
                    var a = (ProgIdAttribute)Attribute.GetCustomAttribute(t, typeof(ProgIdAttribute));
                    if (a != null) return a.Value;
                }
                return null;
            }
        }

        /// <summary>Backslash paths of the code stand on any platform.</summary>
        internal static string Norm(string path) { return path == null ? null : path.Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar); }

        public virtual IWorkspaceName Create(string parentDirectory, string name, IPropertySet connectionProperties, int hWnd)
        {
            parentDirectory = Norm(parentDirectory);
            var folder = Path.Combine(parentDirectory, name.EndsWith(Extension, StringComparison.OrdinalIgnoreCase) ? name : name + Extension);
            if (Directory.Exists(folder) && Directory.GetFileSystemEntries(folder).Length > 0 && Kind == WorkspaceKind.Geodatabase)
                throw new COMException("workspace " + folder + " already exists", unchecked((int)0x80040353));
            // Only an empty folder is made here, while the ArcGIS file geodatabase factory also
            // writes the geodatabase's system files into it.
            Directory.CreateDirectory(folder);
            return new WorkspaceNameClass { PathName = Path.GetFullPath(folder), WorkspaceFactoryProgID = ProgId };
        }

        public virtual IWorkspace OpenFromFile(string fileName, int hWnd)
        {
            if (!IsWorkspace(fileName)) throw new COMException("Failed to open workspace " + fileName, unchecked((int)0x80040228));
            return WorkspaceImpl.Open(Kind, Norm(fileName), ProgId);
        }

        public IWorkspace Open(IPropertySet connectionProperties, int hWnd)
        {
            object path = null;
            foreach (var key in new[] { "DATABASE", "PATH" }) { try { path = connectionProperties.GetProperty(key); break; } catch (COMException) { } }
            if (path == null) throw new COMException("the connection properties name no DATABASE");
            return OpenFromFile(path.ToString(), hWnd);
        }

        public IWorkspace OpenFromString(string connectStr, int hWnd)
        {
            var path = connectStr;
            foreach (var part in connectStr.Split(';'))
            {
                var kv = part.Split(new[] { '=' }, 2);
                if (kv.Length == 2 && (kv[0].Trim().Equals("DATABASE", StringComparison.OrdinalIgnoreCase) || kv[0].Trim().Equals("PATH", StringComparison.OrdinalIgnoreCase))) path = kv[1].Trim();
            }
            return OpenFromFile(path, hWnd);
        }

        public virtual bool IsWorkspace(string fileName)
        {
            fileName = Norm(fileName);
            return !string.IsNullOrWhiteSpace(fileName) && Directory.Exists(fileName) && (Extension == "" || fileName.TrimEnd('\\', '/').EndsWith(Extension, StringComparison.OrdinalIgnoreCase));
        }

        public virtual esriWorkspaceType WorkspaceType { get { return esriWorkspaceType.esriLocalDatabaseWorkspace; } }

        public bool SchemaLockingEnabled { get { return _locking; } }
        /// <summary>
        /// Only the flag changes here; in ArcGIS, disabling schema locking stops the factory's
        /// workspaces from taking schema locks.
        /// </summary>
        public void DisableSchemaLocking() { _locking = false; }
        public void EnableSchemaLocking() { _locking = true; }
    }
}

namespace ESRI.ArcGIS.DataSourcesGDB
{
    [ProgId("esriDataSourcesGDB.FileGDBWorkspaceFactory")]
    public class FileGDBWorkspaceFactoryClass : WorkspaceFactoryBase
    {
        internal override WorkspaceKind Kind { get { return WorkspaceKind.Geodatabase; } }
        internal override string Extension { get { return ".gdb"; } }
    }

    /// <summary>Personal geodatabases are, in this stand-in, folders named *.mdb laid out like a file geodatabase.</summary>
    [ProgId("esriDataSourcesGDB.AccessWorkspaceFactory")]
    public class AccessWorkspaceFactoryClass : WorkspaceFactoryBase
    {
        internal override WorkspaceKind Kind { get { return WorkspaceKind.Geodatabase; } }
        internal override string Extension { get { return ".mdb"; } }
    }

    [ProgId("esriDataSourcesGDB.SdeWorkspaceFactory")]
    public class SdeWorkspaceFactoryClass : WorkspaceFactoryBase
    {
        internal override WorkspaceKind Kind { get { return WorkspaceKind.Geodatabase; } }
        internal override string Extension { get { return ".sde"; } }
        /// <summary>
        /// Every path throws in this stub, whereas ArcGIS opens the enterprise geodatabase named by
        /// the connection file.
        /// </summary>
        public override IWorkspace OpenFromFile(string fileName, int hWnd) { throw new COMException("enterprise geodatabases cannot be reached from this stand-in: " + fileName); }
        public override esriWorkspaceType WorkspaceType { get { return esriWorkspaceType.esriRemoteDatabaseWorkspace; } }
    }

    [ProgId("esriDataSourcesGDB.InMemoryWorkspaceFactory")]
    public class InMemoryWorkspaceFactoryClass : WorkspaceFactoryBase
    {
        internal override WorkspaceKind Kind { get { return WorkspaceKind.Memory; } }
        public override IWorkspaceName Create(string parentDirectory, string name, IPropertySet connectionProperties, int hWnd)
        {
            return new WorkspaceNameClass { PathName = name, WorkspaceFactoryProgID = ProgId, Memory = WorkspaceImpl.Open(WorkspaceKind.Memory, name, ProgId) };
        }
        public override IWorkspace OpenFromFile(string fileName, int hWnd) { throw new COMException("an in-memory workspace can only be created"); }
        public override bool IsWorkspace(string fileName) { return false; }
    }
}

namespace ESRI.ArcGIS.DataSourcesFile
{
    [ProgId("esriDataSourcesFile.ShapefileWorkspaceFactory")]
    public class ShapefileWorkspaceFactory : WorkspaceFactoryBase
    {
        internal override WorkspaceKind Kind { get { return WorkspaceKind.Shapefile; } }
        public override esriWorkspaceType WorkspaceType { get { return esriWorkspaceType.esriFileSystemWorkspace; } }
    }

    public class ShapefileWorkspaceFactoryClass : ShapefileWorkspaceFactory { }
}

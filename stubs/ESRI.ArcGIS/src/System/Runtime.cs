// Stand-in for ArcGIS Engine (not available here): runtime binding and the licence requests, which are always refused.
using System;

namespace ESRI.ArcGIS
{
    public enum ProductCode { Engine = 1, Desktop = 2, EngineOrDesktop = 3 }

    public class RuntimeInfo
    {
        public ProductCode Product { get; internal set; }
        public string Version { get; internal set; }
        public string Path { get; internal set; }
    }

    /// <summary>Binds the stand-in runtime; binding only says which runtime is in use, it grants no licence.</summary>
    public static class RuntimeManager
    {
        public static RuntimeInfo ActiveRuntime { get; private set; }

        /// <summary>
        /// Always returns true in this stub and records the stub assembly's version and the
        /// application's base directory, whereas the real RuntimeManager.Bind returns false when
        /// the requested product is not installed.
        /// </summary>
        public static bool Bind(ProductCode product)
        {
            ActiveRuntime = new RuntimeInfo { Product = product, Version = typeof(RuntimeManager).Assembly.GetName().Version.ToString(), Path = AppDomain.CurrentDomain.BaseDirectory };
            return true;
        }
    }

    /// <summary>Value of a COM-style indexed property (e.g. <c>row.Value[i]</c>, <c>fields.Field[i]</c>).</summary>
    public sealed class IndexedProperty<T>
    {
        private readonly Func<int, T> _get;
        private readonly Action<int, T> _set;
        public IndexedProperty(Func<int, T> get, Action<int, T> set = null) { _get = get; _set = set; }
        public T this[int index]
        {
            get { return _get(index); }
            set { if (_set == null) throw new NotSupportedException("read-only property"); _set(index, value); }
        }
    }

    /// <summary>Read-only COM-style property indexed by a value of another type (e.g. <c>workspace.Datasets[type]</c>).</summary>
    public sealed class IndexedProperty<TIndex, T>
    {
        private readonly Func<TIndex, T> _get;
        public IndexedProperty(Func<TIndex, T> get) { _get = get; }
        public T this[TIndex index] { get { return _get(index); } }
    }

    /// <summary>Read-only COM-style property with two indexes (e.g. <c>workspace2.NameExists[type, name]</c>).</summary>
    public sealed class IndexedProperty<TA, TB, T>
    {
        private readonly Func<TA, TB, T> _get;
        public IndexedProperty(Func<TA, TB, T> get) { _get = get; }
        public T this[TA a, TB b] { get { return _get(a, b); } }
    }
}

namespace ESRI.ArcGIS.esriSystem
{
    public enum esriLicenseProductCode
    {
        esriLicenseProductCodeEngine = 10, esriLicenseProductCodeAdvanced = 60, esriLicenseProductCodeArcInfo = 60
    }

    public enum esriLicenseExtensionCode
    { esriLicenseExtensionCodeSpatialAnalyst = 10 }

    public enum esriLicenseStatus
    {
        esriLicenseAvailable = 10, esriLicenseNotLicensed = 20, esriLicenseNotInitialized = 60, esriLicenseCheckedOut = 70 }

    public interface IAoInitialize
    {
        esriLicenseStatus Initialize(esriLicenseProductCode productCode);
        esriLicenseStatus IsProductCodeAvailable(esriLicenseProductCode productCode);
        esriLicenseStatus IsExtensionCodeAvailable(esriLicenseProductCode productCode, esriLicenseExtensionCode extensionCode);
        esriLicenseStatus CheckOutExtension(esriLicenseExtensionCode extensionCode);
        esriLicenseStatus CheckInExtension(esriLicenseExtensionCode extensionCode);
        esriLicenseProductCode InitializedProduct();
        void Shutdown();
    }

    /// <summary>Licence requests of the stand-in: no licence is ever granted.</summary>
    public class AoInitializeClass : IAoInitialize
    {
        /// <summary>
        /// Each licence request here returns esriLicenseNotLicensed whatever the product, unlike
        /// the real AoInitialize, which grants a licence when one is available, so callers always
        /// take their unlicensed path.
        /// </summary>
        public esriLicenseStatus Initialize(esriLicenseProductCode productCode) { return esriLicenseStatus.esriLicenseNotLicensed; }
        public esriLicenseStatus IsProductCodeAvailable(esriLicenseProductCode productCode) { return esriLicenseStatus.esriLicenseNotLicensed; }
        public esriLicenseStatus IsExtensionCodeAvailable(esriLicenseProductCode productCode, esriLicenseExtensionCode extensionCode) { return esriLicenseStatus.esriLicenseNotLicensed; }
        public esriLicenseStatus CheckOutExtension(esriLicenseExtensionCode extensionCode) { return esriLicenseStatus.esriLicenseNotLicensed; }
        public esriLicenseStatus CheckInExtension(esriLicenseExtensionCode extensionCode) { return esriLicenseStatus.esriLicenseNotInitialized; }
        public esriLicenseProductCode InitializedProduct() { throw new InvalidOperationException("no product is initialized"); }
        public void Shutdown() { }
    }

    public interface IClone
    {
        IClone Clone();
        bool IsEqual(IClone other);
        bool IsIdentical(IClone other);
        void Assign(IClone src);
    }

    public interface IName
    {
        object Open();
        string NameString { get; set; }
    }

    public interface ITrackCancel
    {
        bool Continue();
        void Cancel();
        void Reset();
        bool CancelOnClick { get; set; }
        bool CancelOnKeyPress { get; set; }
    }

    public class TrackCancelClass : ITrackCancel
    {
        private bool _cancelled;
        public bool Continue() { return !_cancelled; }
        public void Cancel() { _cancelled = true; }
        public void Reset() { _cancelled = false; }
        public bool CancelOnClick { get; set; }
        public bool CancelOnKeyPress { get; set; }
    }

    public interface IPropertySet
    {
        int Count { get; }
        void SetProperty(string name, object value);
        object GetProperty(string name);
        void GetAllProperties(out object names, out object values);
        void RemoveProperty(string name);
    }

    public class PropertySetClass : IPropertySet
    {
        private readonly System.Collections.Generic.Dictionary<string, object> _props = new System.Collections.Generic.Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        public int Count { get { return _props.Count; } }
        public void SetProperty(string name, object value) { _props[name] = value; }
        public object GetProperty(string name) { object v; if (!_props.TryGetValue(name, out v)) throw new System.Runtime.InteropServices.COMException("property " + name + " not found"); return v; }
        public void GetAllProperties(out object names, out object values)
        {
            var n = new object[_props.Count]; var v = new object[_props.Count]; int i = 0;
            foreach (var kv in _props) { n[i] = kv.Key; v[i] = kv.Value; i++; }
            names = n; values = v;
        }
        public void RemoveProperty(string name) { _props.Remove(name); }
    }

    public interface IUID
    {
        object Value { get; set; }
        int SubType { get; set; }
        void Generate();
    }

    public interface UID : IUID { }

    public class UIDClass : UID
    {
        public object Value { get; set; }
        public int SubType { get; set; }
        public void Generate() { Value = "{" + Guid.NewGuid().ToString().ToUpper() + "}"; }
    }

    public interface IArray
    {
        int Count { get; }
        object get_Element(int index);
        void Add(object unk);
        void Insert(int index, object unk);
        void Remove(int index);
        void RemoveAll();
    }

    public class ArrayClass : IArray
    {
        private readonly System.Collections.Generic.List<object> _items = new System.Collections.Generic.List<object>();
        public int Count { get { return _items.Count; } }
        public object get_Element(int index) { return _items[index]; }
        public IndexedProperty<object> Element { get { return new IndexedProperty<object>(i => _items[i]); } }
        public void Add(object unk) { _items.Add(unk); }
        public void Insert(int index, object unk) { _items.Insert(index, unk); }
        public void Remove(int index) { _items.RemoveAt(index); }
        public void RemoveAll() { _items.Clear(); }
    }

    public interface IExtension { string Name { get; } }
    public interface IExtensionManager { IExtension FindExtension(object nameOrID); }

    public interface IVariantArray
    {
        int Count { get; }
        void Add(object element);
        object get_Element(int index);
        void RemoveAll();
    }

    public class VarArray : IVariantArray
    {
        private readonly System.Collections.Generic.List<object> _items = new System.Collections.Generic.List<object>();
        public int Count { get { return _items.Count; } }
        public void Add(object element) { _items.Add(element); }
        public object get_Element(int index) { return _items[index]; }
        public void RemoveAll() { _items.Clear(); }
    }
}

namespace ESRI.ArcGIS.ADF
{
    /// <summary>
    /// Releases the objects handed to it when disposed. Managed objects need no COM release here; objects that
    /// hold pending work (insert/update cursors) are flushed through IDisposable.
    /// </summary>
    public class ComReleaser : IDisposable
    {
        private readonly System.Collections.Generic.List<object> _objects = new System.Collections.Generic.List<object>();

        public void ManageLifetime(object o) { if (o != null) _objects.Add(o); }

        public void Dispose()
        {
            for (int i = _objects.Count - 1; i >= 0; i--) ReleaseCOMObject(_objects[i]);
            _objects.Clear();
        }

        /// <summary>
        /// Disposes objects that implement IDisposable, other than ComReleaser instances, instead
        /// of releasing a COM reference as the real method does, so objects that are not
        /// IDisposable are left untouched here.
        /// </summary>
        public static void ReleaseCOMObject(object o)
        {
            var d = o as IDisposable;
            if (d != null && !(o is ComReleaser)) d.Dispose();
        }
    }
}

namespace ESRI.ArcGIS.ADF.Extension
{
    /// <summary>Casts an object to one of the interfaces it implements (<c>table.As&lt;IDataset&gt;()</c>).</summary>
    public static class ObjectExtension
    {
        public static T As<T>(this object o) { return (T)o; }
    }
}

namespace ESRI.ArcGIS.ADF.Connection.Local
{
    /// <summary>Marks the namespace of the local connection helpers, which the code imports.</summary>
    internal static class LocalConnectionNamespace { }
}

namespace ESRI.ArcGIS.esriSystem
{
    public class VarArrayClass : VarArray { }
}

// Stand-in for the Teigha (ODA) CAD engine (not served): runtime services (Teigha.Runtime).
using System.Collections.Generic;

namespace Teigha.Runtime
{
    public class Exception : System.Exception
    {
        public Exception(string message) : base(message) { }
    }

    public class DisposableWrapper : System.IDisposable
    {
        public bool IsDisposed { get; private set; }
        public virtual void Dispose() { IsDisposed = true; }
    }

    public class RxVariant
    {
        public RxVariant(object value) { Value = value; }
        public object Value { get; }
    }

    /// <summary>Named properties of a graphics device.</summary>
    public class Dictionary : DisposableWrapper
    {
        internal readonly Dictionary<string, RxVariant> Items = new Dictionary<string, RxVariant>();
        public bool Contains(string key) => Items.ContainsKey(key);
        public void AtPut(string key, RxVariant value) { Items[key] = value; }
    }

    public static class SystemObjects
    {
        public static DynamicLinker DynamicLinker { get; } = new DynamicLinker();
    }

    public class DynamicLinker
    {
        /// <summary>The only module here is the GDI+ bitmap device, whatever name is asked.</summary>
        public object LoadModule(string name, bool silent, bool throwOnError) => new GraphicsSystem.GsModule();
    }
}

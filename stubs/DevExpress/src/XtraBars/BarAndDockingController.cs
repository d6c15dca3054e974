// Stand-in for DevExpress (not served): the shared look settings of a bar manager (kept, not drawn).
using System.ComponentModel;

namespace DevExpress.XtraBars
{
    public class BarAndDockingController : Component, ISupportInitialize
    {
        public BarManagerProperties PropertiesBar { get; } = new BarManagerProperties();

        public void BeginInit() { }

        public void EndInit() { }
    }

    public class BarManagerProperties
    {
        public bool AllowLinkLighting { get; set; } = true;
    }
}

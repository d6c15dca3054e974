// Stand-in for DevExpress (not served): the arguments of a message box's Showing event (the box about to be shown).
using System;

namespace DevExpress.XtraEditors
{
    public class XtraMessageShowingArgs : EventArgs
    {
        public XtraMessageShowingArgs(XtraMessageBoxForm form) { Form = form; }

        public XtraMessageBoxForm Form { get; }
    }
}

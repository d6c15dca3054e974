/*
 * Adds a settable splitter width to the DevExpress split container. The control swaps in its own
 * view-info object, whose splitter-size query reads the control's SplitterWidth, and changing that
 * property refreshes and re-lays out the control.
 */
using DevExpress.XtraEditors;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.ViewInfo;
using System.ComponentModel;
using DevExpress.XtraEditors.Drawing;

namespace DRAMELIO.Frame.UI
{
    [ToolboxItem(true)]
    public class SplitContainerControlEx : SplitContainerControl
    {
        /// <summary>
        /// Defaults to 0, so the splitter reports zero size until a width is set.
        /// </summary>
        private int _splitterWidth;

        public int SplitterWidth
        {
            get => _splitterWidth; set {
                _splitterWidth = value;
                // Notifies the control of the change and re-runs layout so the new width is
                // applied.
                OnPropertiesChanged(); PerformLayout();
            }
        }
        protected override SplitContainerViewInfo CreateContainerInfo()
        {
            return new SplitContainerViewInfoEx(this);
        }
    }

    public class SplitContainerViewInfoEx : SplitContainerViewInfo
    {
        public SplitContainerViewInfoEx(SplitContainerControl container)
            : base(container)
        {
        }

        /// <summary>
        /// The cast assumes the container is a SplitContainerControlEx, which holds when this
        /// object comes from CreateContainerInfo.
        /// </summary>
        protected override int GetSplitterSize()
        {
            return ((SplitContainerControlEx)Container).SplitterWidth;
        }
    }
}

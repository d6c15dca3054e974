// Stand-in for DevExpress WinForms (paid, not served): the two-panel split container (a Windows Forms SplitContainer;
// its splitter width comes from the view info, which subclasses may replace) and tile layout definitions.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors
{
    public enum SplitPanelVisibility { Both, Panel1, Panel2 }
    public enum SplitFixedPanel { None, Panel1, Panel2 }

    /// <summary>
    /// Built on the WinForms SplitContainer, so Panel1, Panel2, collapsing and the splitter follow
    /// that control; the DevExpress control does not derive from it.
    /// </summary>
    public class SplitContainerControl : SplitContainer
    {
        private SplitContainerViewInfo _viewInfo;
        private SplitPanelVisibility _visibility;
        private SplitFixedPanel _fixedPanel = SplitFixedPanel.Panel1;

        public SplitContainerControl() { Horizontal = true; }

        /// <summary>True: panels side by side; false: one above the other.</summary>
        public bool Horizontal
        {
            get => Orientation == Orientation.Vertical;
            set => Orientation = value ? Orientation.Vertical : Orientation.Horizontal;
        }

        public int SplitterPosition
        {
            get => SplitterDistance;
            set { try { SplitterDistance = value; } catch (InvalidOperationException) { } catch (ArgumentException) { } }
        }

        public SplitPanelVisibility PanelVisibility
        {
            get => _visibility;
            set { _visibility = value; Panel1Collapsed = value == SplitPanelVisibility.Panel2; Panel2Collapsed = value == SplitPanelVisibility.Panel1; }
        }

        public new SplitFixedPanel FixedPanel
        {
            get => _fixedPanel;
            set { _fixedPanel = value; base.FixedPanel = value == SplitFixedPanel.Panel1 ? System.Windows.Forms.FixedPanel.Panel1 : value == SplitFixedPanel.Panel2 ? System.Windows.Forms.FixedPanel.Panel2 : System.Windows.Forms.FixedPanel.None; }
        }


        protected SplitContainerViewInfo ViewInfo => _viewInfo ?? (_viewInfo = CreateContainerInfo());

        protected virtual SplitContainerViewInfo CreateContainerInfo() => new SplitContainerViewInfo(this);

        /// <summary>Re-reads the settings that the view info computes (the splitter width).</summary>
        protected virtual void OnPropertiesChanged()
        {
            int size = ViewInfo.SplitterSizeCore;
            SplitterWidth = Math.Max(1, size);
        }

        protected override void OnHandleCreated(EventArgs e) { base.OnHandleCreated(e); OnPropertiesChanged(); }
    }
}

namespace DevExpress.XtraEditors.ViewInfo
{
    /// <summary>Layout figures of a split container.</summary>
    public class SplitContainerViewInfo
    {
        public SplitContainerViewInfo(SplitContainerControl container) { Container = container; }
        public SplitContainerControl Container { get; }
        internal int SplitterSizeCore => GetSplitterSize();
        protected virtual int GetSplitterSize() => 4;
    }
}

namespace DevExpress.XtraEditors.Drawing
{
    internal static class NamespaceHolder { }
}

namespace DevExpress.XtraEditors.TableLayout
{
    public enum TableDefinitionLengthType { Pixel, Star, Auto }

    public class TableDefinitionLength
    {
        public double Value { get; set; } = 1;
        public TableDefinitionLengthType Type { get; set; } = TableDefinitionLengthType.Star;
    }

    public class TableColumnDefinition
    {
        public TableDefinitionLength Length { get; } = new TableDefinitionLength();
        public int PaddingRight { get; set; }
    }

    public class TableRowDefinition
    {
        public TableDefinitionLength Length { get; } = new TableDefinitionLength();
    }

    public class TableSpan
    {
        public int RowIndex { get; set; }
        public int ColumnIndex { get; set; }
        public int RowSpan { get; set; } = 1;
        public int ColumnSpan { get; set; } = 1;
    }
}

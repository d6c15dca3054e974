// Stand-in for DevExpress WinForms (paid, not served): the property grid (XtraVerticalGrid) on the Windows Forms PropertyGrid, which edits the selected object with its type editors.
using System;
using System.Windows.Forms;
using DevExpress.XtraVerticalGrid.Events;
using DevExpress.XtraVerticalGrid.Rows;

namespace DevExpress.XtraVerticalGrid.Rows
{
    public class RowProperties
    {
        public string FieldName { get; set; }
        public string Caption { get; set; }
    }

    public class BaseRow
    {
        public RowProperties Properties { get; } = new RowProperties();
    }
}

namespace DevExpress.XtraVerticalGrid.Events
{
    public class CellValueChangedEventArgs : EventArgs
    {
        public CellValueChangedEventArgs(BaseRow row, object value) { Row = row; Value = value; }
        public BaseRow Row { get; }
        public object Value { get; }
    }

    public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);
}

namespace DevExpress.XtraVerticalGrid
{
    public class PGridOptionsBehavior
    {
        public bool ShowEditorOnMouseUp { get; set; }
    }

    /// <summary>Edits SelectedObject; an edited property raises CellValueChanged with its row (FieldName = property name).</summary>
    public class PropertyGridControl : PropertyGrid, System.ComponentModel.ISupportInitialize
    {
        public PropertyGridControl() { HelpVisible = false; ToolbarVisible = false; }
        public void BeginInit() { }
        public void EndInit() { }

        public event CellValueChangedEventHandler CellValueChanged;
        public PGridOptionsBehavior OptionsBehavior { get; } = new PGridOptionsBehavior();

        protected override void OnPropertyValueChanged(PropertyValueChangedEventArgs e)
        {
            base.OnPropertyValueChanged(e);
            var row = new BaseRow();
            row.Properties.FieldName = e.ChangedItem?.PropertyDescriptor?.Name;
            row.Properties.Caption = e.ChangedItem?.Label;
            CellValueChanged?.Invoke(this, new CellValueChangedEventArgs(row, e.ChangedItem?.Value));
        }
    }

    /// <summary>Shows a description text (DefaultDescription when nothing else is set).</summary>
    public class PropertyDescriptionControl : Label
    {
        public PropertyDescriptionControl() { AutoSize = false; }

        public string DefaultDescription { get => Text; set => Text = value; }
    }
}

/*
 * Edits a collection bound to a grid, with a property grid showing whichever row is focused. The
 * owner supplies the collection through EditValue and adds entries to the 添加 menu with
 * AddNewRowMenu. Reordering goes through MoveUpRowEvent and MoveDownRowEvent, which return the
 * reordered collection to rebind. After each add, delete, move or rebind, ShowFocusedRow points
 * the property grid at the focused row, and property edits are reported through
 * AttributeChangedEvent before the list refreshes.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraVerticalGrid;
using DRAMELIO.Tool.FileSystemCheck.Properties;

namespace DRAMELIO.Tool.FileSystemCheck.UcEditors
{
    /// <summary>
    /// 集合编辑控件：左侧列表为集合中的项（可添加、删除、上下移动），右侧编辑当前项的属性，下方显示说明
    /// </summary>
    public class UcCollectionAttrEditor : XtraUserControl
    {
        #region 事件定义

        public delegate void AttributeChanged(GridView gridView, PropertyGridControl propertyGridControl, DevExpress.XtraVerticalGrid.Events.CellValueChangedEventArgs cellValueArgs);

        /// <summary>
        /// Receives the grid so the handler can find the focused item; it returns the collection to
        /// show, and null means nothing was moved.
        /// </summary>
        public delegate object MoveRow(GridView gridView);

        public delegate void GridViewFocusRowChanged(GridView gridView, PropertyDescriptionControl propertyDescriptionControl, FocusedRowChangedEventArgs e);

        /// <summary>
        /// 当前项的属性修改后
        /// </summary>
        public event AttributeChanged AttributeChangedEvent;

        /// <summary>
        /// 上移当前项，返回移动后的集合
        /// </summary>
        public event MoveRow MoveUpRowEvent;

        /// <summary>
        /// 下移当前项，返回移动后的集合
        /// </summary>
        public event MoveRow MoveDownRowEvent;

        /// <summary>
        /// 当前项改变后
        /// </summary>
        public event GridViewFocusRowChanged GridViewFocusRowChangedEvent;

        #endregion

        private BarManager barManager1;
        private Bar bar1;
        private BarSubItem btnAdd;
        private BarButtonItem btnDelete;
        private BarButtonItem btnMoveUp;
        private BarButtonItem btnMoveDown;
        private BarDockControl barDockControlTop;
        private GridControl gridControl1;
        private GridView gridView1;
        private PropertyGridControl propertyGridControl1;
        private PropertyDescriptionControl propertyDescriptionControl1;
        private SplitContainer splitContainer1;

        /// <param name="allowMove">是否可以上下移动（项的顺序有意义时）</param>
        public UcCollectionAttrEditor(bool allowMove)
        {
            InitializeComponent();
            // Without allowMove the move buttons stay hidden, so the move events are never raised.
            btnMoveUp.Visibility = btnMoveDown.Visibility = allowMove ? BarItemVisibility.Always : BarItemVisibility.Never;
            gridView1.FocusedRowChanged += GridView1_FocusedRowChanged;
            propertyGridControl1.CellValueChanged += PropertyGridControl1_CellValueChanged;
            btnDelete.ItemClick += (s, e) =>
            {
                gridView1.DeleteSelectedRows();
                // Re-selects the now focused row, so the property grid no longer shows the deleted
                // item.
                ShowFocusedRow();
            };
            btnMoveUp.ItemClick += (s, e) => MoveFocusedRow(MoveUpRowEvent);
            btnMoveDown.ItemClick += (s, e) => MoveFocusedRow(MoveDownRowEvent);
        }

        /// <summary>
        /// 默认说明
        /// </summary>
        public string DefaultDescription
        {
            get => propertyDescriptionControl1.DefaultDescription;
            set => propertyDescriptionControl1.DefaultDescription = value;
        }

        /// <summary>
        /// 设置要编辑的集合（不为空时），返回当前编辑的集合
        /// </summary>
        public object EditValue(object value = null)
        {
            // A null argument only reads back the current data source without rebinding.
            if (value != null)
            {
                gridControl1.DataSource = value;
                ShowFocusedRow();
            }
            return gridControl1.DataSource;
        }

        /// <summary>
        /// 添加“添加”菜单项，点击时执行添加方法
        /// </summary>
        public void AddNewRowMenu(string caption, Action<GridControl, GridView> addAction)
        {
            // Each call adds another entry under the 添加 submenu; after the owner's add action
            // runs, the property grid shows the focused row.
            var item = new BarButtonItem { Caption = caption };
            barManager1.Items.Add(item);
            btnAdd.ItemLinks.Add(item);
            item.ItemClick += (s, e) =>
            {
                addAction(gridControl1, gridView1);
                ShowFocusedRow();
            };
        }

        private void MoveFocusedRow(MoveRow moveRow)
        {
            if (moveRow == null) return;
            // With several handlers attached, the value returned is the last handler's, as for any
            // multicast delegate.
            var dataSource = moveRow(gridView1);
            if (dataSource == null) return;
            var focusedRowHandle = gridView1.FocusedRowHandle;
            // Setting the source to null first forces a rebind even when the handler returns the
            // same collection object it reordered in place.
            gridControl1.DataSource = null;
            gridControl1.DataSource = dataSource;
            // Restores the focus handle read after the handler ran, so focus stays at the same row
            // position.
            gridView1.FocusedRowHandle = focusedRowHandle;
            ShowFocusedRow();
        }

        private void GridView1_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
        {
            ShowFocusedRow();
            // The property grid is updated before the owner is notified, so the handler sees the
            // new row already selected; the handler also gets the description control to change
            // the help text shown.
            GridViewFocusRowChangedEvent?.Invoke(gridView1, propertyDescriptionControl1, e);
        }

        private void PropertyGridControl1_CellValueChanged(object sender, DevExpress.XtraVerticalGrid.Events.CellValueChangedEventArgs e)
        {
            // The owner's handler runs before the grid refreshes, so any further changes it makes
            // to the item also show in the list.
            AttributeChangedEvent?.Invoke(gridView1, propertyGridControl1, e);
            gridView1.RefreshData();
        }

        /// <summary>
        /// 右侧显示当前项的属性
        /// </summary>
        private void ShowFocusedRow()
        {
            propertyGridControl1.SelectedObject = gridView1.GetFocusedRow();
        }

        private void InitializeComponent()
        {
            barManager1 = new BarManager();
            bar1 = new Bar();
            btnAdd = new BarSubItem { Caption = "添加", Id = 0, PaintStyle = BarItemPaintStyle.CaptionGlyph };
            btnDelete = new BarButtonItem { Caption = "删除", Id = 1, PaintStyle = BarItemPaintStyle.CaptionGlyph };
            btnMoveUp = new BarButtonItem { Caption = "上移", Id = 2 };
            btnMoveDown = new BarButtonItem { Caption = "下移", Id = 3 };
            barDockControlTop = new BarDockControl();
            gridControl1 = new GridControl();
            gridView1 = new GridView();
            propertyGridControl1 = new PropertyGridControl();
            propertyDescriptionControl1 = new PropertyDescriptionControl();
            splitContainer1 = new SplitContainer();
            btnAdd.ImageOptions.SvgImage = Resources.插入分段;
            btnDelete.ImageOptions.SvgImage = Resources.删除分段;
            SuspendLayout();
            // 
            // barManager1
            // 
            barManager1.Bars.Add(bar1);
            barManager1.DockControls.Add(barDockControlTop);
            barManager1.Form = this;
            barManager1.Items.AddRange(new BarItem[] { btnAdd, btnDelete, btnMoveUp, btnMoveDown });
            barManager1.MaxItemId = 4;
            bar1.BarName = "Tools";
            bar1.DockStyle = BarDockStyle.Top;
            bar1.LinksPersistInfo.AddRange(new[] { new LinkPersistInfo(btnAdd), new LinkPersistInfo(btnDelete), new LinkPersistInfo(btnMoveUp), new LinkPersistInfo(btnMoveDown) });
            bar1.OptionsBar.AllowQuickCustomization = false;
            bar1.OptionsBar.DrawDragBorder = false;
            barDockControlTop.Dock = DockStyle.Top;
            barDockControlTop.Manager = barManager1;
            // 
            // gridControl1
            // 
            gridControl1.Dock = DockStyle.Fill;
            gridControl1.MainView = gridView1;
            gridControl1.ViewCollection.Add(gridView1);
            gridView1.GridControl = gridControl1;
            gridView1.OptionsBehavior.Editable = false;
            gridView1.OptionsView.ShowGroupPanel = false;
            // 
            // propertyGridControl1、propertyDescriptionControl1
            // 
            propertyGridControl1.Dock = DockStyle.Fill;
            propertyDescriptionControl1.Dock = DockStyle.Bottom;
            propertyDescriptionControl1.Height = 60;
            splitContainer1.Dock = DockStyle.Fill;
            splitContainer1.Panel1.Controls.Add(gridControl1);
            splitContainer1.Panel2.Controls.Add(propertyGridControl1);
            // 
            // UcCollectionAttrEditor
            // 
            Controls.Add(splitContainer1);
            Controls.Add(propertyDescriptionControl1);
            Controls.Add(barDockControlTop);
            Name = "UcCollectionAttrEditor";
            Size = new System.Drawing.Size(760, 460);
            ResumeLayout(false);
        }
    }
}

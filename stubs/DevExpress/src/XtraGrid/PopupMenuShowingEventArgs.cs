// Stand-in for DevExpress (not served): the arguments of a grid view's PopupMenuShowing event (which menu is due).
using System;
using System.Drawing;

namespace DevExpress.XtraGrid.Views.Grid
{
    public enum GridMenuType { User, Summary, Column, Group, Row, AutoFilter }

    public class PopupMenuShowingEventArgs : EventArgs
    {
        public PopupMenuShowingEventArgs(GridMenuType menuType, int rowHandle, Point point) { MenuType = menuType; RowHandle = rowHandle; Point = point; }
        public GridMenuType MenuType { get; }
        public int RowHandle { get; }
        public Point Point { get; }
        public bool Allow { get; set; } = true;
    }

    public delegate void PopupMenuShowingEventHandler(object sender, PopupMenuShowingEventArgs e);
}

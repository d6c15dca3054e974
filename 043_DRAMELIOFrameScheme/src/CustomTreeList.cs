/*
 * Makes a DevExpress tree list a drag source and drop target whose drops are only reported. On
 * drop it works out whether the pointer is in the upper or lower half of the target row and raises
 * CustomDragDropEvent with that position. Moving any node is left to the subscriber.
 */
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;

namespace DRAMELIO.Frame.Scheme
{
    /// <summary>
    /// 规则树：拖动节点时不移动节点，放下时按放置位置（目标节点之前/之后）通知使用者处理
    /// </summary>
    public class CustomTreeList : TreeList
    {
        /// <summary>
        /// 自定义拖放委托
        /// </summary>
        public delegate void CustomDragDropRequest(DragEventArgs e, DragInsertPosition dragInsertPosition);

        /// <summary>
        /// 自定义拖放事件
        /// </summary>
        public event CustomDragDropRequest CustomDragDropEvent;

        public CustomTreeList()
        {
            AllowDrop = true;
        }

        protected override void OnItemDrag(ItemDragEventArgs e)
        {
            base.OnItemDrag(e);
            if (OptionsDragAndDrop.DragNodesMode == DragNodesMode.None || FocusedNode == null) return;
            // Starts a move drag with the focused node stored under the TreeListNode full type
            // name, which is the format the drag-over check looks for; skipped when node dragging
            // is off or no node is focused.
            DoDragDrop(new DataObject(typeof(TreeListNode).FullName, FocusedNode), DragDropEffects.Move);
        }

        protected override void OnDragOver(DragEventArgs e)
        {
            base.OnDragOver(e);
            e.Effect = e.Data.GetDataPresent(typeof(TreeListNode)) ? DragDropEffects.Move : DragDropEffects.None;
        }

        protected override void OnDragDrop(DragEventArgs e)
        {
            base.OnDragDrop(e);
            // 落在目标行上半部为之前，下半部为之后
            var point = PointToClient(new Point(e.X, e.Y));
            var target = GetNodeAt(point);
            // E.g. a row with Top 40 and Height 20 splits at 50: Y 45 is Before and Y 55 is After;
            // outside any row the position is None.
            var position = target == null ? DragInsertPosition.None
                : point.Y < target.Bounds.Top + target.Bounds.Height / 2 ? DragInsertPosition.Before : DragInsertPosition.After;
            CustomDragDropEvent?.Invoke(e, position);
        }
    }
}

using System.Windows.Forms;

namespace DRAMELIO.Frame.UI
{
    /// <summary>
    /// 文件拖放：让控件接受从资源管理器拖入的文件，拖入后的处理由控件自己的 DragEnter/DragDrop 完成
    /// </summary>
    public static class FileDropHandlerManager
    {
        /// <summary>
        /// 设置控件接受文件拖放
        /// </summary>
        public static void SetControl(Control control)
        {
            control.AllowDrop = true;
        }
    }
}

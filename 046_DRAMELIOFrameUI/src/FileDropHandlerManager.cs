using System.Windows.Forms;

namespace DRAMELIO.Frame.UI
{
    /// <summary>
    /// 文件拖放：让控件接受从资源管理器拖入的文件，拖入的文件以 string[] 交给控件自己的 DragEnter 处理
    /// </summary>
    public static class FileDropHandlerManager
    {
        /// <summary>
        /// 设置控件接受文件拖放
        /// </summary>
        public static void SetControl(Control control)
        {
            control.AllowDrop = true;
            // 拖入的文件列表另以 string[] 提供，控件的 DragEnter 按此类型读取
            control.DragEnter += (s, e) =>
            {
                if (!(e.Data?.GetData(DataFormats.FileDrop) is string[] files)) return;
                if (!e.Data.GetDataPresent(typeof(string[]))) e.Data.SetData(typeof(string[]), files);
                e.Effect = DragDropEffects.Copy;
            };
        }
    }
}

/*
 * Carries the bitmap that FrmScreenshot cut out to FinishCaptureEvent handlers, keeping the
 * reference it was given.
 */
using System;
using System.Drawing;

namespace DRAMELIO.Frame.Tools
{
    /// <summary>
    /// 截图完成事件参数：截取的图片
    /// </summary>
    public class FinishCaptureEventArgs : EventArgs
    {
        public FinishCaptureEventArgs(Image image)
        {
            Image = image;
        }

        /// <summary>
        /// 截取的图片
        /// </summary>
        public Image Image { get; }
    }
}

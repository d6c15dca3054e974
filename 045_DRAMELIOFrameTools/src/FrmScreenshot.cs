/*
 * Shows a borderless, topmost form that displays either a frozen copy of the primary screen or a
 * copy of a given image centred on that screen, and lets the user drag a rectangle over it. Mouse
 * down starts a drag. Mouse move recomputes the normalised selection and repaints. Mouse up clips
 * the selection to the image, copies that region into a new bitmap and raises FinishCaptureEvent
 * before closing. Escape or a right click closes the form without raising the event.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DRAMELIO.Frame.Tools
{
    /// <summary>
    /// 截图窗体：铺满屏幕显示屏幕图像（或给定的截图），鼠标拖出矩形后截取该区域并发出截图完成事件
    /// </summary>
    public class FrmScreenshot : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// 截图完成
        /// </summary>
        public event EventHandler<FinishCaptureEventArgs> FinishCaptureEvent;

        /// <summary>
        /// The form's own copy of the displayed pixels, disposed with the form, so the image passed
        /// in stays with the caller.
        /// </summary>
        private readonly Image _background;
        /// <summary>
        /// Client point where the current drag began; the selection is rebuilt from it on every
        /// move.
        /// </summary>
        private Point _start;
        /// <summary>
        /// Selection in client coordinates; width and height are never negative because it is built
        /// from Min and Max of the two corners.
        /// </summary>
        private Rectangle _selection;
        /// <summary>
        /// True only between a left or middle button press and its release, so moves without a
        /// pressed button are ignored.
        /// </summary>
        private bool _dragging;

        /// <summary>
        /// 截图窗体
        /// </summary>
        /// <param name="image">要查看的截图；为null时截取当前屏幕</param>
        public FrmScreenshot(Image image)
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.Manual;
            ShowInTaskbar = false;
            TopMost = true;
            DoubleBuffered = true;
            Cursor = Cursors.Cross;
            KeyPreview = true;
            // Only the primary screen is captured or used for centring, even on multi-monitor
            // systems.
            var screen = Screen.PrimaryScreen.Bounds;
            if (image == null)
            {
                Bounds = screen;
                _background = new Bitmap(screen.Width, screen.Height);
                using (var g = Graphics.FromImage(_background))
                    g.CopyFromScreen(screen.Location, Point.Empty, screen.Size);
            }
            else
            {
                _background = new Bitmap(image);
                // Centres the form: on a 1920x1080 screen an 800x600 image puts the form at (560,
                // 240).
                Bounds = new Rectangle(screen.X + (screen.Width - image.Width) / 2, screen.Y + (screen.Height - image.Height) / 2, image.Width, image.Height);
            }
            KeyDown += (s, e) => { if (e.KeyCode == Keys.Escape) Close(); };
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.DrawImage(_background, 0, 0, _background.Width, _background.Height);
            // The red frame is drawn only once the drag has some area, so a bare click paints no
            // rectangle.
            if (_selection.Width > 0 && _selection.Height > 0)
                using (var pen = new Pen(Color.Red, 2)) e.Graphics.DrawRectangle(pen, _selection);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // A right click cancels the whole capture instead of starting a selection.
            if (e.Button == MouseButtons.Right) { Close(); return; }
            _dragging = true;
            _start = e.Location;
            _selection = Rectangle.Empty;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (!_dragging) return;
            // Rectangle.FromLTRB with Min/Max lets the drag go in any direction; dragging from
            // (50,80) to (10,20) gives X 10, Y 20, width 40, height 60.
            _selection = Rectangle.FromLTRB(Math.Min(_start.X, e.X), Math.Min(_start.Y, e.Y), Math.Max(_start.X, e.X), Math.Max(_start.Y, e.Y));
            Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (!_dragging) return;
            _dragging = false;
            // Applies the release point, so a click with no move still leaves an up-to-date
            // selection.
            OnMouseMove(e);
            // The mouse can be released outside the form, which gives negative or oversized
            // coordinates, so the selection is cut back to the image bounds.
            _selection.Intersect(new Rectangle(Point.Empty, _background.Size));
            // A selection under 2 pixels wide or high is ignored, and the form stays open for
            // another try.
            if (_selection.Width < 2 || _selection.Height < 2) return;
            var capture = new Bitmap(_selection.Width, _selection.Height);
            using (var g = Graphics.FromImage(capture))
                g.DrawImage(_background, new Rectangle(Point.Empty, _selection.Size), _selection, GraphicsUnit.Pixel);
            // Handlers receive a new bitmap that nothing here disposes; the event fires before
            // Close, so it runs while the form is still open.
            FinishCaptureEvent?.Invoke(this, new FinishCaptureEventArgs(capture));
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) _background?.Dispose();
            base.Dispose(disposing);
        }
    }
}

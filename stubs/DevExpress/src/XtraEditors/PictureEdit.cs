// Stand-in for DevExpress WinForms (paid, not served): picture editor. EditValue is the image (or its bytes) and is
// shown in a PictureBox with the size mode of Properties.SizeMode.
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors.Controls
{
    public enum PictureSizeMode { Clip, Stretch, Zoom, StretchHorizontal, StretchVertical, Squeeze }
    public enum CameraMenuItemVisibility { Auto, Always, Never }
}

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItemPictureEdit : RepositoryItem
    {
        private PictureSizeMode _sizeMode;
        public PictureSizeMode SizeMode { get => _sizeMode; set { _sizeMode = value; OnChanged(); } }
        public CameraMenuItemVisibility ShowCameraMenuItem { get; set; }
        public override string GetDisplayText(object value) => "";
    }
}

namespace DevExpress.XtraEditors
{
    public class PictureEdit : BaseEdit
    {
        private readonly PictureBox _box = new PictureBox { Dock = DockStyle.Fill };

        public PictureEdit() : base(new RepositoryItemPictureEdit()) { Controls.Add(_box); OnPropertiesChanged(); }
        public new RepositoryItemPictureEdit Properties => (RepositoryItemPictureEdit)PropertiesCore;
        public Image Image { get => _box.Image; set => EditValue = value; }

        protected override void UpdateView()
        {
            if (EditValue is Image image) _box.Image = image;
            else if (EditValue is byte[] bytes && bytes.Length > 0) _box.Image = Image.FromStream(new MemoryStream(bytes));
            else _box.Image = null;
        }

        protected override void OnPropertiesChanged()
        {
            base.OnPropertiesChanged();
            switch (Properties.SizeMode)
            {
                // Squeeze becomes Zoom, which enlarges small images, while DevExpress Squeeze
                // shows an image that fits at its own size.
                case PictureSizeMode.Zoom: case PictureSizeMode.Squeeze: _box.SizeMode = PictureBoxSizeMode.Zoom; break;
                case PictureSizeMode.Clip: _box.SizeMode = PictureBoxSizeMode.Normal; break;
                // StretchHorizontal and StretchVertical stretch both ways here, while DevExpress
                // stretches along one axis only.
                default: _box.SizeMode = PictureBoxSizeMode.StretchImage; break;
            }
        }
    }
}

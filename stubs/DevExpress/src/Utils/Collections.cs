// Stand-in for DevExpress WinForms (paid, not served): the list type behind the suite's item collections; owners are
// told of every change so the Windows Forms view follows.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;

namespace DevExpress.Utils
{
    public class DXCollection<T> : Collection<T>
    {
        /// <summary>Raised after any add, remove, replace or clear.</summary>
        public event EventHandler CollectionChanged;
        internal Action<T> ItemAdded;

        public void AddRange(IEnumerable<T> items) { foreach (var i in items) Add(i); }
        public T[] ToArray() { var a = new T[Count]; CopyTo(a, 0); return a; }
        public int FindIndex(Predicate<T> match) { for (int i = 0; i < Count; i++) if (match(this[i])) return i; return -1; }

        protected override void InsertItem(int index, T item) { base.InsertItem(index, item); ItemAdded?.Invoke(item); OnChanged(); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); OnChanged(); }
        protected override void SetItem(int index, T item) { base.SetItem(index, item); ItemAdded?.Invoke(item); OnChanged(); }
        protected override void ClearItems() { base.ClearItems(); OnChanged(); }
        protected void OnChanged() => CollectionChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>Images shown by a control or item: a bitmap, an SVG image, or an index into an image list.</summary>
    public class ImageOptions
    {
        private Image _image; private Svg.SvgImage _svg; private int _index = -1; private object _images;
        internal event EventHandler Changed;

        public Image Image { get => _image; set { _image = value; OnChanged(); } }
        public Svg.SvgImage SvgImage { get => _svg; set { _svg = value; OnChanged(); } }
        public Size SvgImageSize { get; set; }
        public int ImageIndex { get => _index; set { _index = value; OnChanged(); } }
        public object Images { get => _images; set { _images = value; OnChanged(); } }
        public Image LargeImage { get; set; }
        public Size SmallImageSize { get; set; }
        public DefaultBoolean AllowGlyphSkinning { get; set; }
        public object Location { get; set; }
        public object ImageToTextAlignment { get; set; }
        public StringAlignment Alignment { get; set; }

        /// <summary>The bitmap to show: Image, else the indexed image of Images.</summary>
        public Image GetImage() => _image ?? ImageCollection.GetImageListImage(_images, _index);
        private void OnChanged() => Changed?.Invoke(this, EventArgs.Empty);
    }
}

// Stand-in for DevExpress WinForms (paid, not served): image collections and SVG images (kept as their SVG text; the
// stand-in does not render SVG).
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    /// <summary>Images of an ImageCollection, with a key name per index.</summary>
    public class ImageCollectionImages : IEnumerable<Image>
    {
        private readonly List<Image> _images = new List<Image>();
        private readonly Dictionary<int, string> _keys = new Dictionary<int, string>();
        public int Count => _images.Count;
        public Image this[int index] => index >= 0 && index < _images.Count ? _images[index] : null;
        public Image this[string key] { get { foreach (var k in _keys) if (k.Value == key) return this[k.Key]; return null; } }
        public void Add(Image image) => _images.Add(image);
        public void Add(Image image, string key) { _keys[_images.Count] = key; _images.Add(image); }
        public void AddRange(IEnumerable<Image> images) => _images.AddRange(images);
        public void Clear() { _images.Clear(); _keys.Clear(); }
        public void SetKeyName(int index, string name) => _keys[index] = name;
        public string GetKeyName(int index) => _keys.TryGetValue(index, out var k) ? k : "";
        public IEnumerator<Image> GetEnumerator() => _images.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>Serialized form of an ImageCollection's images (what the designer stores in resources).</summary>
    [Serializable]
    public class ImageCollectionStreamer
    {
        public List<Image> Images { get; } = new List<Image>();
    }

    public class ImageCollection : Component, ISupportInitialize
    {
        public ImageCollection() { }
        public ImageCollection(IContainer container) { container?.Add(this); }

        public ImageCollectionImages Images { get; } = new ImageCollectionImages();
        public Size ImageSize { get; set; } = new Size(16, 16);

        public ImageCollectionStreamer ImageStream
        {
            get { var s = new ImageCollectionStreamer(); s.Images.AddRange(Images); return s; }
            set { Images.Clear(); if (value != null) Images.AddRange(value.Images); }
        }

        public void BeginInit() { }
        public void EndInit() { }

        /// <summary>Image number index of an image list given as ImageCollection, SvgImageCollection or ImageList.</summary>
        public static Image GetImageListImage(object images, int index)
        {
            if (index < 0 || images == null) return null;
            if (images is ImageCollection ic) return ic.Images[index];
            if (images is ImageList il) return index < il.Images.Count ? il.Images[index] : null;
            return null;
        }
    }

    /// <summary>Named SVG images.</summary>
    public class SvgImageCollection : Component, ISupportInitialize, IEnumerable<Svg.SvgImage>
    {
        private readonly List<KeyValuePair<string, Svg.SvgImage>> _items = new List<KeyValuePair<string, Svg.SvgImage>>();
        public SvgImageCollection() { }
        public SvgImageCollection(IContainer container) { container?.Add(this); }
        public Size ImageSize { get; set; } = new Size(16, 16);
        public int Count => _items.Count;
        public Svg.SvgImage this[int index] => index >= 0 && index < _items.Count ? _items[index].Value : null;
        public Svg.SvgImage this[string key] => _items.Find(p => p.Key == key).Value;
        public void Add(string key, Svg.SvgImage image) => _items.Add(new KeyValuePair<string, Svg.SvgImage>(key, image));
        public void Add(Svg.SvgImage image) => Add("", image);

        /// <summary>Adds the image that the resource class's static property (or field) of that name holds.</summary>
        public void Add(string key, string resourceName, Type resourceType)
        {
            const System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic;
            object value = null;
            try { value = resourceType?.GetProperty(resourceName, flags)?.GetValue(null) ?? resourceType?.GetField(resourceName, flags)?.GetValue(null); }
            catch (System.Reflection.TargetInvocationException) { }
            Add(key, value as Svg.SvgImage);
        }
        public void Clear() { _items.Clear(); _bitmaps.Clear(); }
        public void BeginInit() { }
        public void EndInit() { }

        private readonly Dictionary<int, Image> _bitmaps = new Dictionary<int, Image>();

        /// <summary>The image at the index as a bitmap of ImageSize (the same object on every call; the stand-in draws
        /// no SVG, so the bitmap is blank), or null when there is none.</summary>
        public Image GetImage(int index)
        {
            if (index < 0 || index >= _items.Count) return null;
            if (!_bitmaps.TryGetValue(index, out var img)) _bitmaps[index] = img = new Bitmap(Math.Max(1, ImageSize.Width), Math.Max(1, ImageSize.Height));
            return img;
        }

        public IEnumerator<Svg.SvgImage> GetEnumerator() { foreach (var p in _items) yield return p.Value; }
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

namespace DevExpress.Utils.Svg
{
    /// <summary>An SVG picture, kept as its SVG text.</summary>
    [Serializable]
    public class SvgImage
    {
        public SvgImage() { }
        public SvgImage(Stream stream) { using (var r = new StreamReader(stream)) Xml = r.ReadToEnd(); }
        public string Xml { get; set; } = "";
        public static SvgImage FromStream(Stream stream) => new SvgImage(stream);
    }

    /// <summary>A named colour of an SVG palette.</summary>
    public class SvgColor
    {
        public SvgColor(string name, Color value) { Name = name; Value = value; }
        public string Name { get; }
        public Color Value { get; set; }
    }

    /// <summary>Colours by name; unknown names are added on first use.</summary>
    public class SvgPalette
    {
        private readonly Dictionary<string, SvgColor> _colors = new Dictionary<string, SvgColor>();
        public SvgColor this[string name]
        {
            get { if (!_colors.TryGetValue(name, out var c)) _colors[name] = c = new SvgColor(name, Color.Empty); return c; }
        }
        public IEnumerable<SvgColor> Colors => _colors.Values;
    }
}

// Stand-in for DevExpress WinForms (paid, not served): file-system helpers of the Explorer-style views (drives, sub
// folders, item icons). Icons are drawn (folder, drive or page with the file's extension) instead of read from the
// Windows shell.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;

namespace DevExpress.Utils.Helpers
{
    public enum IconSizeType { Small, Medium, Large, ExtraLarge }

    public static class FileSystemHelper
    {
        public static Size GetDefaultSize(IconSizeType type)
        {
            switch (type)
            {
                case IconSizeType.Small: return new Size(16, 16);
                case IconSizeType.Medium: return new Size(48, 48);
                case IconSizeType.Large: return new Size(96, 96);
                default: return new Size(256, 256);
            }
        }

        /// <summary>Icon of a file, folder or drive at the given size (the icon type's size when empty).</summary>
        public static Image GetImage(string path, IconSizeType iconSizeType, Size itemSize)
        {
            var size = itemSize.Width > 0 && itemSize.Height > 0 ? itemSize : GetDefaultSize(iconSizeType);
            var bmp = new Bitmap(size.Width, size.Height);
            using (var g = Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                int w = size.Width, h = size.Height;
                bool isRoot = !string.IsNullOrEmpty(path) && Path.GetPathRoot(path) == path;
                if (isRoot)
                {
                    g.FillRectangle(Brushes.Silver, w / 10, h / 3, w * 8 / 10, h / 3);
                    g.DrawRectangle(Pens.DimGray, w / 10, h / 3, w * 8 / 10, h / 3);
                    g.FillEllipse(Brushes.LimeGreen, w * 7 / 10, h / 2 - h / 20, Math.Max(2, w / 10), Math.Max(2, h / 10));
                }
                else if (IsDirExists(path))
                {
                    var tab = new Rectangle(w / 10, h / 5, w * 4 / 10, h / 8);
                    var body = new Rectangle(w / 10, h / 5 + h / 10, w * 8 / 10, h * 6 / 10);
                    g.FillRectangle(Brushes.Goldenrod, tab);
                    g.FillRectangle(Brushes.Gold, body);
                    g.DrawRectangle(Pens.DarkGoldenrod, body);
                }
                else
                {
                    var page = new Rectangle(w / 5, h / 10, w * 6 / 10, h * 8 / 10);
                    g.FillRectangle(Brushes.White, page);
                    g.DrawRectangle(Pens.Gray, page);
                    string ext = Path.GetExtension(path ?? "").TrimStart('.').ToUpperInvariant();
                    if (ext.Length > 0 && h >= 32)
                        using (var f = new Font(FontFamily.GenericSansSerif, Math.Max(6f, h / 8f), GraphicsUnit.Pixel))
                            g.DrawString(ext.Length > 4 ? ext.Substring(0, 4) : ext, f, Brushes.SteelBlue, page,
                                new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center });
                }
            }
            return bmp;
        }

        public static string GetDirName(string path)
        {
            if (string.IsNullOrEmpty(path)) return "";
            string trimmed = path.Length > 1 ? path.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) : path;
            string name = Path.GetFileName(trimmed);
            return string.IsNullOrEmpty(name) ? path : name;
        }

        public static bool IsDirExists(string path)
        {
            try { return !string.IsNullOrEmpty(path) && Directory.Exists(path); }
            catch (Exception) { return false; }
        }

        /// <summary>Non-hidden sub folders; none when the folder cannot be read.</summary>
        public static string[] GetSubFolders(string path)
        {
            try
            {
                return Directory.GetDirectories(path)
                    .Where(d => (new DirectoryInfo(d).Attributes & FileAttributes.Hidden) == 0).ToArray();
            }
            catch (Exception) { return new string[0]; }
        }

        public static IEnumerable<DriveInfo> GetFixedDrives()
        {
            return DriveInfo.GetDrives().Where(d => { try { return d.DriveType == DriveType.Fixed && d.IsReady; } catch (Exception) { return false; } }).ToList();
        }
    }

    /// <summary>Cache of item icons by path and size.</summary>
    public class FileSystemImageCache
    {
        private readonly Dictionary<string, Image> _cache = new Dictionary<string, Image>();
        public static FileSystemImageCache Cache { get; } = new FileSystemImageCache();
        public bool EnableFileIconCaching { get; set; } = true;

        public Image GetImage(string path, IconSizeType iconSizeType, Size itemSize)
        {
            string key = path + "|" + iconSizeType + "|" + itemSize;
            bool isFile = File.Exists(path);
            if ((!isFile || EnableFileIconCaching) && _cache.TryGetValue(key, out var img)) return img;
            img = FileSystemHelper.GetImage(path, iconSizeType, itemSize);
            if (!isFile || EnableFileIconCaching) _cache[key] = img;
            return img;
        }

    }
}

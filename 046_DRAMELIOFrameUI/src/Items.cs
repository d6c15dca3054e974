/*
 * Models a file-browser tree for the UI. A fixed root holds a single ThisPCItem child, and drive
 * and directory items list their visible subfolders as new DirectoryItem nodes. Any item can also
 * flatten its folder contents into CustomFileInfo rows for a detail view. Item's constructor fills
 * the image, name and display text through overridable hooks, so subclasses shape naming during
 * construction. Hidden entries are skipped throughout, and file-system errors are swallowed so the
 * caller gets whatever was collected.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DevExpress.Utils.Helpers;
using System.Windows.Forms;
using DevExpress.Utils;
using DRAMELIO.Frame.Base.Tools;
using System.Drawing;

namespace DRAMELIO.Frame.UI
{
    /// <summary>
    /// Top of the tree; it has no image and no contents of its own, only one child.
    /// </summary>
    public class RootItem : Item
    {
        public RootItem()
            : base("Root")
        {

        }

        public override List<Item> GetDirectories()
        {
            return new List<Item>() { new ThisPCItem() };
        }

        /// <summary>
        /// The setter drops every value, so the image the base constructor assigns is discarded and
        /// the getter always yields null.
        /// </summary>
        public override Image Image
        {
            get
            {
                return null;
            }
            set
            {

            }

        }

        /// <summary>
        /// Returns null rather than an empty list, so callers listing the root's contents must
        /// check for null.
        /// </summary>
        public override List<CustomFileInfo> GetFilesSystemInfo()
        {
            return null;
        }
    }

    public class DriveItem : DirectoryItem
    {
        public DriveItem(string fullName)
            : base(fullName)
        {
        }

        /// <summary>
        /// Strips all separator characters, so "C:\" becomes "C:", which then reads as "Disc (C:)"
        /// in the display name.
        /// </summary>
        protected override string GetDirectoryName(string path)
        {
            return path.Replace(Path.DirectorySeparatorChar.ToString(), "");
        }

        /// <summary>
        /// Relies on Name already being set; the base constructor assigns Name before calling this
        /// hook.
        /// </summary>
        protected override string GetDisplayName(string fullName)
        {
            return "Disc (" + Name + ")";
        }
    }

    public class DirectoryItem : Item
    {
        public DirectoryItem(string fullName)
            : base(fullName)
        {
        }
        /// <summary>
        /// Lists only non-hidden immediate subfolders, each wrapped as a plain DirectoryItem; a
        /// missing path yields an empty list.
        /// </summary>
        public override List<Item> GetDirectories()
        {
            List<Item> directoryItems = new List<Item>(10);
            // Any exception, for example access denied, is swallowed, and entries added before the
            // failure are still returned.
            try
            {
                if (System.IO.Directory.Exists(this.FullName))
                {
                    string[] directories = System.IO.Directory.GetDirectories(this.FullName);
                    foreach (string directory in directories)
                    {

                        FileAttributes fileInfo = File.GetAttributes(directory);
                        if ((fileInfo & FileAttributes.Hidden) != FileAttributes.Hidden)
                            directoryItems.Add(new DirectoryItem(directory));
                    }
                }
            }
            catch
            {
            }
            finally
            {

            }
            return directoryItems;
        }
        /// <summary>
        /// Uses the last path segment, so "D:\Data\Maps" becomes "Maps".
        /// </summary>
        protected override string GetDirectoryName(string path)
        {
            return Path.GetFileName(path);
        }
    }

    public abstract class Item : IFileImage
    {
        public abstract List<Item> GetDirectories();
        /// <summary>
        /// Virtual hooks run here before any subclass constructor body, so overrides may use only
        /// fullName and members this constructor has already set.
        /// </summary>
        public Item(string fullName)
        {
            Image = GetImage(fullName);
            this.Name = GetDirectoryName(fullName);
            this.FullName = fullName;
            // Must stay after Name is assigned, since DriveItem's override reads Name.
            DisplayName = GetDisplayName(fullName);
        }
        protected virtual string GetDisplayName(string fullName)
        {
            return this.Name;
        }
        public string DisplayName { get; }
        public string Name { get; }
        public string FullName { get; }
        public virtual Image Image { get; set; }

        /// <summary>
        /// Shared by every item; set it before creating items, because each constructor fetches its
        /// image with this size.
        /// </summary>
        public static Size ImageSize { get; set; }

        protected Image GetImage(string fullName)
        {
            return FileSystemHelper.GetImage(fullName, iconSizeType: IconSizeType.Large, ImageSize);
        }
        protected virtual string GetDirectoryName(string fullName)
        {
            return fullName;
        }

        /// <summary>
        /// Builds rows for non-hidden folders first, then non-hidden files; on any error the rows
        /// gathered so far are returned.
        /// </summary>
        public virtual List<CustomFileInfo> GetFilesSystemInfo()
        {
            List<CustomFileInfo> fileInfos = new List<CustomFileInfo>(15);
            DirectoryInfo directoryInfo;
            try
            {
                directoryInfo = new DirectoryInfo(this.FullName);
                // A DirectoryInfo for a missing path reports attributes of -1, so that case
                // returns an empty list.
                if (directoryInfo.Attributes == (FileAttributes)(-1))
                    return fileInfos;
                DirectoryInfo[] directoryInfos = directoryInfo.GetDirectories();
                foreach (DirectoryInfo dInfo in directoryInfos)
                {
                    if ((dInfo.Attributes & FileAttributes.Hidden) != FileAttributes.Hidden)
                    {
                        FileType type = FileType.FileFolder;
                        string typeName = "文件夹";
                        // The suffix test is case-insensitive, so "Roads.GDB" is typed as a
                        // geodatabase.
                        if (dInfo.FullName.ToLower().EndsWith(".gdb"))
                        {
                            type = FileType.Gdb;
                            typeName = "文件地理数据库";
                        }

                        fileInfos.Add(new CustomFileInfo()
                        {
                            Name = dInfo.Name,
                            FullName = dInfo.FullName,
                            DateCreated = dInfo.CreationTime,
                            DateModified = dInfo.LastWriteTime,
                            Image = this.GetImage(dInfo.FullName),
                            TypeName = typeName,
                            Type = type

                        }
                        );
                    }
                }
                // Folder rows leave Size null; only file rows fill it.
                FileInfo[] files = directoryInfo.GetFiles();
                foreach (FileInfo fileInfo in files)
                {
                    // Size is Length/1024 rounded with Math.Round's default to-even rule: 1536
                    // bytes gives 1.5 and "2 kb", 2560 bytes gives 2.5 and "2 kb", and files of
                    // 512 bytes or less show "0 kb".
                    if ((fileInfo.Attributes & FileAttributes.Hidden) != FileAttributes.Hidden)
                        fileInfos.Add(new CustomFileInfo()
                        {
                            Name = fileInfo.Name,
                            FullName = fileInfo.FullName,
                            DateCreated = fileInfo.CreationTime,
                            DateModified = fileInfo.LastWriteTime,
                            Image = this.GetImage(fileInfo.FullName),
                            TypeName = "文件",
                            Type = FileType.File,
                            Size = Math.Round((double)fileInfo.Length / 1024, 0).ToString() + " kb"

                        }
                        );
                }
            }
            catch
            {
            }
            return fileInfos;
        }

    }

    /// <summary>
    /// One row of a directory listing; Size is already formatted text and the dates are nullable.
    /// </summary>
    public class CustomFileInfo : IFileImage
    {
        public System.Drawing.Image Image
        {
            get;
            set;
        }



        public string FullName { get; set; }
        public string Name { get; set; }

        public FileType Type { get; set; }
        public string TypeName { get; set; }

        public DateTime? DateModified
        {
            get;
            set;
        }



        public DateTime? DateCreated
        {
            get;
            set;
        }
        public string Size { get; set; }
    }
}

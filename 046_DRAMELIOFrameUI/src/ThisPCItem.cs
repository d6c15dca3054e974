/*
 * Acts as the tree node whose children are one DriveItem per fixed drive, rebuilt each time
 * GetDirectories runs.
 */
using System.Collections.Generic;
using DevExpress.Utils.Helpers;

namespace DRAMELIO.Frame.UI
{
    /// <summary>
    /// “此电脑”节点，其下为本机的各个固定磁盘
    /// </summary>
    public class ThisPCItem : Item
    {
        public ThisPCItem()
            : base("此电脑")
        {
        }

        public override List<Item> GetDirectories()
        {
            List<Item> driveItems = new List<Item>();
            foreach (var drive in FileSystemHelper.GetFixedDrives())
                driveItems.Add(new DriveItem(drive.RootDirectory.FullName));
            return driveItems;
        }
    }
}

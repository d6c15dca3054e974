/*
 * Keeps an ordered list of CompactEntry items, grown by single appends or by merging another
 * CompactList.
 */
using System.Collections.Generic;

namespace DRAMELIO.Vector.ClosedAreaAttribute
{
    /// <summary>
    /// 存储重叠区属性赋值序列
    /// </summary>
    public class CompactList
    {
        private List<CompactEntry> _entries = new List<CompactEntry>();
        public List<CompactEntry> Entries { get { return _entries; } set { _entries = value; } }

        public int Count => _entries.Count;

        public void Add(CompactEntry entry)
        {
            _entries.Add(entry);
        }

        public void Merge(CompactList other)
        {
            // Other's entries go after the existing ones, in their order.
            _entries.AddRange(other._entries);
        }
    }

}

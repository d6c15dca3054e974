/*
 * Groups records, given as field-to-value dictionaries, by the values of chosen fields.
 * ProcessChunk turns each record into a CompactEntry of stringified, interned names and values and
 * files it under a GroupKey in a per-chunk map. MergeGroups folds that map into the grouper's
 * accumulated map, which GetGroups yields. Call ProcessChunk then MergeGroups for each chunk
 * before reading the groups. The interners live for the grouper's whole lifetime, so repeated text
 * reuses one string instance across chunks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRAMELIO.Vector.ClosedAreaAttribute;

namespace DRAMELIO.Vector.ClosedAreaAttribute
{
    public class MemoryEfficientGrouper
    {
        /// <summary>
        /// Filled only by MergeGroups, so ProcessChunk results stay out of GetGroups until they are
        /// merged.
        /// </summary>
        private readonly Dictionary<GroupKey, CompactList> _globalGroups = new Dictionary<GroupKey, CompactList>();
        private readonly string[] _groupByFields;

        private readonly StringInterner _fieldNameInterner = new StringInterner();
        /// <summary>
        /// Group key parts go through this same interner, so a key part and an entry value with
        /// equal text share one string.
        /// </summary>
        private readonly StringInterner _fieldValueInterner = new StringInterner();

        public MemoryEfficientGrouper(params string[] groupByFields)
        {
            _groupByFields = groupByFields;
        }

        private IEnumerable<List<Dictionary<string, object>>> Chunkify(List<Dictionary<string, object>> data, int chunkSize)
        {
            for (int i = 0; i < data.Count; i += chunkSize)
            {
                yield return data.GetRange(i, Math.Min(chunkSize, data.Count - i));
            }
        }

        public Dictionary<GroupKey, CompactList> ProcessChunk(List<Dictionary<string, object>> chunk)
        {
            var localGroups = new Dictionary<GroupKey, CompactList>();

            foreach (var dict in chunk)
            {
                var groupKey = CreateGroupKey(dict);
                var compactEntry = CreateCompactEntry(dict);

                // The first record with a given key creates its list, and later records are
                // appended to it.
                if (!localGroups.TryGetValue(groupKey, out var list))
                {
                    list = new CompactList();
                    localGroups[groupKey] = list;
                }

                list.Add(compactEntry);
            }

            return localGroups;
        }

        private GroupKey CreateGroupKey(Dictionary<string, object> dict)
        {
            var keyValues = new object[_groupByFields.Length];
            for (int i = 0; i < _groupByFields.Length; i++)
            {
                var field = _groupByFields[i];
                // A missing field and a null value both give null in that key position. For
                // example, fields (city, year) on {city: 5} give the parts ("5", null).
                keyValues[i] = dict.ContainsKey(field)
                    ? _fieldValueInterner.Intern(dict[field]?.ToString())
                    : null;
            }
            return new GroupKey(keyValues);
        }

        private CompactEntry CreateCompactEntry(Dictionary<string, object> dict)
        {
            var entry = new CompactEntry();
            foreach (var kvp in dict)
            {
                var internedKey = _fieldNameInterner.Intern(kvp.Key);
                var internedValue = _fieldValueInterner.Intern(kvp.Value?.ToString());
                entry.Add(internedKey, internedValue);
            }
            return entry;
        }

        public void MergeGroups(Dictionary<GroupKey, CompactList> localGroups)
        {
            foreach (var kvp in localGroups)
            {
                if (!_globalGroups.TryGetValue(kvp.Key, out var globalList))
                {
                    globalList = new CompactList();
                    _globalGroups[kvp.Key] = globalList;
                }
                globalList.Merge(kvp.Value);
            }
        }

        public IEnumerable<KeyValuePair<GroupKey, CompactList>> GetGroups()
        {
            foreach (var kvp in _globalGroups)
            {
                yield return kvp;
            }
        }
    }

    public class StringInterner
    {
        private readonly Dictionary<string, string> _interned = new Dictionary<string, string>();

        public string Intern(string value)
        {
            // Returns early because a null key would make the dictionary lookup throw.
            if (value == null) return null;

            if (_interned.TryGetValue(value, out var interned))
                return interned;

            _interned[value] = value;
            return value;
        }
    }
}

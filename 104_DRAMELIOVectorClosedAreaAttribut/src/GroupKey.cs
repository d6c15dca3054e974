/*
 * Wraps an object array as a value-equality key: keys match when their arrays hold equal elements
 * in the same order, and matching keys hash alike.
 */
using System;
using System.Linq;

namespace DRAMELIO.Vector.ClosedAreaAttribute
{
    public class GroupKey : IEquatable<GroupKey>
    {

        public object[] Values { get; private set; }
        public GroupKey(object[] values)
        {
            Values = values;
        }

        public bool Equals(GroupKey other)
        {
            if (other == null)
                return false;
            if (ReferenceEquals(this, other))
                return true;
            return Values.SequenceEqual(other.Values);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as GroupKey);
        }

        public override int GetHashCode()
        {
            
            // Folds each element in as current*23 plus its hash, with null counting 0, starting
            // from 17; for one element with hash 1 the result is 392.
            return Values.Aggregate(17, (current, val) => current * 23 + (val?.GetHashCode() ?? 0));
                
        }

        public override string ToString()
        {
            return $"GroupKey [{string.Join(", ", Values)}]";
        }
    }
}

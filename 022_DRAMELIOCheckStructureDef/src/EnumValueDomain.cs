/*
 * Implements an enumerated value domain as a named list of EnumValue items. Values are added
 * through Add, which skips duplicates, and ValueInDomain tests membership. Because EnumValue
 * compares by Value, both the membership and the duplicate checks ignore descriptions. The
 * non-generic EnumValueDomain fixes the item type to EnumValue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace DRAMELIO.Check.StructureDef
{
    public class EnumValueDomain<T> : IValueDomain, IEnumerable<T> where T : EnumValue
    {
        List<T> mValues;

        public string Name { get; private set; }

        public int ValueCount
        {
            get
            {
                return this.mValues.Count;
            }
        }
        public string Description { get; set; }

        public enumValueDomainType Type
        {
            get { return enumValueDomainType.Enum; }
        }

        public EnumValueDomain(string name, string description)
        {
            Name = name;
            Description = description;
            mValues = new List<T>();
        }
        /// <summary>
        /// This constructor uses AddRange, so unlike Add it keeps any duplicate values present in
        /// the array.
        /// </summary>
        public EnumValueDomain(string name, T[] valueArray, string description)
            : this(name, description)
        {
            mValues.AddRange(valueArray);
        }

        public void Add(T value)
        {
            if (!this.mValues.Contains(value))
            {
                this.mValues.Add(value);
            }
        }

        public void Add(T[] valueArray)
        {
            foreach (var item in valueArray)
            {
                this.Add(item);
            }
        }

        /// <summary>
        /// Only an object of type T can be in the domain; a plain string or any other type returns
        /// false and is not compared with Value. Example: a domain holding Value "01" accepts new
        /// EnumValue { Value = "01" } but rejects the string "01".
        /// </summary>
        public bool ValueInDomain(object value)
        {

            T temp = value as T;
            if (temp != null)
            {
                return this.mValues.Contains(temp);
            }
            else
            {
                return false;
            }
        }

        #region IEnumerable<T> 成员

        public IEnumerator<T> GetEnumerator()
        {
            return mValues.GetEnumerator();
        }

        #endregion

        #region IEnumerable 成员

        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            return mValues.GetEnumerator();
        }

        #endregion
    }


    public class EnumValueDomain : EnumValueDomain<EnumValue>
    {
        public EnumValueDomain(string name, string description) : base(name, description) { }

    }

}

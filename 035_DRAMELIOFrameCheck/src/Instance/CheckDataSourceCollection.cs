/*
 * Wraps a caller-supplied array or list of CheckDataSource objects as a read-only
 * ICheckDataSourceCollection with count, position and id lookup, and enumeration typed as
 * ICheckDataSource. The sequence is kept by reference, so changes the caller makes through it show
 * up here.
 */
using System;
using System.Collections.Generic;
using DRAMELIO.Check;
using System.Linq;

namespace DRAMELIO.Frame.Check.Instance
{
    public class CheckDataSourceCollection : ICheckDataSourceCollection
    {
        /// <summary>
        /// Holds the array or list given to a constructor, and is never null after construction.
        /// </summary>
        private readonly IList<CheckDataSource> _checkDataSources;

        public CheckDataSourceCollection(CheckDataSource[] checkDataSources)
        {
            _checkDataSources = checkDataSources  ?? throw new ArgumentNullException("checkDataSources");
        }

        public CheckDataSourceCollection(List<CheckDataSource> checkDataSources)
        {
            _checkDataSources = checkDataSources ?? throw new ArgumentNullException("checkDataSources");
        }

        #region ICheckDataSourceCollection 成员

        public int Count
        {
            get { return _checkDataSources.Count; }
        }

        public DRAMELIO.Check.ICheckDataSource this[int index]
        {
            get { return _checkDataSources[index]; }
        }

        #endregion

        #region IEnumerable<ICheckDataSource> 成员

        /// <summary>
        /// The inner enumerator is returned as is, since IEnumerator&lt;T&gt; is covariant over the
        /// element type.
        /// </summary>
        public IEnumerator<ICheckDataSource> GetEnumerator()
        {
            return _checkDataSources.GetEnumerator();
        }

        #endregion

        #region IEnumerable 成员

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion

        #region ICheckDataSourceCollection 成员


        /// <summary>
        /// Copies the items into a new List on each call, then returns the first whose Id equals id
        /// in ordinal comparison, or null when none matches.
        /// </summary>
        public DRAMELIO.Check.ICheckDataSource this[string id]
        {
            get { return this._checkDataSources.ToList().Find(new Predicate<CheckDataSource>(s => s.Id == id)); }
        }

        public bool Contains(string id)
        {
            return (this._checkDataSources.ToList().FindIndex(new Predicate<CheckDataSource>(s => s.Id == id)) != -1);
        }

        #endregion
    }
}

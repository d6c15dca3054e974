/*
 * Keeps an ordered set of CheckParameter objects behind ICheckParameterCollection, readable by
 * position, by name or through enumeration, and growable through Add. The parameterless
 * constructor starts with its own empty list, while the other two keep the caller's array or list
 * by reference rather than copying it. Name lookups walk the items in order and stop at the first
 * match, so with duplicate names only the earliest is reachable by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRAMELIO.Check;

namespace DRAMELIO.Frame.Check.Instance
{
    public class CheckParameterCollection : ICheckParameterCollection
    {
        private readonly IList<CheckParameter> _checkParameters;

        public CheckParameterCollection()
        {
            _checkParameters = new List<CheckParameter>();
        }

        public CheckParameterCollection(CheckParameter[] checkParameters)
        {
            _checkParameters = checkParameters ?? throw new ArgumentNullException("checkParameters");
        }

        public CheckParameterCollection(List<CheckParameter> checkParameters)
        {
            _checkParameters = checkParameters ?? throw new ArgumentNullException("checkParameters");
        }

        #region ICheckParameterCollection 成员

        public int Count
        {
            get { return _checkParameters.Count; }
        }

        public IEnumerator<ICheckParameter> GetEnumerator()
        {
            return _checkParameters.GetEnumerator();
        }

        #endregion

        #region IEnumerable 成员

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion

        #region ICheckParameterCollection 成员

        public void Add(CheckParameter checkParameter)
        {
            _checkParameters.Add(checkParameter);
        }

        public DRAMELIO.Check.ICheckParameter this[int index]
        {
            get { return _checkParameters[index]; }
        }

        public DRAMELIO.Check.ICheckParameter this[string name]
        {
            // Returns null when no parameter has that name, and a null name matches parameters
            // whose Name is null.
            get { return _checkParameters.ToList().Find(new Predicate<CheckParameter>(s => s.Name == name)); }
        }

        public bool Contains(string name)
        {
            return (this._checkParameters.ToList().FindIndex(new Predicate<CheckParameter>(s => s.Name == name)) != -1);
        }

        #endregion
    }
}

/*
 * Holds CheckRule objects for ICheckRuleCollection, with positional access, appending and
 * enumeration, and can split itself into sub-collections by operator. Every constructor builds its
 * own list, so no storage is shared with the given sequence, though the rule objects are.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRAMELIO.Check;

namespace DRAMELIO.Frame.Check.Instance
{
    public class CheckRuleCollection : ICheckRuleCollection
    {
        private readonly IList<CheckRule> _checkRules;
        public CheckRuleCollection()
        {
            _checkRules = new List<CheckRule>();
        }
        public CheckRuleCollection(CheckRule[] checkRules)
        {
            // ToList copies the array and throws ArgumentNullException when it is null.
            _checkRules = checkRules.ToList();
        }
        public CheckRuleCollection(List<CheckRule> checkRules)
        {
            _checkRules = checkRules.ToList();
        }

        #region ICheckRuleCollection 成员

        public int Count
        {
            get { return _checkRules.Count; }
        }

        public IEnumerator<ICheckRule> GetEnumerator()
        {
            return _checkRules.GetEnumerator();
        }

        #endregion

        #region IEnumerable 成员

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion

        #region ICheckRuleCollection 成员

        public void Add(CheckRule checkRule)
        {
            _checkRules.Add(checkRule);
        }

        /// <summary>
        /// Filters on OperatorId rather than Id and wraps the matches in a new collection, so a
        /// code with no match gives an empty collection, not null.
        /// </summary>
        public DRAMELIO.Check.ICheckRuleCollection this[string operatorCode]
        {
            get { return new CheckRuleCollection(_checkRules.ToList().FindAll(new Predicate<CheckRule>(s => s.OperatorId == operatorCode))); }
        }

        public DRAMELIO.Check.ICheckRule this[int index]
        {
            get { return _checkRules[index]; }
        }

        /// <summary>
        /// Unlike the string indexer, this tests membership against Id.
        /// </summary>
        public bool Contains(string ruleCode)
        {
            return (this._checkRules.ToList().FindIndex(new Predicate<CheckRule>(s => s.Id == ruleCode)) != -1);
        }

        #endregion
    }
}

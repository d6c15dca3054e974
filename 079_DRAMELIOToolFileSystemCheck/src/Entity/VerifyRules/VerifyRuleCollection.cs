/*
 * Stores VerifyRuleBase objects in the untyped list that CollectionBase provides, so every read
 * casts items back to VerifyRuleBase. Rules come in through the constructor or Add, and go out by
 * index or as a converted list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraPrinting.Native;

namespace DRAMELIO.Tool.FileSystemCheck.Entity.VerifyRules
{
    public class VerifyRuleCollection : CollectionBase
    {
        public VerifyRuleBase this[int index]
        {
            get { return (VerifyRuleBase)this.List[index]; }
        }

        public VerifyRuleCollection() { }

        public VerifyRuleCollection(List<VerifyRuleBase> verifyRuleBases)
        {
            // Copies the rules in their list order; a null list throws before anything is added.
            verifyRuleBases.ForEach(v=>this.List.Add(v));
        }

        public void Add(VerifyRuleBase verifyRule)
        {
            this.List.Add(verifyRule);
        }
        public void Remove(VerifyRuleBase verifyRule)
        {
            this.List.Remove(verifyRule);
        }
        public IEnumerable<T> ConvertAll<T>(Converter<object, T> converter)
        {
            return this.List.ConvertAll<T>(converter);
        }
        public IList<VerifyRuleBase> ToList()
        {
            // Builds a new list, so changes to the returned list leave the collection unchanged.
            return ConvertAll<VerifyRuleBase>(v => (VerifyRuleBase)v).ToList();
        }
    }
}

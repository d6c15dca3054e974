/*
 * Holds MatchRuleBase rules in a CollectionBase-backed list, with typed indexing, adding, removing
 * and copying out as a List.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraPrinting.Native;

namespace DRAMELIO.Tool.FileSystemCheck.Entity.MatchRules
{
    public class MatchRuleCollection : CollectionBase
    {
        public MatchRuleCollection()
        {
        }

        public MatchRuleCollection(List<MatchRuleBase> matchRuleBases)
        {
            // Rules are appended in the given list's order.
            matchRuleBases.ForEach(v => List.Add(v));
        }

        public MatchRuleBase this[int index]
        {
            // Casting back is valid because every insertion path takes a MatchRuleBase.
            get { return (MatchRuleBase) List[index]; }
            set { List[index] = value; }
        }

        public void Add(MatchRuleBase verifyRule)
        {
            List.Add(verifyRule);
        }

        public void Remove(MatchRuleBase verifyRule)
        {
            // Only the first equal entry is removed.
            List.Remove(verifyRule);
        }

        public IEnumerable<T> ConvertAll<T>(System.Converter<object, T> converter)
        {
            // IList has no ConvertAll, so this call resolves to an extension method from the
            // imported namespaces.
            return List.ConvertAll<T>(converter);
        }

        public List<MatchRuleBase> ToList()
        {
            // Returns a new list, so changing it does not change this collection.
            return this.ConvertAll<MatchRuleBase>(v => (MatchRuleBase) v).ToList();
        }
    }
}

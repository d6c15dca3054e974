/*
 * Holds one feature id plus lists of related feature ids, codes and names; the constructor sets
 * only the id.
 */
using System.Collections.Generic;

namespace DRAMELIO.TS.DltbbhType.Entity
{
    public class IntersectInfo
    {
        public string FeatureId { get; set; }
        public List<string> FeatureIdByRelateds { get; set; }
        public List<string> CodesByRelated { get; set; }
        public List<string> NameByRelated { get; set; }

        /// <summary>
        /// The three lists stay null until assigned, so callers must set them before adding items.
        /// </summary>
        public IntersectInfo(string featureId)
        {
            FeatureId = featureId;
        }
    }
}

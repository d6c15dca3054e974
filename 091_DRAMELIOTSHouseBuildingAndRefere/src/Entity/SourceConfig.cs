/*
 * Groups data under one attribute-and-source tag: attribute values, checked feature ids,
 * per-feature lists of booleans, and features awaiting verification keyed by int.
 */
using System.Collections.Generic;

namespace DRAMELIO.TS.HouseBuildingAndReference.Entity
{
    public class SourceConfig
    {
        public SourceConfig(string attributeAndSourceTag)
        {
            this.AttributeAndSourceTag = attributeAndSourceTag;
            // All four collections start empty here, though their public setters can replace them.
            this.AttributeValues = new List<AttributeValue>();
            this.CheckedFeatureIds = new List<int>();
            this.CheckedAttributeValue = new Dictionary<int, List<bool>>();
            this.WaithVerifyFeature = new Dictionary<int, string>();
        }

        public string AttributeAndSourceTag { get; set; }
        public List<AttributeValue> AttributeValues { get; set; }
        public Dictionary<int, List<bool>> CheckedAttributeValue { get; set; }
        public List<int> CheckedFeatureIds { get; set; }
        public Dictionary<int, string> WaithVerifyFeature { get; set; }
    }
}

/*
 * Plain data holder that pairs a checked feature's height, summed area and set count with those of
 * one related feature, plus a tag value and an inserted shape area.
 */
namespace DRAMELIO.TS.AreaHeightSets.Entity
{
    public class SpotRelation
    {
        public int Id { get; set; }
        public double HeightByCheck { get; set; }
        public double SumAreaByCheck { get; set; }
        public int SetsByCheck { get; set; }
        public int RelatedId { get; set; }
        public double HeightByRelated { get; set; }
        public double SumAreaByRelated { get; set; }
        public int SetsByRelated { get; set; }
        public string TagValue { get; set; }
        public double ShapeAreaByInsert { get; set; }
    }
}

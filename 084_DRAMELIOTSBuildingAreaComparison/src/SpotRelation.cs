/*
 * Holds one matched pair of features, one from the checked data and one from the base data, with
 * the height, the two area values and the set count from each side, plus the area of the inserted
 * shape and a tag class. The constructor fills only the checked side, the related id, the inserted
 * shape area and the tag. The base-side values stay at zero until they are set through their
 * setters.
 */
namespace DRAMELIO.TS.BuildingAreaComparison
{
    public class SpotRelation
    {
        public int CheckId { get; set; }

        public double HeightByCheck { get; set; }

        public double ZareaByCheck { get; set; }

        public double SareaByCheck { get; set; }

        public int SetsByCheck { get; set; }

        public int RelatedId { get; set; }

        public double HeightByBase { get; set; }

        public double ZareaByBase { get; set; }

        public double SareaByBase { get; set; }

        public int SetsByBase { get; set; }

        public double ShapeAreaByInsert { get; set; }

        /// <summary>
        /// PRC标记分类
        /// </summary>
        public string PrcTagValue { get; set; }
        public SpotRelation(int checkId, double heightByCheck, double zareaByCheck, double sareaByCheck, int setsByCheck, int relatedId,double shapeAreaByInsert,string prcTageValue)
        {
            CheckId = checkId;
            HeightByCheck = heightByCheck;
            ZareaByCheck = zareaByCheck;
            SareaByCheck = sareaByCheck;
            SetsByCheck = setsByCheck;
            RelatedId = relatedId;
            ShapeAreaByInsert = shapeAreaByInsert;
            PrcTagValue = prcTageValue;
        }
    }
}

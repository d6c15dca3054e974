/*
 * Holds one row read for the uniqueness check: its table name, an id, and the raw field value,
 * which may be DBNull.
 */
namespace DRAMELIO.Table.AttributeRepeat.Enity
{
    public class FeatureByStatistics
    {
        public string FeatureClassName
        {
            get;
            set;
        }

        public int FeatureId
        {
            get;
            set;
        }

        public object AttributeValue
        {
            get;
            set;
        }
    }
}

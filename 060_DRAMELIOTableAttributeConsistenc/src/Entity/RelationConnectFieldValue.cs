/*
 * Carries one Id with a connecting field's value from the business (check) table and from the
 * basis (related) table.
 */
using DRAMELIO.Table.AttributeConsistency.Entity;

namespace DRAMELIO.Table.AttributeConsistency.Entity
{
    /// <summary>
    /// 关联连接字段取值
    /// </summary>
    public class RelationConnectFieldValue
    {
        /// <summary>
        /// Id
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 业务表取值
        /// </summary>
        public string FieldValueByCheck { get; set; }

        /// <summary>
        /// 依据表取值
        /// </summary>
        public string FieldValueByRelated { get; set; }

        /// <summary>
        /// Arguments go in order id, check-table value, related-table value, and are stored without
        /// validation.
        /// </summary>
        public RelationConnectFieldValue(string id, string fieldByCheck, string fieldByRelated)
        {
            Id = id;
            FieldValueByCheck = fieldByCheck;
            FieldValueByRelated = fieldByRelated;
        }
    }
} 

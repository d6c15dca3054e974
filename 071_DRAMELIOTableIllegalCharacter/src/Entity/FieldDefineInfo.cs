/*
 * Ties a layer and a field to the checks run on that field; because entries are ICheckItem,
 * blank-space, illegal-character and regex checks can be mixed.
 */
using System.Collections.Generic;

namespace DRAMELIO.Table.IllegalCharacter.Entity
{
    /// <summary>
    /// 字段定义信息
    /// </summary>
    public class FieldDefineInfo
    {
        /// <summary>
        /// 层名
        /// </summary>
        public string LayerName { get; set; }
        /// <summary>
        /// 字段名
        /// </summary>
        public string FieldName { get; set; }
        /// <summary>
        /// 检查项
        /// </summary>
        public List<ICheckItem> CheckItems { get; set; }

        public FieldDefineInfo(string layerName, string fieldName, List<ICheckItem> checkItems)
        {
            this.LayerName = layerName;
            FieldName = fieldName;
            // A null argument becomes an empty list, so CheckItems starts non-null.
            this.CheckItems = checkItems ?? new List<ICheckItem>();
        }
    }
}

/*
 * Holds one blank-space check as an ICheckItem: a where clause, a description and the categories
 * to apply. This lets it share FieldDefineInfo.CheckItems with other kinds of check.
 */
using System.Collections.Generic;
using DRAMELIO.Table.IllegalCharacter.Eum;

namespace DRAMELIO.Table.IllegalCharacter.Entity
{
    public class BlankSpaceCheckItem : ICheckItem
    {
        /// <summary>
        /// sql 语句
        /// </summary>
        public string WhereClasue { get; set; }
        /// <summary>
        /// 描述
        /// </summary>
        public string Describe { get; set; }
        /// <summary>
        /// 空格检查方式
        /// </summary>
        public List<EnumBlankCheckCategory> BlankCheckCategories { get; set; }

        public BlankSpaceCheckItem(string whereClause, string describe)
        {
            this.WhereClasue = whereClause;
            Describe = describe;
            // Starts empty, never null, so callers can add categories straight away.
            this.BlankCheckCategories = new List<EnumBlankCheckCategory>();
        }
    }
}

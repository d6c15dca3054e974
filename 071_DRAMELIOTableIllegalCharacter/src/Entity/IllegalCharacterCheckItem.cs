/*
 * Holds one illegal-character check as an ICheckItem: a where clause, a description and the
 * strings to look for.
 */
using System.Collections.Generic;

namespace DRAMELIO.Table.IllegalCharacter.Entity
{
    public class IllegalCharacterCheckItem : ICheckItem
    {
        /// <summary>
        /// Sql语句
        /// </summary>
        public string WhereClasue { get; set; }
        /// <summary>
        /// 描述
        /// </summary>
        public string Describe { get; set; }
        /// <summary>
        /// 非法字符
        /// </summary>
        public List<string> IllegalCharacters { get; set; }

        public IllegalCharacterCheckItem(string whereClause, string describe)
        {
            WhereClasue = whereClause;
            Describe = describe;
            // Starts empty, never null; callers add the strings after construction.
            IllegalCharacters = new List<string>();
        }
    }
}

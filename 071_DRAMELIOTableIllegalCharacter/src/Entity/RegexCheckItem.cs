namespace DRAMELIO.Table.IllegalCharacter.Entity
{
    /// <summary>
    /// 正则检查项
    /// </summary>
    public class RegexCheckItem : ICheckItem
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
        /// 正则表达式
        /// </summary>
        public string RegexPattern { get; set; }

        /// <summary>
        /// RegexPattern is not set here and stays null until assigned.
        /// </summary>
        public RegexCheckItem(string whereClause, string describe)
        {
            WhereClasue = whereClause;
            Describe = describe;
        }
    }
}

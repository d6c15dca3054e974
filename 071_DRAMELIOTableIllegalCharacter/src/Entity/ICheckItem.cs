namespace DRAMELIO.Table.IllegalCharacter.Entity
{
    /// <summary>
    /// Shared by every check item: a filter clause choosing the rows to check and a description for
    /// reporting.
    /// </summary>
    public interface ICheckItem
    {
        /// <summary>
        /// Sql语句
        /// </summary>
        string WhereClasue { get; set; }
        /// <summary>
        /// 描述
        /// </summary>
        string Describe { get; set; }
    }
}

using System;

namespace DRAMELIO.Frame.Base.Map
{
    /// <summary>
    /// 表头名称
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class SugarTable : Attribute
    {
        /// <summary>
        /// This constructor is private, so the attribute cannot be applied without a table name.
        /// Every use must pass one through a public constructor.
        /// </summary>
        private SugarTable()
        {
        }

        /// <summary>
        /// 表名
        /// </summary>
        public string TableName { get; set; }

        /// <summary>
        /// 表描述
        /// </summary>
        public string TableDescription { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="tableName">指定的表名称</param>
        public SugarTable(string tableName)
        {
            TableName = tableName;
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="tableName">指定的表名称</param>
        /// <param name="tableDescription">表描述</param>
        public SugarTable(string tableName, string tableDescription)
        {
            TableName = tableName;
            TableDescription = tableDescription;
        }
    }
}

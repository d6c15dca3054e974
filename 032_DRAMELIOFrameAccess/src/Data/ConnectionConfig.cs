namespace DRAMELIO.Frame.Data
{
    /// <summary>
    /// 数据库连接配置
    /// </summary>
    public class ConnectionConfig
    {
        /// <summary>
        /// 连接字符串（如 Data Source=xx.db;Version=3）
        /// </summary>
        public string ConnectionString { get; set; }

        /// <summary>
        /// 数据库类型
        /// </summary>
        public DbType DbType { get; set; }

        /// <summary>
        /// 主键和表结构的来源
        /// </summary>
        public InitKeyType InitKeyType { get; set; }

        /// <summary>
        /// 每次执行后是否关闭连接（事务中保持连接直到提交或回滚）
        /// </summary>
        public bool IsAutoCloseConnection { get; set; }
    }
}

/*
 * Lets a client clone itself. CopyContext builds a new SqlSugarClient from the same four
 * configuration values, so the copy has its own providers and the original is left as it was.
 */
namespace DRAMELIO.Frame.Data
{
    /// <summary>
    /// 数据库对象的辅助方法
    /// </summary>
    public class UtilitiesProvider
    {
        private readonly SqlSugarClient _context;

        internal UtilitiesProvider(SqlSugarClient context)
        {
            _context = context;
        }

        /// <summary>
        /// 按当前连接配置复制一个新的数据库对象（独立的连接和事务），不影响原对象
        /// </summary>
        /// <param name="isCopyEvents">是否复制执行回调</param>
        public SqlSugarClient CopyContext(bool isCopyEvents = false)
        {
            var config = _context.CurrentConnectionConfig;
            var copy = new SqlSugarClient(new ConnectionConfig
            {
                ConnectionString = config.ConnectionString,
                DbType = config.DbType,
                InitKeyType = config.InitKeyType,
                IsAutoCloseConnection = config.IsAutoCloseConnection
            });
            // Only OnLogExecuting is copied, and only when requested. The copy then holds the same
            // delegate instance.
            if (isCopyEvents) copy.Aop.OnLogExecuting = _context.Aop.OnLogExecuting;
            return copy;
        }
    }
}

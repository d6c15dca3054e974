using System;
using System.Collections.Generic;

namespace DRAMELIO.Frame.Data
{
    /// <summary>
    /// 数据库结构维护（表和字段的查询、添加）
    /// </summary>
    public class DbMaintenanceProvider
    {
        private readonly SqlSugarClient _context;
        private List<string> _tableNames;

        internal DbMaintenanceProvider(SqlSugarClient context)
        {
            _context = context;
        }

        /// <summary>
        /// 数据表是否存在（不区分大小写）
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="isCache">是否使用缓存的表名列表</param>
        public bool IsAnyTable(string tableName, bool isCache = true)
        {
            // A fresh read replaces the cache, so later cached calls see the refreshed list.
            if (!isCache || _tableNames == null)
            {
                var names = new List<string>();
                _context.Ado.Read("SELECT name FROM sqlite_master WHERE type='table'", null, r => names.Add(r.GetString(0)));
                _tableNames = names;
            }
            return _tableNames.Exists(n => n.Equals(tableName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// 数据表中是否有该字段（不区分大小写）
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="columnName">字段名</param>
        public bool IsAnyColumn(string tableName, string columnName)
        {
            bool found = false;
            // Each result row describes one column of the table; a table that does not exist
            // yields no rows, so the answer is false.
            _context.Ado.Read("PRAGMA table_info(" + EntityInfo.Quote(tableName) + ")", null, r =>
            {
                if (Convert.ToString(r["name"]).Equals(columnName, StringComparison.OrdinalIgnoreCase)) found = true;
            });
            return found;
        }

        /// <summary>
        /// 清除缓存的表名列表
        /// </summary>
        public void ClearTableInfoCache()
        {
            _tableNames = null;
        }

        /// <summary>
        /// 向已有数据表添加字段（SQLite不能追加主键和无默认值的非空字段，这两项按普通可空字段添加）
        /// </summary>
        /// <param name="tableName">表名</param>
        /// <param name="column">字段信息</param>
        public bool AddColumn(string tableName, DbColumnInfo column)
        {
            // Only DataType and Length reach the SQL: DataType varchar with Length 20 gives ALTER
            // TABLE "T" ADD COLUMN "C" varchar(20), and the other fields are not used.
            string sql = "ALTER TABLE " + EntityInfo.Quote(tableName) + " ADD COLUMN " + EntityInfo.Quote(column.DbColumnName)
                         + " " + EntityColumnInfo.BuildTypeText(column.DataType, column.Length);
            // When BuildTypeText returns an empty type, TrimEnd removes the trailing space,
            // leaving a column with no declared type.
            _context.Ado.ExecuteCommand(sql.TrimEnd());
            // Returns true whenever the command does not throw.
            return true;
        }
    }
}

/*
 * Turns each non-null entity into a parameterized SQLite INSERT built from its mapped columns and
 * runs it through the client's Ado provider. ExecuteCommand runs a single row directly and wraps
 * several rows in one transaction, summing the affected counts. ExecuteReturnIdentity inserts only
 * the first item and returns the rowid. Identity columns left null or zero are left out so the
 * database assigns them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DRAMELIO.Frame.Data
{
    /// <summary>
    /// 插入实体
    /// </summary>
    public class Insertable<T> where T : class, new()
    {
        private readonly SqlSugarClient _context;
        private readonly List<T> _items;

        internal Insertable(SqlSugarClient context, IEnumerable<T> items)
        {
            _context = context;
            // Nulls are dropped here. An input of only nulls leaves an empty list, and
            // ExecuteCommand then sums nothing inside UseTran and returns 0.
            _items = items.Where(i => i != null).ToList();
        }

        /// <summary>
        /// 执行插入，返回插入行数；多行在同一事务中插入
        /// </summary>
        public int ExecuteCommand()
        {
            if (_items.Count == 1) return _context.Ado.ExecuteCommand(BuildSql(_items[0], out var pars), pars);
            return _context.Ado.UseTran(() => _items.Sum(i => _context.Ado.ExecuteCommand(BuildSql(i, out var pars), pars)));
        }

        /// <summary>
        /// 插入一行，返回数据库生成的自增主键（rowid）
        /// </summary>
        public int ExecuteReturnIdentity()
        {
            // Returns 0 when there is nothing to insert. Any items after the first are ignored.
            if (_items.Count == 0) return 0;
            return (int)_context.Ado.ExecuteReturnRowId(BuildSql(_items[0], out var pars), pars);
        }

        private static string BuildSql(T item, out SugarParameter[] parameters)
        {
            EntityInfo entity = EntityInfo.Get(typeof(T));
            var columns = new List<string>();
            var pars = new List<SugarParameter>();
            foreach (var column in entity.Columns)
            {
                object value = column.Property.GetValue(item);
                //自增字段未赋值时由数据库生成
                if (column.IsIdentity && (value == null || Convert.ToInt64(value) == 0)) continue;
                // Names follow the parameter count, so skipped columns leave no gaps: @p0, @p1,
                // and so on.
                string name = "@p" + pars.Count;
                columns.Add(EntityInfo.Quote(column.DbColumnName));
                pars.Add(new SugarParameter(name, EntityInfo.ToDbValue(value)));
            }
            string sql = "INSERT INTO " + EntityInfo.Quote(entity.TableName) + " (" + string.Join(",", columns) + ") VALUES ("
                         + string.Join(",", pars.Select(p => p.ParameterName)) + ")";
            // When every column is skipped, the column list would be empty, and SQLite does not
            // accept that. DEFAULT VALUES replaces it.
            if (columns.Count == 0) sql = "INSERT INTO " + EntityInfo.Quote(entity.TableName) + " DEFAULT VALUES";
            parameters = pars.ToArray();
            return sql;
        }
    }
}

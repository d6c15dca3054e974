/*
 * Builds one parameterized UPDATE per non-null entity. It sets every non-key mapped column and
 * matches on all primary-key columns joined with AND. A single entity runs directly, and several
 * are summed inside one transaction through UseTran.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DRAMELIO.Frame.Data
{
    /// <summary>
    /// 按主键更新实体
    /// </summary>
    public class Updateable<T> where T : class, new()
    {
        private readonly SqlSugarClient _context;
        private readonly List<T> _items;

        internal Updateable(SqlSugarClient context, IEnumerable<T> items)
        {
            _context = context;
            _items = items.Where(i => i != null).ToList();
        }

        /// <summary>
        /// 执行更新，返回受影响行数；多行在同一事务中更新
        /// </summary>
        public int ExecuteCommand()
        {
            if (_items.Count == 1) return Update(_items[0]);
            return _context.Ado.UseTran(() => _items.Sum(Update));
        }

        private int Update(T item)
        {
            EntityInfo entity = EntityInfo.Get(typeof(T));
            // Without a key the WHERE clause would be empty, so the update is refused with an
            // exception.
            if (entity.PrimaryKeys.Count == 0) throw new InvalidOperationException("表[" + entity.TableName + "]没有主键，无法按实体更新");
            var sets = new List<string>();
            var wheres = new List<string>();
            var pars = new List<SugarParameter>();
            foreach (var column in entity.Columns)
            {
                string name = "@p" + pars.Count;
                // Every column gets a parameter, keys included, so numbering stays continuous.
                // Example: with columns Id (key), Name and Age, the result is SET "Name" = @p1,
                // "Age" = @p2 WHERE "Id" = @p0.
                pars.Add(new SugarParameter(name, EntityInfo.ToDbValue(column.Property.GetValue(item))));
                (column.IsPrimaryKey ? wheres : sets).Add(EntityInfo.Quote(column.DbColumnName) + " = " + name);
            }
            // An entity whose columns are all keys has nothing to set and counts as zero rows.
            if (sets.Count == 0) return 0;
            string sql = "UPDATE " + EntityInfo.Quote(entity.TableName) + " SET " + string.Join(", ", sets) + " WHERE " + string.Join(" AND ", wheres);
            return _context.Ado.ExecuteCommand(sql, pars.ToArray());
        }
    }
}

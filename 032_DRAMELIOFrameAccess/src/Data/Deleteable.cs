/*
 * Deletes rows of an entity's table either by primary-key values or by a predicate over entities.
 * A predicate delete collects rowids through the client's Load and then deletes row by row. A key
 * delete needs exactly one primary key and sends one DELETE per value. Deletes of more than one
 * row share a transaction, which is either joined or opened through UseTran.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DRAMELIO.Frame.Data
{
    /// <summary>
    /// 删除：按主键值或按条件
    /// </summary>
    public class Deleteable<T> where T : class, new()
    {
        private readonly SqlSugarClient _context;
        private readonly List<object> _keys;
        private readonly Func<T, bool> _predicate;

        internal Deleteable(SqlSugarClient context, List<object> keys)
        {
            _context = context;
            _keys = keys;
        }

        internal Deleteable(SqlSugarClient context, Func<T, bool> predicate)
        {
            _context = context;
            _predicate = predicate;
        }

        /// <summary>
        /// 执行删除，返回删除行数；多行在同一事务中删除
        /// </summary>
        public int ExecuteCommand()
        {
            EntityInfo entity = EntityInfo.Get(typeof(T));
            string table = EntityInfo.Quote(entity.TableName);
            if (_predicate != null)
            {
                //读出符合条件的行，按rowid逐行删除
                var rowIds = new List<long>();
                _context.Load(_predicate, rowIds);
                // When nothing matches, 0 is returned without opening a transaction.
                if (rowIds.Count == 0) return 0;
                // Sum adds each statement's affected count; a failing delete rolls back the
                // earlier ones only when UseTran opened the transaction itself.
                return _context.Ado.UseTran(() => rowIds.Sum(id =>
                    _context.Ado.ExecuteCommand("DELETE FROM " + table + " WHERE rowid = @p0", new SugarParameter("@p0", id))));
            }
            if (_keys == null || _keys.Count == 0) return 0;
            // Throws for entities with no primary key or a composite key, even when only one value
            // is given.
            EntityColumnInfo key = entity.GetSinglePrimaryKey();
            string sql = "DELETE FROM " + table + " WHERE " + EntityInfo.Quote(key.DbColumnName) + " = @p0";
            // A single key skips the transaction wrapper; keys 3 and 5 instead run two DELETEs in
            // one transaction, returning 2 if both rows exist.
            if (_keys.Count == 1) return _context.Ado.ExecuteCommand(sql, SqlSugarClient.KeyParameter(key, _keys[0], "@p0"));
            return _context.Ado.UseTran(() => _keys.Sum(k => _context.Ado.ExecuteCommand(sql, SqlSugarClient.KeyParameter(key, k, "@p0"))));
        }
    }
}

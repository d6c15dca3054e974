/*
 * Creates or extends SQLite tables so that they match entity mappings. For each entity type, it
 * issues a CREATE TABLE with every mapped column, its NOT NULL flag and a primary-key constraint.
 * If the table already exists, it instead issues one ALTER TABLE for each missing column. Column
 * types come from EntityColumnInfo.GetTypeText, using the string length set beforehand through
 * SetStringDefaultLength, which returns the provider for chaining.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DRAMELIO.Frame.Data
{
    /// <summary>
    /// 根据实体的映射特性创建数据表
    /// </summary>
    public class CodeFirstProvider
    {
        private readonly SqlSugarClient _context;
        /// <summary>
        /// Stays 0 until set, so a string column without a Length becomes plain varchar with no
        /// size, because BuildTypeText appends only positive lengths.
        /// </summary>
        private int _stringDefaultLength;

        internal CodeFirstProvider(SqlSugarClient context)
        {
            _context = context;
        }

        /// <summary>
        /// 设置字符串字段未写长度时的默认长度
        /// </summary>
        public CodeFirstProvider SetStringDefaultLength(int length)
        {
            _stringDefaultLength = length;
            return this;
        }

        /// <summary>
        /// 按实体建表：表不存在则创建，已存在则补上缺少的字段
        /// </summary>
        /// <param name="entityTypes">实体类型</param>
        public void InitTables(params Type[] entityTypes)
        {
            foreach (var type in entityTypes)
            {
                EntityInfo entity = EntityInfo.Get(type);
                // Passing false bypasses the cached table list, so tables created earlier in this
                // loop are seen.
                if (!_context.DbMaintenance.IsAnyTable(entity.TableName, false))
                {
                    _context.Ado.ExecuteCommand(BuildCreateTableSql(entity));
                }
                else
                {
                    // Existing columns are never altered or dropped; only column names missing
                    // from the table (compared without regard to case) are added.
                    foreach (var column in entity.Columns.Where(c => !_context.DbMaintenance.IsAnyColumn(entity.TableName, c.DbColumnName)))
                    {
                        _context.DbMaintenance.AddColumn(entity.TableName, new DbColumnInfo
                        {
                            TableName = entity.TableName,
                            DbColumnName = column.DbColumnName,
                            DataType = column.GetTypeText(_stringDefaultLength),
                            IsNullable = column.IsNullable
                        });
                    }
                }
                // Drops the cached table names after each entity, so later cached lookups see the
                // new table.
                _context.DbMaintenance.ClearTableInfoCache();
            }
        }

        private string BuildCreateTableSql(EntityInfo entity)
        {
            var definitions = new List<string>();
            foreach (var column in entity.Columns)
            {
                string definition = EntityInfo.Quote(column.DbColumnName) + " " + column.GetTypeText(_stringDefaultLength);
                if (!column.IsNullable) definition += " NOT NULL";
                definitions.Add(definition);
            }
            if (entity.PrimaryKeys.Count > 0)
            {
                definitions.Add("PRIMARY KEY (" + string.Join(",", entity.PrimaryKeys.Select(c => EntityInfo.Quote(c.DbColumnName))) + ")");
            }
            // For a non-nullable integer key Id and a string Name of length 50 this gives CREATE
            // TABLE "T" ("Id" integer NOT NULL, "Name" varchar(50), PRIMARY KEY ("Id")).
            return "CREATE TABLE " + EntityInfo.Quote(entity.TableName) + " (" + string.Join(", ", definitions) + ")";
        }
    }
}

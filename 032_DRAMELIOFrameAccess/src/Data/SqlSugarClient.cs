/*
 * Entry point for SQLite access. It holds the connection configuration and builds the Ado, Aop,
 * CodeFirst, DbMaintenance and Utilities providers around itself. Queries read whole tables
 * through Load, turn rows into entities and apply compiled conditions in memory. SugarQueryable
 * and JoinQueryable receive Load, CountRows and LoadByKey as delegates and call them only when a
 * result is requested. Inserts, updates and deletes come back as builder objects that run SQL only
 * on ExecuteCommand. Deletes are reduced to a list of primary-key values or a compiled predicate
 * before the Deleteable is built.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace DRAMELIO.Frame.Data
{
    /// <summary>
    /// 数据库操作对象（SQLite）：查询、插入、更新、删除、建表、事务
    /// <para>条件表达式在读出的实体上求值，新生成的SQL一律以参数传值</para>
    /// </summary>
    public class SqlSugarClient
    {
        /// <summary>
        /// 当前连接配置
        /// </summary>
        public ConnectionConfig CurrentConnectionConfig { get; set; }

        /// <summary>
        /// 连接和事务
        /// </summary>
        public AdoProvider Ado { get; private set; }

        /// <summary>
        /// 执行回调
        /// </summary>
        public AopProvider Aop { get; private set; }

        /// <summary>
        /// 按实体建表
        /// </summary>
        public CodeFirstProvider CodeFirst { get; private set; }

        /// <summary>
        /// 表结构维护
        /// </summary>
        public DbMaintenanceProvider DbMaintenance { get; private set; }

        /// <summary>
        /// 辅助方法
        /// </summary>
        public UtilitiesProvider Utilities { get; private set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="config">连接配置</param>
        public SqlSugarClient(ConnectionConfig config)
        {
            CurrentConnectionConfig = config;
            Ado = new AdoProvider(this);
            Aop = new AopProvider();
            CodeFirst = new CodeFirstProvider(this);
            DbMaintenance = new DbMaintenanceProvider(this);
            Utilities = new UtilitiesProvider(this);
        }

        #region 查询

        /// <summary>
        /// 查询实体对应的数据表
        /// </summary>
        public SugarQueryable<T> Queryable<T>() where T : class, new()
        {
            // Nothing is read here. The lambdas defer the table load, the COUNT(*) shortcut and
            // the key lookup until the queryable is materialized.
            return new SugarQueryable<T>(predicate => Load(predicate), () => CountRows<T>(), key => LoadByKey<T>(key));
        }

        /// <summary>
        /// 两表联合查询
        /// </summary>
        /// <param name="joinExpression">联表方式和条件，如 (t, o) => new JoinQueryInfos(JoinType.Left, t.ObjectId == o.Id)</param>
        public JoinQueryable<T, T2> Queryable<T, T2>(Expression<Func<T, T2, JoinQueryInfos>> joinExpression) where T : class, new() where T2 : class, new()
        {
            // The join expression is compiled once and run in memory for each left/right pair. The
            // right table is loaded without a filter.
            return new JoinQueryable<T, T2>(predicate => Load(predicate), () => Load<T2>(null), joinExpression.Compile());
        }

        #endregion

        #region 插入、更新、删除

        /// <summary>
        /// 插入一个实体
        /// </summary>
        public Insertable<T> Insertable<T>(T insertObj) where T : class, new()
        {
            // A null entity becomes an empty insert, because Insertable drops nulls.
            return new Insertable<T>(this, new[] { insertObj });
        }

        /// <summary>
        /// 插入实体数组
        /// </summary>
        public Insertable<T> Insertable<T>(T[] insertObjs) where T : class, new()
        {
            return new Insertable<T>(this, insertObjs);
        }

        /// <summary>
        /// 插入实体集合
        /// </summary>
        public Insertable<T> Insertable<T>(List<T> insertObjs) where T : class, new()
        {
            return new Insertable<T>(this, insertObjs);
        }

        /// <summary>
        /// 按主键更新一个实体
        /// </summary>
        public Updateable<T> Updateable<T>(T updateObj) where T : class, new()
        {
            return new Updateable<T>(this, new[] { updateObj });
        }

        /// <summary>
        /// 按主键更新实体数组
        /// </summary>
        public Updateable<T> Updateable<T>(T[] updateObjs) where T : class, new()
        {
            return new Updateable<T>(this, updateObjs);
        }

        /// <summary>
        /// 按主键更新实体集合
        /// </summary>
        public Updateable<T> Updateable<T>(List<T> updateObjs) where T : class, new()
        {
            return new Updateable<T>(this, updateObjs);
        }

        /// <summary>
        /// 按主键删除一个实体
        /// </summary>
        public Deleteable<T> Deleteable<T>(T deleteObj) where T : class, new()
        {
            return Deleteable<T>(new List<T> { deleteObj });
        }

        /// <summary>
        /// 按主键删除实体集合
        /// </summary>
        public Deleteable<T> Deleteable<T>(List<T> deleteObjs) where T : class, new()
        {
            EntityColumnInfo key = EntityInfo.Get(typeof(T)).GetSinglePrimaryKey();
            // Only key values are kept, read through the key property, and null entities are
            // skipped. Example: two entities with Id 3 and 7 yield the keys [3, 7].
            return new Deleteable<T>(this, deleteObjs.Where(o => o != null).Select(o => key.Property.GetValue(o)).ToList());
        }

        /// <summary>
        /// 删除符合条件的行
        /// </summary>
        public Deleteable<T> Deleteable<T>(Expression<Func<T, bool>> expression) where T : class, new()
        {
            // The predicate is compiled and evaluated against loaded entities rather than
            // translated to SQL.
            return new Deleteable<T>(this, expression.Compile());
        }

        /// <summary>
        /// 按主键值删除，值为集合时删除其中每个主键
        /// </summary>
        public Deleteable<T> Deleteable<T>(object primaryKeyValue) where T : class, new()
        {
            var keys = new List<object>();
            // Strings and byte arrays are enumerable but each is a single key value, so they are
            // not expanded. Example: a List<int> {1, 2} becomes two keys, while "A1" stays one
            // key.
            if (primaryKeyValue is IEnumerable values && !(primaryKeyValue is string) && !(primaryKeyValue is byte[]))
            {
                keys.AddRange(values.Cast<object>());
            }
            else
            {
                keys.Add(primaryKeyValue);
            }
            return new Deleteable<T>(this, keys);
        }

        /// <summary>
        /// 按主键值数组删除
        /// </summary>
        public Deleteable<T> Deleteable<T>(object[] primaryKeyValues) where T : class, new()
        {
            // primaryKeyValues must not be null, since ToList throws ArgumentNullException on
            // null.
            return new Deleteable<T>(this, primaryKeyValues.ToList());
        }

        #endregion

        #region 读表

        /// <summary>
        /// 读出整表，逐行转为实体并按条件过滤；rowIds不为空时同时记下每个保留行的rowid
        /// </summary>
        internal List<T> Load<T>(Func<T, bool> predicate, List<long> rowIds = null) where T : class, new()
        {
            EntityInfo entity = EntityInfo.Get(typeof(T));
            var list = new List<T>();
            // The rowid is selected first under the alias __rowid, so column 0 is the rowid
            // whatever the table's own columns are. Every row of the table is read, and filtering
            // happens afterwards in memory.
            Ado.Read("SELECT rowid AS \"__rowid\", * FROM " + EntityInfo.Quote(entity.TableName), null, r =>
            {
                // The entity is built before the predicate runs, because conditions are compiled
                // lambdas over entity properties.
                T item = entity.Create<T>(r);
                if (predicate != null && !predicate(item)) return;
                list.Add(item);
                // A rowid is recorded only for kept rows, so rowIds lines up with the returned
                // list.
                rowIds?.Add(Convert.ToInt64(r.GetValue(0)));
            });
            return list;
        }

        /// <summary>
        /// 按主键值读出一行
        /// </summary>
        internal T LoadByKey<T>(object keyValue) where T : class, new()
        {
            EntityInfo entity = EntityInfo.Get(typeof(T));
            EntityColumnInfo key = entity.GetSinglePrimaryKey();
            T found = null;
            // LIMIT 1 keeps the result to one row. found stays null when no row matches.
            string sql = "SELECT * FROM " + EntityInfo.Quote(entity.TableName) + " WHERE " + EntityInfo.Quote(key.DbColumnName) + " = @p0 LIMIT 1";
            Ado.Read(sql, new[] { KeyParameter(key, keyValue, "@p0") }, r => found = entity.Create<T>(r));
            return found;
        }

        /// <summary>
        /// 表的总行数
        /// </summary>
        internal int CountRows<T>() where T : class, new()
        {
            // COUNT(*) ignores conditions. SugarQueryable uses it only when there are no Where
            // filters and no Take.
            return Convert.ToInt32(Ado.GetScalar("SELECT COUNT(*) FROM " + EntityInfo.Quote(EntityInfo.Get(typeof(T)).TableName)));
        }

        /// <summary>
        /// 主键值按主键属性的类型转换后作为参数
        /// </summary>
        internal static SugarParameter KeyParameter(EntityColumnInfo key, object keyValue, string name)
        {
            // The key passes through FromDbValue with the key property's type and then through
            // ToDbValue, the same conversion that inserted values go through.
            return new SugarParameter(name, EntityInfo.ToDbValue(EntityInfo.FromDbValue(keyValue, key.Property.PropertyType)));
        }

        #endregion
    }
}

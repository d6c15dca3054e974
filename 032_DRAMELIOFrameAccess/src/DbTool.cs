/*
 * Creates missing SQLite tables and adds missing columns so the schema matches entity classes
 * found by reflection. Each update method loads the DRAMELIO.Frame.Access assembly and picks the
 * types whose direct base class is UserDbContext or ServerDbContext. It then maps the first
 * generic argument of that base to the table name in its SugarTable attribute. Tables that don't
 * exist are built from the entity through CodeFirst. Tables that already existed then go through
 * AddFieldWhenNotExist, which adds columns for marked properties the table lacks, after the table
 * info cache has been cleared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DRAMELIO.Frame.Base.Info;
using DRAMELIO.Frame.Base.Log;
using DRAMELIO.Frame.Base.Map;
using DRAMELIO.Frame.Data;

namespace DRAMELIO.Frame.Access
{
    /// <summary>
    /// 数据表创建和更新工具
    /// </summary>
    public class DbTool
    {
        /// <summary>
        /// 更新系统用户数据库
        /// </summary>
        public static void UpdateUserDb()
        {
            //记录数据表名和对象的关系
            Dictionary<string, Type> tabletypedic = new Dictionary<string, Type>();
            //记录执行创建的数据表名
            List<string> createTables = new List<string>();
            //根据名称加载指定程序集
            Assembly ass = Assembly.Load("DRAMELIO.Frame.Access");

            //筛选所有继承自UserDbContext的类型
            List<Type> ents = ass.GetTypes().Where(v => v.BaseType.Name.Split('`')[0].Equals(nameof(UserDbContext<object>), StringComparison.OrdinalIgnoreCase)).ToList();

            // Only each type's immediate base name is compared, with its generic suffix cut off.
            // For example, DataManager's base name UserDbContext`1 becomes UserDbContext and
            // matches, but a class deriving from DataManager does not.
            foreach (var instance in ents)
            {
                //判断当前类型的基类是否是泛型类
                if (!instance.BaseType.IsGenericType)
                {
                    // A non-generic base that happens to carry the same name supplies no entity
                    // type, so it is skipped.
                    continue;
                }
                //获取对象类型参数实体
                var entities = instance.BaseType.GetGenericArguments();
                if (entities.Length < 1)
                {
                    continue;
                }
                //当前数据表实体类型
                Type entity = entities[0];

                //获取实体特性
                object[] objs = entity.GetCustomAttributes(true);
                // Only the first SugarTable attribute found counts, and an entity without one is
                // never registered, so no table is created or extended for it.
                foreach (var obj in objs)
                {
                    if (!(obj is SugarTable table))
                    {
                        continue;
                    }
                    // Table names must be unique across the scanned context types. Dictionary.Add
                    // throws on a repeated name, which ends the update before any database work
                    // starts.
                    tabletypedic.Add(table.TableName, entity);
                    break;
                }
            }

            //配置系统用户数据库对象
            var connectionconfig = new ConnectionConfig
            {
                ConnectionString = AppInfo.UserDbConnectionStr,
                DbType = DbType.Sqlite,
                InitKeyType = InitKeyType.Attribute,
                IsAutoCloseConnection = true
            };
            // The client opens and closes the connection around each command because
            // IsAutoCloseConnection is set. Keys come from the entities' attributes.
            var db = new SqlSugarClient(connectionconfig);

            //遍历当前所有的数据表如果不存则构建
            foreach (var key in tabletypedic)
            {
                // The true argument is SqlSugar's cache flag, so the existence check may use
                // cached table information.
                if (db.DbMaintenance.IsAnyTable(key.Key, true))
                {
                    continue;
                }
                //如果表不存则创建
                db.CodeFirst.InitTables(key.Value);
                // Newly created tables are recorded here, because their columns already come from
                // the full entity and they need no column pass.
                createTables.Add(key.Key);
            }
            //清除数据表信息缓存
            db.DbMaintenance.ClearTableInfoCache();

            //遍历当前所有的数据表如果已经存在但是对象已经做了成员增加则自动添加到原始数据表
            foreach (var key in tabletypedic)
            {
                if (createTables.Contains(key.Key))
                {
                    continue;
                }
                // The cache is cleared just above, so the column checks for existing tables don't
                // use table information cached before the creates.
                AddFieldWhenNotExist(db, key.Key, key.Value);
            }
        }

        /// <summary>
        /// 更新系统临时数据库和数据库文件
        /// </summary>
        /// <param name="dbPath">数据库文件路径，为空时使用默认连接</param>
        public static void UpdateServerDb(string dbPath = "")
        {
            //记录数据表名和对象的关系
            Dictionary<string, Type> tabletypedic = new Dictionary<string, Type>();
            //记录执行创建的数据表名
            List<string> createTables = new List<string>();
            //根据名称加载指定程序集
            Assembly ass = Assembly.Load("DRAMELIO.Frame.Access");

            //筛选所有继承自ServerDbContext的类型
            List<Type> ents = ass.GetTypes().Where(v => v.BaseType.Name.Split('`')[0].Equals(nameof(ServerDbContext<object>), StringComparison.OrdinalIgnoreCase)).ToList();

            foreach (var instance in ents)
            {
                //判断当前类型的基类是否是泛型类
                if (!instance.BaseType.IsGenericType)
                {
                    continue;
                }
                //获取对象类型参数实体
                var entities = instance.BaseType.GetGenericArguments();
                if (entities.Length < 1)
                {
                    continue;
                }
                //当前数据表实体类型
                Type entity = entities[0];

                //获取实体特性
                object[] objs = entity.GetCustomAttributes(true);
                foreach (var obj in objs)
                {
                    if (!(obj is SugarTable table))
                    {
                        continue;
                    }
                    tabletypedic.Add(table.TableName, entity);
                    break;
                }
            }

            //配置系统用户数据库对象,如果传入的参数为空则采用默认配置数据库链接字符串，否则使用传入的
            var connectionconfig = new ConnectionConfig
            {
                ConnectionString = !string.IsNullOrWhiteSpace(dbPath) ? $"Data Source={dbPath};Version=3;Pooling = true" : AppInfo.LocalConnectionStr,
                DbType = DbType.Sqlite,
                InitKeyType = InitKeyType.Attribute,
                IsAutoCloseConnection = true
            };
            // A non-blank dbPath becomes a file connection string: dbPath data.db gives Data
            // Source=data.db;Version=3;Pooling = true. A null, empty or whitespace path falls back
            // to AppInfo.LocalConnectionStr.
            var db = new SqlSugarClient(connectionconfig);

            //遍历当前所有的数据表如果不存则构建
            foreach (var key in tabletypedic)
            {
                // Unlike the user database pass, the existence check here passes false for the
                // cache flag.
                if (db.DbMaintenance.IsAnyTable(key.Key, false))
                {
                    continue;
                }
                //如果表不存则创建
                db.CodeFirst.InitTables(key.Value);
                createTables.Add(key.Key);
            }
            //清除数据表信息缓存
            db.DbMaintenance.ClearTableInfoCache();

            //遍历当前所有的数据表如果已经存在但是对象已经做了成员增加则自动添加到原始数据表
            foreach (var key in tabletypedic)
            {
                if (createTables.Contains(key.Key))
                {
                    continue;
                }
                AddFieldWhenNotExist(db, key.Key, key.Value);
            }
        }

        /// <summary>
        /// 以默认连接方式更新服务数据库
        /// </summary>
        public static void UpdateServerDb()
        {
            // Same as UpdateServerDb with a blank path, so the connection comes from
            // AppInfo.LocalConnectionStr.
            UpdateServerDb("");
        }

        /// <summary>
        /// 数据表缺失字段添加
        /// </summary>
        /// <param name="db"></param>
        /// <param name="tableName"></param>
        /// <param name="entity"></param>
        private static void AddFieldWhenNotExist(SqlSugarClient db, string tableName, Type entity)
        {
            SugarColumn colunmInstance = default;
            //获取对象有哪些成员
            var properties = entity.GetProperties();
            //遍历所有成员，和当前数据库字段名比对
            foreach (var prop in properties)
            {
                try
                {
                    // Only a property's first custom attribute is inspected. The property is
                    // handled only when that attribute is a SugarColumn that is not ignored and
                    // has a non-blank ColumnName, and the column is then looked up in the table. A
                    // property whose SugarColumn comes second, or that has no ColumnName, is never
                    // added.
                    object[] objs = prop.GetCustomAttributes(true);
                    //如果当前数据表存在当前成员字段则跳过不处理
                    if (!(objs.Length < 1 || (colunmInstance = (objs[0] as SugarColumn)) == null || colunmInstance.IsIgnore || string.IsNullOrWhiteSpace(colunmInstance.ColumnName)) && !db.DbMaintenance.IsAnyColumn(tableName, colunmInstance.ColumnName))
                    {
                        // The new column's definition is copied field by field from the
                        // SugarColumn attribute.
                        DbColumnInfo dbColumn = new DbColumnInfo
                        {
                            TableName = tableName,

                            DbColumnName = colunmInstance.ColumnName,
                            IsPrimarykey = colunmInstance.IsPrimaryKey,
                            DataType = colunmInstance.ColumnDataType,
                            Length = colunmInstance.Length,
                            ColumnDescription = colunmInstance.ColumnDescription,
                            IsNullable = colunmInstance.IsNullable,
                            IsIdentity = colunmInstance.IsIdentity,
                            DecimalDigits = colunmInstance.DecimalDigits
                        };
                        db.DbMaintenance.AddColumn(tableName, dbColumn);
                    }
                }
                catch (Exception ex)
                {
                    // A failure is logged with the table and property name, and the loop moves on,
                    // so one bad column doesn't stop the remaining ones.
                    LogHelper.Error("表[" + tableName + "]字段" + prop.Name + "添加失败", ex, "Error");
                }
            }
        }
    }
}

/*
 * Base data-access class for one entity type over SQLite. The constructor opens a SqlSugarClient
 * on the given file, or on the application's default connection string when the path is blank, and
 * installs a debug logging callback. Each query and write method forwards to a new queryable or
 * builder on Db and runs it at once, and writes return true when at least one row changed. Most
 * methods are virtual so that derived classes can replace them.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using DRAMELIO.Frame.Base.Info;
using DRAMELIO.Frame.Base.Log;
using DRAMELIO.Frame.Data;

namespace DRAMELIO.Frame.Access
{
    /// <summary>
    /// 数据库操作基类
    /// <para>所对应数据库类型为SQLite数据库，操作的数据库为检查方案数据库（检查方案、规则、字典），也可指定其他数据库文件</para>
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class ServerDbContext<T> where T : class, new()
    {
        /// <summary>
        /// sqlsugar数据库操作对象
        /// </summary>
        public SqlSugarClient Db;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="dbPath">数据库文件路径，为空时连接到检查方案数据库</param>
        public ServerDbContext(string dbPath)
        {
            //连接字符串和DbTool.UpdateServerDb一致
            Db = new SqlSugarClient(new ConnectionConfig
            {
                ConnectionString = !string.IsNullOrWhiteSpace(dbPath) ? $"Data Source={dbPath};Version=3;Pooling = true" : AppInfo.LocalConnectionStr,
                DbType = DbType.Sqlite,
                InitKeyType = InitKeyType.Attribute,
                IsAutoCloseConnection = true
            });
            // Each parameter name in the SQL text is replaced with its value, and string values
            // are wrapped in backticks. Example: WHERE "Name" = @p0 with @p0 set to abc is logged
            // as WHERE "Name" = `abc`.
            Db.Aop.OnLogExecuting = (sql, pars) =>
            {
                foreach (var par in pars)
                {
                    string p = "";
                    if (par.DbType == System.Data.DbType.String) p = "`";
                    sql = sql.Replace(par.ParameterName, $"{p}{par.Value}{p}");
                }
                // Only the local copy of the string changes, so the executed SQL still uses
                // parameters.
                LogHelper.Debug(sql, "Debug");
            };
        }

        #region 查询

        /// <summary>
        /// 获取当前数据对象所有的数据集合
        /// </summary>
        public virtual List<T> GetList()
        {
            return Db.Queryable<T>().ToList();
        }

        /// <summary>
        /// 按行过滤获取数据集合
        /// </summary>
        /// <param name="expression">lambda表达式</param>
        public List<T> GetList(Expression<Func<T, bool>> expression)
        {
            return Db.Queryable<T>().Where(expression).ToList();
        }

        /// <summary>
        /// 根据传入的主键值查询数据对象
        /// </summary>
        /// <param name="id">主键的值</param>
        public T GetById(dynamic id)
        {
            // Casting to object keeps InSingle statically bound. Returns null when no row has the
            // key.
            return Db.Queryable<T>().InSingle((object)id);
        }

        /// <summary>
        /// 根据传入的lambda表达式过滤获取符合条件的数据对象
        /// </summary>
        public virtual T GetSingle(Expression<Func<T, bool>> expression)
        {
            // Throws InvalidOperationException when more than one row matches and returns null
            // when none does.
            return Db.Queryable<T>().Single(expression);
        }

        #endregion

        #region 插入、更新、删除

        /// <summary>
        /// 插入
        /// </summary>
        /// <param name="insertObj">插入对象数据</param>
        /// <returns>执行成功返回true</returns>
        public virtual bool Insert(T insertObj)
        {
            return Db.Insertable(insertObj).ExecuteCommand() > 0;
        }

        /// <summary>
        /// 插入（集合）
        /// </summary>
        /// <param name="entityArray">插入对象集合</param>
        /// <returns>执行成功返回true</returns>
        public virtual bool Insert(List<T> entityArray)
        {
            // Several entities are inserted in one transaction, and null entries are skipped.
            return Db.Insertable(entityArray).ExecuteCommand() > 0;
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="updateObject">更新对象数据</param>
        /// <returns>执行成功返回true</returns>
        public virtual bool Update(T updateObject)
        {
            // Returns false when no row has the entity's key values, and throws when the entity
            // type has no primary key.
            return Db.Updateable(updateObject).ExecuteCommand() > 0;
        }

        /// <summary>
        /// 根据传入的lambda表达式过滤的数据进行删除操作
        /// </summary>
        /// <param name="expression">lambda表达式</param>
        public virtual bool Delete(Expression<Func<T, bool>> expression)
        {
            // The condition is evaluated in memory against loaded entities.
            return Db.Deleteable(expression).ExecuteCommand() > 0;
        }

        /// <summary>
        /// 根据传入值删除数据，值为集合时删除其中每个主键
        /// </summary>
        /// <param name="primaryKeyValue">主键的值</param>
        public virtual bool DeleteById(dynamic primaryKeyValue)
        {
            // A collection that is not a string or byte array deletes one key per element.
            return Db.Deleteable<T>((object)primaryKeyValue).ExecuteCommand() > 0;
        }

        /// <summary>
        /// 批量删除（主键数组形式）
        /// </summary>
        /// <param name="primaryKeyValues">主键的值数组</param>
        public virtual bool DeleteByIds(string[] primaryKeyValues)
        {
            // string[] converts to object[] through array covariance, so this binds to the
            // object[] overload and each string is one key.
            return Db.Deleteable<T>(primaryKeyValues).ExecuteCommand() > 0;
        }

        #endregion
    }
}

/*
 * Gives CRUD, paging and count access to entity type T in a temporary SQLite database through
 * SqlSugar, at AppInfo.TempDbConnectionStr by default or at a connection string passed to the
 * second constructor. Reads, inserts and deletes go through a SimpleClient built on Db for each
 * call, while the update methods call Db.Updateable directly and turn the affected-row count into
 * a bool. Executed SQL is written to the debug log with parameter values inlined.
 */
using DRAMELIO.Frame.Base.Info;
using DRAMELIO.Frame.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DRAMELIO.Frame.Access
{
    /// <summary>
    /// 操作临时数据库（SQLite）
    /// </summary>
    public class TempDbContext<T> where T : class, new()
    {
        public SqlSugarClient Db;

        public TempDbContext()
        {
            Db = new SqlSugarClient(new ConnectionConfig
            {
                ConnectionString = AppInfo.TempDbConnectionStr,
                DbType = DbType.SQLite,
                InitKeyType = InitKeyType.Attribute,
                IsAutoCloseConnection = true,
            });
            // Rewrites only the local sql string, replacing each parameter name with its value and
            // backticks around strings, then logs the fully substituted text once per statement;
            // the executed command keeps its real parameters.
            Db.Aop.OnLogExecuting = (sql, pars) =>
            {
                foreach (var par in pars)
                {
                    var empty = "";
                    if (par.DbType == System.Data.DbType.String)
                        empty = "`";
                    sql = sql.Replace(par.ParameterName, $"{empty}{par.Value}{empty}");
                }
                Base.Log.LogHelper.Debug(sql, "Debug");
            };
        }

        /// <summary>
        /// 连接到指定的SQLite数据库（完整连接字符串）
        /// </summary>
        /// <param name="connectionString">连接字符串</param>
        public TempDbContext(string connectionString) : this()
        {
            // Runs after the parameterless constructor, so the logging hook and other settings
            // stay in place and only the connection string of the client's current configuration
            // is replaced.
            Db.CurrentConnectionConfig.ConnectionString = connectionString;
        }

        /// <summary>
        /// A new SimpleClient per access, all sharing Db, so a connection string set by the second
        /// constructor applies to every call.
        /// </summary>
        public SimpleClient<T> CurrentDb { get { return new SimpleClient<T>(Db); } }

        public virtual List<T> GetList()
        {
            return CurrentDb.GetList();
        }

        public List<T> GetList(System.Linq.Expressions.Expression<Func<T, bool>> expression)
        {
            return CurrentDb.GetList(expression);
        }

        public T GetById(dynamic id)
        {
            return CurrentDb.GetById(id);
        }

        public virtual T GetSingle(System.Linq.Expressions.Expression<Func<T, bool>> expression)
        {
            return CurrentDb.GetSingle(expression);
        }

        public List<T> GetPageList(System.Linq.Expressions.Expression<Func<T, bool>> expression, PageModel pageModel)
        {
            return CurrentDb.GetPageList(expression, pageModel);
        }

        public virtual int Count(System.Linq.Expressions.Expression<Func<T, bool>> expression)
        {
            return CurrentDb.Count(expression);
        }

        public virtual bool Delete(System.Linq.Expressions.Expression<Func<T, bool>> expression)
        {
            return CurrentDb.Delete(expression);
        }

        public virtual bool DeleteById(dynamic id)
        {
            return CurrentDb.DeleteById(id);
        }

        public virtual bool DeleteByIds(object[] ids)
        {
            return CurrentDb.DeleteByIds(ids);
        }

        public virtual bool Insert(T entity)
        {
            return CurrentDb.Insert(entity);
        }

        public virtual bool Insert(T[] entityArray)
        {
            return CurrentDb.InsertRange(entityArray);
        }

        public virtual bool Insert(List<T> entityArray)
        {
            return CurrentDb.InsertRange(entityArray);
        }

        public virtual int InsertReturnIdentity(T entity)
        {
            return CurrentDb.InsertReturnIdentity(entity);
        }

        public bool Update(T updateObject)
        {
            // Returns true only when ExecuteCommand reports a positive affected-row count, so an
            // object whose key matches no row gives false.
            return Db.Updateable(updateObject).ExecuteCommand() > 0;
        }

        public bool UpdateRange(T[] updateObjects)
        {
            // For a batch, any positive count gives true, even if fewer rows changed than objects
            // were passed.
            return Db.Updateable(updateObjects).ExecuteCommand() > 0;
        }

        public bool UpdateRange(List<T> updateObjects)
        {
            return Db.Updateable(updateObjects).ExecuteCommand() > 0;
        }



    }
}

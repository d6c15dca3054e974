/*
 * Gives CRUD, paging and count access to entity type T in the log SQLite database through
 * SqlSugar, with each method forwarding to a SimpleClient built over the shared Db client. The
 * constructor sets up the connection and a hook that prints SQL with parameter values inlined to
 * the console. GetListBigData adds paged reading and forced garbage collection on top of
 * GetPageList, using a row count supplied by the caller to choose between paging and a single
 * query.
 */
using DRAMELIO.Frame.Base.Info;
using DRAMELIO.Frame.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DRAMELIO.Frame.Access
{
    public class LogDbContext<T> where T:class,new()
    {
        public SqlSugarClient Db;

        /// <summary>
        /// Builds a new SimpleClient over Db on every access, so all forwarding methods below share
        /// Db's connection settings and hook.
        /// </summary>
        public SimpleClient<T> CurrentDb { get { return new SimpleClient<T>(Db); } }

        public LogDbContext()
        {
            // IsAutoCloseConnection opens and closes the connection around each operation, and
            // InitKeyType.Attribute takes key and identity columns from attributes on T.
            Db = new SqlSugarClient(new ConnectionConfig
            {
                ConnectionString = AppInfo.LogDbConnectionStr,
                DbType = DbType.SQLite,
                InitKeyType = InitKeyType.Attribute,
                IsAutoCloseConnection = true,
            });
            // Only the local sql string is rewritten, so the text printed is for reading and the
            // executed command still uses real parameters; string values are wrapped in backticks,
            // and a line is printed after each single substitution.
            Db.Aop.OnLogExecuting = (sql, pars) =>
            {
                foreach (var par in pars)
                {
                    var empty = "";
                    if (par.DbType == System.Data.DbType.String)
                        empty = "`";
                    sql = sql.Replace(par.ParameterName, $"{empty}{par.Value}{empty}");
                    Console.WriteLine(sql);
                }
            };
        }

        public virtual List<T> GetList()
        {
            return CurrentDb.GetList();
        }

        public List<T> GetList(System.Linq.Expressions.Expression<Func<T, bool>> expression)
        {
            return CurrentDb.GetList(expression);
        }

        /// <summary>
        /// 获取大量日志数据
        /// </summary>
        /// <param name="expression">查询条件</param>
        /// <param name="pageThreshold">分页阈值</param>
        /// <param name="querySum">查询总数</param>
        /// <param name="pageSize">单页数量</param>
        public List<T> GetListBigData(System.Linq.Expressions.Expression<Func<T, bool>> expression, int querySum, int pageThreshold = 5000, int pageSize = 3000)
        {
            var result = new List<T>();
            // querySum only picks the strategy: above pageThreshold the rows are read page by
            // page, otherwise with one GetList call.
            if (querySum > pageThreshold)
            {
                int pageIndex = 1;
                // Stops on the first null or empty page, not at querySum; with 12000 matching rows
                // and default sizes, four pages of 3000 are added and page 5 ends the loop.
                while (true)
                {
                    var queryDatas = CurrentDb.GetPageList(expression, new PageModel { PageIndex = pageIndex, PageSize = pageSize });
                    if (queryDatas == null || queryDatas.Count < 1)
                        break;

                    result.AddRange(queryDatas);
                    pageIndex++;

                    //强制GC回收内存
                    if (result.Count % pageThreshold == 0)
                    {
                        // Fires only when the collected count is an exact multiple of
                        // pageThreshold: with defaults, counts 3000, 6000, 9000 and 12000 never
                        // trigger it, but 15000 does.
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                    }
                }
            }
            else
            {
                result = CurrentDb.GetList(expression);
            }

            // Compared with pageSize rather than pageThreshold, so a 4000-row request read by one
            // GetList call still forces a collection here.
            if (querySum > pageSize)
            {
                //强制GC回收内存
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }

            return result;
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

        public virtual bool Delete(T t)
        {
            return CurrentDb.Delete(t);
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

        public virtual bool Update(T obj)
        {
            return CurrentDb.Update(obj);
        }

        public virtual bool Update(T[] updateObjects)
        {
            return CurrentDb.UpdateRange(updateObjects);
        }


    }
}

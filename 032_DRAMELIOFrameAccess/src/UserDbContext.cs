/*
 * Gives one entity type T a full data-access layer over the user SQLite database named by
 * AppInfo.UserDbConnectionStr. The constructor builds the SqlSugarClient held in Db and hooks SQL
 * logging, and the query and write methods run through that client. CurrentDb wraps the same
 * client in a new SimpleClient on every read. Reads range from whole-table and filtered lists to
 * caller-driven paging and two loaders that fetch large results page by page, one of them in
 * parallel on copied contexts. Writes report success as at least one affected row, and the ByTran
 * methods roll back before rethrowing.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading.Tasks;
using DRAMELIO.Frame.Base.Info;
using DRAMELIO.Frame.Base.Log;
using DRAMELIO.Frame.Base.Map;
using DRAMELIO.Frame.Data;

namespace DRAMELIO.Frame.Access
{
    /// <summary>
    /// 数据库操作基类
    /// <para>继承该类可快速实现数据表在数据库的全部操作</para>
    /// <para>所对应数据库类型为SQLite数据库，操作的数据库为系统用户数据库，此数据库存放非固定的数据（例如检查方案，但是系统生成的检查报表就不在其中）
    /// 此数据库可以随程序转移而不变动，如果变动其中的数据将会丢失，所以整个程序文件夹的数据库和对象都是需要关联</para>
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class UserDbContext<T> where T : class, new()
    {
        /// <summary>
        /// sqlsugar数据库操作对象
        /// </summary>
        public SqlSugarClient Db;

        /// <summary>
        /// 构造函数，默认连接到设置的系统文件数据库
        /// <para>SQLite数据库</para>
        /// </summary>
        public UserDbContext()
        {
            // IsAutoCloseConnection makes SqlSugar open and close the connection around each
            // command. InitKeyType.Attribute takes primary keys and identity columns from T's
            // attributes.
            Db = new SqlSugarClient(new ConnectionConfig
            {
                ConnectionString = AppInfo.UserDbConnectionStr,
                DbType = DbType.Sqlite,
                InitKeyType = InitKeyType.Attribute,
                IsAutoCloseConnection = true
            });
            // Only the logged text changes, because sql is the lambda's own string and reassigning
            // it leaves the executed command and its parameters untouched. Each parameter name is
            // replaced by its value, and strings are wrapped in backticks. For example,
            // TaskID=@TaskID with the string 7 is logged as TaskID=`7`.
            Db.Aop.OnLogExecuting = (sql, pars) =>
            {
                foreach (var par in pars)
                {
                    string p = "";
                    if (par.DbType == System.Data.DbType.String) p = "`";
                    sql = sql.Replace(par.ParameterName, $"{p}{par.Value}{p}");
                }
                LogHelper.Debug(sql, "Debug");
            };
        }

        /// <summary>
        /// 获取简单数据库操作对象
        /// </summary>
        public SimpleClient<T> CurrentDb
        {
            // Every read of this property builds a new SimpleClient, and each one wraps this
            // instance's Db.
            get { return new SimpleClient<T>(Db); }
        }

        /// <summary>
        /// 如果当前数据表不存在，则主动创建一个
        /// </summary>
        private void InitTable()
        {
            string tableName = "";
            // The table name comes from the first SugarTable attribute on T. Without one the name
            // stays blank and the method returns before touching the database.
            object[] objs = typeof(T).GetCustomAttributes(true);
            foreach (var obj in objs)
            {
                if (!(obj is SugarTable table))
                {
                    continue;
                }
                tableName = table.TableName;
                break;
            }
            if (string.IsNullOrWhiteSpace(tableName))return;
            // Passing true lets the check use SqlSugar's cached table list. If the table is
            // missing, CodeFirst.InitTables creates it from T's mapping.
            if (!Db.DbMaintenance.IsAnyTable(tableName, true))
            {
                //表不存在，根据类型创建这张表
                Db.CodeFirst.InitTables(typeof(T));
            }
        }

        /// <summary>
        /// 获取当前数据表的总数据量
        /// </summary>
        /// <returns></returns>
        public virtual int Count()
        {
            // Counts every row of T's table in the database, with no filter.
            return Db.Queryable<T>().Count();
        }

        /// <summary>
        /// 统计符合条件的数量
        /// </summary>
        /// <param name="whereExpression"></param>
        /// <returns></returns>
        public virtual int Count(Expression<Func<T, bool>> whereExpression)
        {
            // The lambda is translated into the SQL WHERE clause, so only the count comes back,
            // not the rows.
            return Db.Queryable<T>().Where(whereExpression).Count();
        }

        /// <summary>
        /// 获取当前数据对象所有的数据集合
        /// </summary>
        /// <returns></returns>
        public virtual List<T> GetList()
        {
            // Loads the whole table in one query; GetListBigData and GetListByParallelAndPage
            // split large loads into pages instead.
            return Db.Queryable<T>().ToList();
        }

        /// <summary>
        /// 按行过滤获取数据集合
        /// <para>根据传入的lambda表达式过滤的数据全部查出并返回</para>
        /// </summary>
        /// <param name="expression">lambda表达式</param>
        /// <returns></returns>
        /// <example>
        /// var resultManager = new ResultManager();
        /// var list = resultManager.GetList(r => r.TaskID == taskId);
        /// </example>
        public List<T> GetList(Expression<Func<T, bool>> expression)
        {
            return Db.Queryable<T>().Where(expression).ToList();
        }

        /// <summary>
        /// 按行过滤，获取全部符合条件的数据集合
        /// <para>根据传入的lambda表达式过滤的数据全部查出并返回，采用并行分组查询以提高查询效率</para>
        /// </summary>
        /// <param name="pageSize">单任务分组集合行数</param>
        /// <param name="expression">lambda表达式</param>
        /// <param name="expressionBySelect">数据列表投影表达式</param>
        /// <returns>符合条件的数据集合</returns>
        public List<T> GetListByParallelAndPage(Expression<Func<T, bool>> expression, int pageSize = 20000, Expression<Func<T, T>> expressionBySelect = null)
        {
            // 当前满足条件的数据量
            int count = Db.Queryable<T>().Count(expression);

            //满足条件的数据量满页的数量
            int batchSize = (int)Math.Ceiling(1.0 * count / pageSize);

            //存储查询出的数据
            var list = new ConcurrentStack<T>();
            //创建并行中的每个任务
            Parallel.For(1, batchSize + 1, (pageIndex, loopState) =>
            {
                //根据当前通用数据库对象复制一个新对象，并不会影响原对象
                SqlSugarClient sqlsugarClient = Db.Utilities.CopyContext(false);

                //根据不同任务分页查询符合条件结果集，每个任务每次查询的行数为pageSize
                List<T> results = expressionBySelect == null ? sqlsugarClient.Queryable<T>().Where(expression).ToPageList(pageIndex, pageSize) :
                    sqlsugarClient.Queryable<T>().Where(expression).Select(expressionBySelect).ToPageList(pageIndex, pageSize);

                // Parallel.For runs one task per page index from 1 to batchSize, and each task
                // queries on its own context copied from Db. If expressionBySelect is given, each
                // page is projected through it. With 45000 matches and pageSize 20000, batchSize
                // is Ceiling(2.25) = 3 and the pages cover rows 1–20000, 20001–40000 and
                // 40001–45000. With 0 matches, batchSize is 0, no task runs and the list comes
                // back empty. An empty page adds nothing and skips the collection below.
                if (results == null || results.Count < 1) return;
                //将每个任务的查询结果插入并行存储中
                list.PushRange(results.ToArray());
                //根据满页数和分页数判断数据量是否大于10万
                if (batchSize * pageSize > 100000)
                {
                    //触发垃圾回收
                    GC.Collect();
                    // A collection is forced after each page once batchSize × pageSize exceeds
                    // 100000. Six pages of 20000 give 120000 and trigger it, while five give
                    // exactly 100000 and do not. The product is page capacity, so it can be larger
                    // than the real row count.
                    GC.WaitForPendingFinalizers();
                }
            });
            // 将并行存储中的数据转换为集合并反转顺序
            List<T> lt = list.ToList();
            // ConcurrentStack enumerates from the item pushed last, so reversing puts each page's
            // rows back in query order. The pages themselves follow the order in which their tasks
            // finished, which a parallel run does not tie to page order.
            lt.Reverse();
            return lt;
        }

        /// <summary>
        /// 获取当前数据库符合条件的前几行数据结果集
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>

        public virtual List<T> GetTopList(int count = 10)
        {
            // Take(count) becomes the SQL row limit. With no ordering given, which rows come back
            // is left to SQLite.
            return Db.Queryable<T>().Take(count).ToList();
        }

        /// <summary>
        /// 获取当前数据库的前几行数据结果集并根据传入的lambda表达式进行排序
        /// </summary>
        /// <param name="expression"> lambda表达式</param>
        /// <param name="count">限制数据量</param>
        /// <returns></returns>
        public virtual List<T> GetTopList(Expression<Func<T, object>> expression, int count = 10)
        {
            // Rows are ordered ascending by whatever the expression selects, and at most count of
            // them are returned.
            return Db.Queryable<T>().Take(count).OrderBy(expression, OrderByType.Asc).ToList();
        }

        /// <summary>
        /// 根据传入的主键值查询数据对象
        /// </summary>
        /// <param name="id">主键的值</param>
        /// <returns>要查询的数据对象</returns>
        /// <example>
        /// var taskinfoManager = new TaskinfoManager();
        /// var object = taskinfoManager.GetById("序列号");
        /// </example>
        public T GetById(dynamic id)
        {
            // Because id is dynamic, the InSingle overload is bound at run time from the value's
            // actual type. The lookup matches T's primary key.
            return Db.Queryable<T>().InSingle(id);
        }

        /// <summary>
        /// 根据传入的lambda表达式过滤获取符合条件的数据对象
        /// </summary>
        /// <param name="expression"></param>
        /// <returns></returns>
        /// <example>
        /// var taskinfoManager = new TaskinfoManager();
        /// var object = taskinfoManager.GetSingle(r => r.TaskID == taskId);
        /// </example>
        public virtual T GetSingle(Expression<Func<T, bool>> expression)
        {
            return Db.Queryable<T>().Single(expression);
        }

        /// <summary>
        /// 根据传入的lambda表达式过滤获取所有符合条件的数据集合
        /// <para>根据传入的lambda表达式过滤的数据，数据量超过阈值时分页查询并返回</para>
        /// </summary>
        /// <param name="expression"></param>
        /// <param name="querySum">当前表数据总量</param>
        /// <param name="pageThreshold">触发分页查询数据量阈值</param>
        /// <param name="pageSize">分页数量</param>
        /// <returns></returns>
        public List<T> GetListBigData(Expression<Func<T, bool>> expression, int querySum, int pageThreshold = 5000, int pageSize = 3000)
        {

            // Whether to page depends on the caller's querySum, not on a count made here. With the
            // defaults, querySum 12000 exceeds 5000, so rows are fetched in pages of 3000. With
            // querySum 4000, the filtered rows come back in a single query.
            List<T> results = new List<T>();
            //判断当前结果集是否需要分页
            if (querySum > pageThreshold)
            {
                //当前查询页
                int currentPageIndex = 1;
                // The loop ends only on an empty page, so one extra query follows the last page
                // with data. For example, 12000 rows take four full pages and then a fifth, empty
                // one.
                while (true)
                {
                    int recordCount = 0;
                    //根据传入的lambda表达式过滤的数据，分页查询并返回 
                    List<T> list = Db.Queryable<T>().Where(expression).ToPageList(currentPageIndex, pageSize, ref recordCount);
                    //当前页没有数据则结束查询
                    if (list == null || list.Count < 1)
                    {
                        break;
                    }
                    results.AddRange(list);

                    //累加分页页数
                    currentPageIndex++;

                    //结果集数量达到阈值的整数倍时回收内存
                    if (results.Count % pageThreshold == 0)
                    {
                        //触发垃圾回收
                        GC.Collect();
                        // With pageSize 3000 and pageThreshold 5000, the running total goes 3000,
                        // 6000, 9000, 12000, 15000. Only 15000 is a multiple of 5000, so the first
                        // forced collection comes after page 5.
                        GC.WaitForPendingFinalizers();
                    }
                }
            }
            else
            {
                //不分页直接返回结果
                results = Db.Queryable<T>().Where(expression).ToList();
            }

            //数据总量大于分页数量时回收内存
            if (querySum > pageSize)
            {
                //触发垃圾回收
                GC.Collect();
                // This test is separate and uses pageSize. So querySum 4000 loads unpaged yet
                // still forces a collection, while querySum 2000 does not.
                GC.WaitForPendingFinalizers();
            }
            return results;
        }


        /// <summary>
        /// 查询结果集并返回结果分页信息
        /// </summary>
        /// <param name="expression">lambda过滤表达式</param>
        /// <param name="pageModel">分页信息</param>
        /// <returns>结果集</returns>
        public List<T> GetPageList(Expression<Func<T, bool>> expression, PageModel pageModel)
        {
            // ToPageList fills both counters through ref: the filtered row count and the number of
            // pages at pageModel.PageSize. For example, 45 matching rows with PageSize 20 give
            // TotalCount 45 and TotalPage 3.
            int totalCount = 0;
            int totalPage = 0;

            //根据lambda表达式过滤集合，并根据传入的分页条件返回的分页结果
            var s = Db.Queryable<T>().Where(expression).ToPageList(pageModel.PageIndex, pageModel.PageSize, ref totalCount, ref totalPage);

            //将分页条件填充到引用入参
            pageModel.TotalCount = totalCount;
            // The totals are written into the caller's pageModel object, so after the call it
            // carries the request and the result counts together.
            pageModel.TotalPage = totalPage;
            return s;
        }

        /// <summary>
        /// 插入
        /// </summary>
        /// <param name="insertObj">插入对象数据</param>
        /// <returns>执行成功返回插入行true；执行失败返回0（false）</returns>
        public virtual bool Insert(T insertObj)
        {
            // ExecuteCommand returns the affected row count, and any count above zero is reported
            // as true.
            return Db.Insertable(insertObj).ExecuteCommand() > 0;
        }

        /// <summary>
        /// 插入并获取主键
        /// </summary>
        /// <param name="insertObj"></param>
        /// <returns>执行成功插入的主键；执行失败返回0</returns>
        public virtual int InsertReturnIdentity(T insertObj)
        {
            // Returns the identity value generated for the inserted row, as an int.
            return Db.Insertable(insertObj).ExecuteReturnIdentity();
        }

        /// <summary>
        /// 插入（数组）
        /// </summary>
        /// <param name="insertObjs">插入对象数组数据</param>
        /// <returns>执行成功返回插入行true；执行失败返回0（false）</returns>
        public virtual bool Insert(T[] insertObjs)
        {
            // The whole array goes through one Insertable call, so true means at least one row
            // went in, not that every row did.
            return Db.Insertable(insertObjs).ExecuteCommand() > 0;
        }

        /// <summary>
        /// 插入（集合）并采用批量插入
        /// </summary>
        /// <param name="entityArray">集合插入对象集合数据</param>
        /// <returns>执行成功返回插入行true；执行失败返回0（false）</returns>
        public virtual bool Insert(List<T> entityArray)
        {
            // As with the array overload, the list is sent in one Insertable call and any positive
            // row count gives true.
            return Db.Insertable(entityArray).ExecuteCommand() > 0;
        }

        /// <summary>
        /// 通过事务插入（集合）
        /// </summary>
        /// <param name="entityArray">集合插入对象集合数据</param>
        /// <returns>执行成功返回插入行true；执行失败返回0（false）</returns>
        public virtual bool InsertByTran(List<T> entityArray)
        {
            // Begin, insert and commit all use the same Db client, so the transaction covers
            // exactly this one insert command.
            try
            {
                //开启事务
                Db.Ado.BeginTran();

                //进行插入操作
                bool isSuccess = Db.Insertable(entityArray).ExecuteCommand() > 0;

                //事务提交
                Db.Ado.CommitTran();
                // The commit also runs when no row was affected; false is then returned and
                // nothing is rolled back.
                return isSuccess;
            }
            catch (Exception ex)
            {
                // Rolling back undoes any rows of this list already written before the exception
                // reaches the caller.
                Db.Ado.RollbackTran();
                throw ex;
            }
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="updateObject">更新对象数据</param>
        /// <returns>执行成功返回true；执行失败返回0（false）</returns>
        public virtual bool Update(T updateObject)
        {
            // Updateable matches the row by T's primary key and writes the object's mapped
            // columns. True means at least one row changed.
            return Db.Updateable(updateObject).ExecuteCommand() > 0;
        }

        /// <summary>
        /// 更新（数组）
        /// </summary>
        /// <param name="updateObjects">更新对象数组数据</param>
        /// <returns>执行成功返回true；执行失败返回0（false）</returns>
        public virtual bool Update(T[] updateObjects)
        {
            // All array items go in one Updateable call; true means at least one row changed, not
            // all.
            return Db.Updateable(updateObjects).ExecuteCommand() > 0;
        }

        /// <summary>
        /// 通过事务更新（集合）
        /// </summary>
        /// <param name="updateObjects">集合插入集合数据</param>
        /// <returns>执行成功返回true；执行失败返回0（false）</returns>
        public virtual bool UpdateByTran(List<T> updateObjects)
        {
            // The transaction spans only this update command on the shared Db client.
            try
            {
                //开启事务
                Db.Ado.BeginTran();

                //进行更新操作
                bool isSuccess = Db.Updateable(updateObjects).ExecuteCommand() > 0;

                //事务提交
                Db.Ado.CommitTran();
                // The commit also runs when no row changed, and false is returned without a
                // rollback.
                return isSuccess;
            }
            catch (Exception ex)
            {
                // The rollback discards any partial update before the exception propagates.
                Db.Ado.RollbackTran();
                throw ex;
            }
        }

        /// <summary>
        /// 更新（集合）并采用批量更新策略（耗时，数据量较大的情景下不适用）
        /// </summary>
        /// <param name="updateObjects"></param>
        /// <returns></returns>
        public virtual bool Update(List<T> updateObjects)
        {
            // This is the same single Updateable call as the array overload, with the same any-row
            // success rule.
            return Db.Updateable(updateObjects).ExecuteCommand() > 0;
        }

        /// <summary>
        /// 删除指定对象数据
        /// </summary>
        /// <param name="deleteObj">删除对象数据</param>
        /// <returns>执行成功返回true；执行失败返回0（false）</returns>
        public virtual bool Delete(T deleteObj)
        {
            // The row to delete is matched by the object's primary key value.
            return Db.Deleteable(deleteObj).ExecuteCommand() > 0;
        }

        /// <summary>
        /// 删除指定集合数据
        /// </summary>
        /// <param name="deleteObjs">删除集合数据</param>
        /// <returns>执行成功返回true；执行失败返回0（false）</returns>
        public virtual bool Delete(List<T> deleteObjs)
        {
            // One Deleteable call removes every listed object, and true means at least one row
            // went.
            return Db.Deleteable(deleteObjs).ExecuteCommand() > 0;
        }

        /// <summary>
        /// 根据传入的lambda表达式过滤的数据进行删除操作
        /// </summary>
        /// <param name="expression">lambda表达式</param>
        /// <returns>执行成功返回true；执行失败返回0（false）</returns>
        public virtual bool Delete(Expression<Func<T, bool>> expression)
        {
            // The lambda becomes the DELETE's WHERE clause, so every matching row is removed. True
            // means at least one was.
            return Db.Deleteable(expression).ExecuteCommand() > 0;
        }

        /// <summary>
        /// 根据传入值删除数据
        /// </summary>
        /// <param name="primaryKeyValue">主键的值</param>
        /// <returns>执行成功返回true；执行失败返回0（false）</returns>
        public virtual bool DeleteById(dynamic primaryKeyValue)
        {
            // primaryKeyValue is dynamic, so the Deleteable overload is chosen at run time from
            // the value's actual type.
            return Db.Deleteable<T>(primaryKeyValue).ExecuteCommand() > 0;
        }

        /// <summary>
        /// 批量删除（主键数组形式）
        /// </summary>
        /// <param name="primaryKeyValues">主键的值数组</param>
        /// <returns>执行成功返回true；执行失败返回0（false）</returns>
        public virtual bool DeleteByIds(string[] primaryKeyValues)
        {
            // Each string is matched against T's primary key, and the result is true once any row
            // is removed.
            return Db.Deleteable<T>(primaryKeyValues).ExecuteCommand() > 0;
        }
    }
}

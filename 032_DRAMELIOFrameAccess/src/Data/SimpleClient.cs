/*
 * Wraps a SqlSugarClient with single-table shortcuts for one entity type. Each method builds a
 * fresh query, insert, update or delete object from Context and runs it at once. Write methods
 * turn the affected-row count into a bool that is true when at least one row changed. Because
 * Context is settable, replacing it sends every later call to the new database object.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace DRAMELIO.Frame.Data
{
    /// <summary>
    /// 单表的常用操作
    /// </summary>
    public class SimpleClient<T> where T : class, new()
    {
        /// <summary>
        /// 数据库操作对象
        /// </summary>
        public SqlSugarClient Context { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public SimpleClient(SqlSugarClient context)
        {
            Context = context;
        }

        #region 查询

        /// <summary>
        /// 全部数据
        /// </summary>
        public List<T> GetList()
        {
            return Context.Queryable<T>().ToList();
        }

        /// <summary>
        /// 符合条件的数据
        /// </summary>
        public List<T> GetList(Expression<Func<T, bool>> whereExpression)
        {
            return Context.Queryable<T>().Where(whereExpression).ToList();
        }

        /// <summary>
        /// 按主键查询
        /// </summary>
        public T GetById(dynamic id)
        {
            // Casting to object keeps the call statically bound. InSingle looks the row up by
            // primary key and returns null when no row has that key.
            return Context.Queryable<T>().InSingle((object)id);
        }

        /// <summary>
        /// 符合条件的唯一一行
        /// </summary>
        public T GetSingle(Expression<Func<T, bool>> whereExpression)
        {
            // Throws InvalidOperationException when more than one row matches and returns null
            // when none does.
            return Context.Queryable<T>().Single(whereExpression);
        }

        /// <summary>
        /// 分页查询，总行数和总页数填入分页信息
        /// </summary>
        public List<T> GetPageList(Expression<Func<T, bool>> whereExpression, PageModel page)
        {
            int totalCount = 0;
            int totalPage = 0;
            // The total count and page count cover every matching row before the page is sliced,
            // and page must not be null. Example: 23 rows with PageSize 10 give TotalCount 23 and
            // TotalPage 3, and PageIndex 3 returns rows 21 to 23.
            List<T> list = Context.Queryable<T>().Where(whereExpression).ToPageList(page.PageIndex, page.PageSize, ref totalCount, ref totalPage);
            page.TotalCount = totalCount;
            page.TotalPage = totalPage;
            return list;
        }

        /// <summary>
        /// 符合条件的行数
        /// </summary>
        public int Count(Expression<Func<T, bool>> whereExpression)
        {
            return Context.Queryable<T>().Where(whereExpression).Count();
        }

        #endregion

        #region 插入、更新、删除

        /// <summary>
        /// 插入
        /// </summary>
        public bool Insert(T insertObj)
        {
            // A null entity is filtered out by Insertable, which leaves zero rows and returns
            // false.
            return Context.Insertable(insertObj).ExecuteCommand() > 0;
        }

        /// <summary>
        /// 插入并返回自增主键
        /// </summary>
        public int InsertReturnIdentity(T insertObj)
        {
            // Returns the rowid SQLite assigned, or 0 for a null entity.
            return Context.Insertable(insertObj).ExecuteReturnIdentity();
        }

        /// <summary>
        /// 插入数组
        /// </summary>
        public bool InsertRange(T[] insertObjs)
        {
            // All rows go in one transaction. The result is true when the summed insert count is
            // positive.
            return Context.Insertable(insertObjs).ExecuteCommand() > 0;
        }

        /// <summary>
        /// 插入集合
        /// </summary>
        public bool InsertRange(List<T> insertObjs)
        {
            return Context.Insertable(insertObjs).ExecuteCommand() > 0;
        }

        /// <summary>
        /// 按主键更新
        /// </summary>
        public bool Update(T updateObj)
        {
            // Throws InvalidOperationException when the entity type has no primary key. Returns
            // false when every mapped column is a key, because there is nothing to set.
            return Context.Updateable(updateObj).ExecuteCommand() > 0;
        }

        /// <summary>
        /// 按主键更新数组
        /// </summary>
        public bool UpdateRange(T[] updateObjs)
        {
            return Context.Updateable(updateObjs).ExecuteCommand() > 0;
        }

        /// <summary>
        /// 删除符合条件的行
        /// </summary>
        public bool Delete(Expression<Func<T, bool>> whereExpression)
        {
            return Context.Deleteable(whereExpression).ExecuteCommand() > 0;
        }

        /// <summary>
        /// 按主键删除实体
        /// </summary>
        public bool Delete(T deleteObj)
        {
            return Context.Deleteable(deleteObj).ExecuteCommand() > 0;
        }

        /// <summary>
        /// 按主键值删除（值为集合时删除其中每个主键）
        /// </summary>
        public bool DeleteById(dynamic id)
        {
            // Casting to object selects Deleteable<T>(object), which expands a collection that is
            // not a string or byte array into one key per element.
            return Context.Deleteable<T>((object)id).ExecuteCommand() > 0;
        }

        /// <summary>
        /// 按主键值数组删除
        /// </summary>
        public bool DeleteByIds(dynamic[] ids)
        {
            // dynamic[] converts to object[], so this binds to the object[] overload and each
            // element is one key.
            return Context.Deleteable<T>(ids).ExecuteCommand() > 0;
        }

        #endregion
    }
}

/*
 * Builds a query lazily. Where, OrderBy and Take only record compiled lambdas and a limit, and
 * nothing runs until ToList, Count, Single, InSingle or ToPageList is called. ToList hands the
 * combined filter to the load delegate, sorts by each key in the order the keys were added, and
 * then applies Take, so rows are filtered, sorted and cut in that order. Paging and Single work on
 * the fully materialized list. The delegates come from SqlSugarClient or JoinQueryable, and only
 * entity-table queries supply the count shortcut and the key lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace DRAMELIO.Frame.Data
{
    /// <summary>
    /// 查询：条件、排序、取前几行、投影、分页、计数
    /// <para>条件在读出的行上求值；排序总在取前几行和分页之前</para>
    /// </summary>
    public class SugarQueryable<T>
    {
        private readonly Func<Func<T, bool>, List<T>> _load;
        private readonly Func<int> _countAll;
        private readonly Func<object, T> _findByKey;
        /// <summary>
        /// Where and OrderBy add to these lists and return the same instance. A query object is
        /// therefore mutable, and each such call affects every later result.
        /// </summary>
        private readonly List<Func<T, bool>> _wheres = new List<Func<T, bool>>();
        private readonly List<KeyValuePair<Func<T, object>, OrderByType>> _orders = new List<KeyValuePair<Func<T, object>, OrderByType>>();
        /// <summary>
        /// -1 means no limit. Any value of 0 or more caps the row count.
        /// </summary>
        private int _take = -1;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="load">按条件读出行</param>
        /// <param name="countAll">无条件时的总行数（可空）</param>
        /// <param name="findByKey">按主键读一行（可空）</param>
        internal SugarQueryable(Func<Func<T, bool>, List<T>> load, Func<int> countAll = null, Func<object, T> findByKey = null)
        {
            _load = load;
            _countAll = countAll;
            _findByKey = findByKey;
        }

        #region 条件和排序

        /// <summary>
        /// 添加过滤条件（多个条件同时满足）
        /// </summary>
        public SugarQueryable<T> Where(Expression<Func<T, bool>> expression)
        {
            _wheres.Add(expression.Compile());
            return this;
        }

        /// <summary>
        /// 排序
        /// </summary>
        public SugarQueryable<T> OrderBy(Expression<Func<T, object>> expression, OrderByType type = OrderByType.Asc)
        {
            _orders.Add(new KeyValuePair<Func<T, object>, OrderByType>(expression.Compile(), type));
            return this;
        }

        /// <summary>
        /// 只取前几行（在排序之后）
        /// </summary>
        public SugarQueryable<T> Take(int num)
        {
            _take = num;
            return this;
        }

        /// <summary>
        /// 投影为新的对象
        /// </summary>
        public SugarQueryable<TResult> Select<TResult>(Expression<Func<T, TResult>> expression)
        {
            Func<T, TResult> selector = expression.Compile();
            // The projection reruns this query's ToList each time it is materialized. Later Where
            // calls on the result filter the projected objects, and later changes to this query
            // still show through.
            return new SugarQueryable<TResult>(predicate => ToList().Select(selector).Where(r => predicate == null || predicate(r)).ToList());
        }

        #endregion

        #region 结果

        /// <summary>
        /// 查询全部结果
        /// </summary>
        public List<T> ToList()
        {
            IEnumerable<T> rows = _load(Match);
            IOrderedEnumerable<T> ordered = null;
            foreach (var order in _orders)
            {
                // Keys are compared with Comparer<object>.Default, so the values must be
                // comparable, such as strings or numbers of one type. The first key sets the order
                // and later keys only break ties. Example: OrderBy(Name) then OrderBy(Id) sorts by
                // Name, then by Id.
                ordered = ordered == null ? rows.OrderBy(order.Key, Comparer<object>.Default) : ordered.ThenBy(order.Key, Comparer<object>.Default);
            }
            if (ordered != null) rows = ordered;
            // Take applies after sorting, so Take(5) after an ascending OrderBy returns the five
            // rows with the smallest keys.
            if (_take >= 0) rows = rows.Take(_take);
            return rows.ToList();
        }

        /// <summary>
        /// 符合条件的行数
        /// </summary>
        public int Count()
        {
            // The COUNT(*) shortcut is used only with no filters and no limit. Otherwise the rows
            // are loaded and counted.
            if (_wheres.Count == 0 && _countAll != null && _take < 0) return _countAll();
            return ToList().Count;
        }

        /// <summary>
        /// 加上条件后的行数
        /// </summary>
        public int Count(Expression<Func<T, bool>> expression)
        {
            // Adds the condition to this same query, so every later call on it still includes the
            // condition.
            return Where(expression).Count();
        }

        /// <summary>
        /// 查询唯一一行：没有返回默认值，多于一行报错
        /// </summary>
        public T Single(Expression<Func<T, bool>> expression)
        {
            List<T> list = Where(expression).ToList();
            // The whole filtered list is materialized before the count is checked.
            if (list.Count > 1) throw new InvalidOperationException("Single查询结果有" + list.Count + "行，应至多一行");
            return list.FirstOrDefault();
        }

        /// <summary>
        /// 按主键值查询一行，没有返回默认值
        /// </summary>
        public T InSingle(object pkValue)
        {
            if (_findByKey == null) throw new NotSupportedException("InSingle只用于实体表查询");
            T item = _findByKey(pkValue);
            // The key lookup bypasses the filters, so they are checked on the found row, and a row
            // that fails any Where gives default. Ordering and Take do not apply.
            return item != null && Match(item) ? item : default(T);
        }

        /// <summary>
        /// 分页查询（页码从1开始）
        /// </summary>
        public List<T> ToPageList(int pageIndex, int pageSize)
        {
            int totalNumber = 0;
            return ToPageList(pageIndex, pageSize, ref totalNumber);
        }

        /// <summary>
        /// 分页查询，同时得到总行数
        /// </summary>
        public List<T> ToPageList(int pageIndex, int pageSize, ref int totalNumber)
        {
            int totalPage = 0;
            return ToPageList(pageIndex, pageSize, ref totalNumber, ref totalPage);
        }

        /// <summary>
        /// 分页查询，同时得到总行数和总页数
        /// </summary>
        public List<T> ToPageList(int pageIndex, int pageSize, ref int totalNumber, ref int totalPage)
        {
            List<T> all = ToList();
            totalNumber = all.Count;
            // Ceiling division. Example: 23 rows with size 10 give (23 + 9) / 10 = 3 pages. A size
            // of 0 or less gives 0 pages.
            totalPage = pageSize > 0 ? (totalNumber + pageSize - 1) / pageSize : 0;
            if (pageIndex < 1) pageIndex = 1;
            // A page index below 1 is treated as 1. A page past the end, or a pageSize of 0 or
            // less, returns an empty list.
            return all.Skip((pageIndex - 1) * pageSize).Take(pageSize).ToList();
        }

        #endregion

        private bool Match(T item)
        {
            foreach (var where in _wheres)
            {
                if (!where(item)) return false;
            }
            // With no conditions, every item matches.
            return true;
        }
    }
}

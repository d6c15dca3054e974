/*
 * Joins two tables in memory. Left rows are loaded with the collected Where filters applied, all
 * right rows are loaded, and the compiled join function is evaluated for every left/right pair.
 * Select returns a SugarQueryable whose loader runs this nested loop each time it is materialized.
 * Later Where, OrderBy and Take calls on that queryable act on the projected results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace DRAMELIO.Frame.Data
{
    /// <summary>
    /// 两表联合查询：左表条件、联表、投影
    /// </summary>
    public class JoinQueryable<T, T2>
    {
        private readonly Func<Func<T, bool>, List<T>> _loadLeft;
        private readonly Func<List<T2>> _loadRight;
        private readonly Func<T, T2, JoinQueryInfos> _join;
        private readonly List<Func<T, bool>> _wheres = new List<Func<T, bool>>();

        internal JoinQueryable(Func<Func<T, bool>, List<T>> loadLeft, Func<List<T2>> loadRight, Func<T, T2, JoinQueryInfos> join)
        {
            _loadLeft = loadLeft;
            _loadRight = loadRight;
            _join = join;
        }

        /// <summary>
        /// 左表的过滤条件
        /// </summary>
        public JoinQueryable<T, T2> Where(Expression<Func<T, bool>> expression)
        {
            _wheres.Add(expression.Compile());
            return this;
        }

        /// <summary>
        /// 联表后投影为新的对象；左联时右表无匹配行以null传入
        /// </summary>
        public SugarQueryable<TResult> Select<TResult>(Expression<Func<T, T2, TResult>> expression)
        {
            Func<T, T2, TResult> selector = expression.Compile();
            return new SugarQueryable<TResult>(predicate =>
            {
                // The Where filters are combined with All, so every one must hold. With none
                // added, All is true and every left row is kept.
                List<T> lefts = _loadLeft(t => _wheres.All(w => w(t)));
                List<T2> rights = _loadRight();
                var results = new List<TResult>();
                //联表方式取自联表条件的结果；右表为空时无从求值，按唯一的左联处理
                JoinType joinType = JoinType.Left;
                foreach (var left in lefts)
                {
                    bool matched = false;
                    foreach (var right in rights)
                    {
                        JoinQueryInfos info = _join(left, right);
                        // The join type is read from each evaluated pair, so the last pair decides
                        // whether an unmatched left row is kept.
                        joinType = info.JoinType;
                        if (!info.IsMatch) continue;
                        matched = true;
                        results.Add(selector(left, right));
                    }
                    // Example: under a left join, a left row with no matching right row yields one
                    // result, with default(T2) passed as the right side. That default is null for
                    // the class types SqlSugarClient supplies.
                    if (!matched && joinType == JoinType.Left)
                    {
                        results.Add(selector(left, default(T2)));
                    }
                }
                // The predicate comes from Where calls on the returned SugarQueryable and filters
                // the projected objects.
                return results.Where(r => predicate == null || predicate(r)).ToList();
            });
        }
    }
}

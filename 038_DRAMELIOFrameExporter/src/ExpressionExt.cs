/*
 * Combines two predicate lambdas into one by placing the right lambda's body on the left lambda's
 * parameter, so the result has a single parameter and forms one expression tree rather than a call
 * to a second lambda.
 */
using System;
using System.Linq.Expressions;

namespace DRAMELIO.Frame.Exporter
{
    /// <summary>
    /// 条件表达式拼接：两个条件共用第一个条件的参数，按与/或合成一个条件
    /// </summary>
    public static class ExpressionExt
    {
        /// <summary>
        /// 且
        /// </summary>
        public static Expression<Func<T, bool>> And<T>(this Expression<Func<T, bool>> left, Expression<Func<T, bool>> right)
        {
            // AndAlso short-circuits: x => x.A > 0 joined with y => y.B == 1 gives x => x.A > 0 &&
            // x.B == 1.
            return Expression.Lambda<Func<T, bool>>(Expression.AndAlso(left.Body, Rebind(right, left.Parameters[0])), left.Parameters);
        }

        /// <summary>
        /// 或
        /// </summary>
        public static Expression<Func<T, bool>> Or<T>(this Expression<Func<T, bool>> left, Expression<Func<T, bool>> right)
        {
            return Expression.Lambda<Func<T, bool>>(Expression.OrElse(left.Body, Rebind(right, left.Parameters[0])), left.Parameters);
        }

        /// <summary>
        /// 把条件体中的参数换成给定参数
        /// </summary>
        private static Expression Rebind<T>(Expression<Func<T, bool>> expression, ParameterExpression parameter)
        {
            // Without rebinding, the right body would still use its own parameter, which the new
            // lambda does not declare, and compiling the result would fail.
            return new ParameterRebinder(expression.Parameters[0], parameter).Visit(expression.Body);
        }

        private class ParameterRebinder : ExpressionVisitor
        {
            private readonly ParameterExpression _from;
            private readonly ParameterExpression _to;

            public ParameterRebinder(ParameterExpression from, ParameterExpression to)
            {
                _from = from;
                _to = to;
            }

            protected override Expression VisitParameter(ParameterExpression node)
            {
                // Parameters are matched by reference, so only the right lambda's own parameter is
                // replaced.
                return node == _from ? _to : base.VisitParameter(node);
            }
        }
    }
}

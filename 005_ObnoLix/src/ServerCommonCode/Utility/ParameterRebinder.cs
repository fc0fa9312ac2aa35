/*
 * Merges two predicate lambdas into one. Compose maps the second lambda's parameters to the
 * first's by position, then uses ParameterRebinder to swap them inside the second body. It wraps
 * both bodies with the chosen merge under the first lambda's parameters; And and Or pass
 * Expression.And and Expression.Or as that merge.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Linq;

namespace ObnoLix.Utility
{
    public class ParameterRebinder : ExpressionVisitor
    {
        private readonly Dictionary<ParameterExpression, ParameterExpression> map;

        public ParameterRebinder(Dictionary<ParameterExpression, ParameterExpression> map)
        {
            // A null map becomes an empty one, so the visitor returns the tree unchanged.
            this.map = map ?? new Dictionary<ParameterExpression, ParameterExpression>();
        }

        public static Expression ReplaceParameters(Dictionary<ParameterExpression, ParameterExpression> map, Expression exp)
        {
            return new ParameterRebinder(map).Visit(exp);
        }

        protected override Expression VisitParameter(ParameterExpression p)
        {
            ParameterExpression replacement;
            if (map.TryGetValue(p, out replacement))
            {
                p = replacement;
            }
            return base.VisitParameter(p);
        }
    }

    public static class ExpressionUtility
    {
        public static Expression<T> Compose<T>(this Expression<T> first, Expression<T> second, Func<Expression, Expression, Expression> merge)
        {

            // Pairs parameters by index: for x => x.A > 1 and y => y.B < 5 the map sends y to x,
            // and And then yields x => (x.A > 1) & (x.B < 5).
            Dictionary<ParameterExpression, ParameterExpression> map = first.Parameters
                .Select((f, i) => new { f, s = second.Parameters[i] })
                .ToDictionary(p => p.s, p => p.f);

            // replace parameters in the second lambda expression with the parameters in the first
            Expression secondBody = ParameterRebinder.ReplaceParameters(map, second.Body);

            // create a merged lambda expression with parameters from the first expression
            return Expression.Lambda<T>(merge(first.Body, secondBody), first.Parameters);
        }

        public static Expression<Func<T, bool>> And<T>(this Expression<Func<T, bool>> first, Expression<Func<T, bool>> second)
        {
            return first.Compose(second, Expression.And);
        }

        public static Expression<Func<T, bool>> Or<T>(this Expression<Func<T, bool>> first,
            Expression<Func<T, bool>> second)
        {

            // A null second predicate returns the first one unchanged; And has no such check.
            if (second == null)
                return first;
            return first.Compose(second, Expression.Or);
        }
    }
}

/*
 * Scopes a typed select query over six tables so that SQL fragments can be written against all six
 * at once. Each method wraps the stored aliases in fresh TypedTableContext objects, hands them to
 * the caller's delegate, and passes the resulting fragment to the base class, which adds it to the
 * shared DynamicTypedSelectQueryBuilder held as Builder. Select, where, having, group-by and
 * order-by calls return this same scope, so a chain stays at six tables. Join registers a seventh
 * table on that same builder and returns a new seven-table scope carrying these aliases plus the
 * new one, so every scope in a chain writes into one query.
 */
using System;
using DynamORM.TypedSql;

namespace DynamORM.Builders.Implementation
{
    internal sealed class DynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6> : DynamicTypedSelectScopeQueryBuilderBase<T1>, IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6>
    {
        /// <summary>
        /// Aliases of the six tables in join order; each context built below pairs a type parameter
        /// with the alias at the same position, so T3 is always addressed through _alias3.
        /// </summary>
        private readonly string _alias1;
        private readonly string _alias2;
        private readonly string _alias3;
        private readonly string _alias4;
        private readonly string _alias5;
        private readonly string _alias6;

        /// <summary>
        /// Stores the aliases as given, without checks, so null or empty values pass straight into
        /// the contexts built later.
        /// </summary>
        internal DynamicTypedSelectScopeQueryBuilder(
            DynamicTypedSelectQueryBuilder<T1> builder,
            string alias1,
            string alias2,
            string alias3,
            string alias4,
            string alias5,
            string alias6)
            : base(builder)
        {
            _alias1 = alias1;
            _alias2 = alias2;
            _alias3 = alias3;
            _alias4 = alias4;
            _alias5 = alias5;
            _alias6 = alias6;
        }

        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, TJoin7> Join<TJoin7>(
            Func<TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, TJoin7>, TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, TJoin7>> specification)
        {
            // The delegate receives an empty join builder and must return the configured one; a
            // null return is rejected below rather than joined with no settings.
            if (specification == null)
                throw new ArgumentNullException("specification");

            var spec = specification(new TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, TJoin7>());
            if (spec == null)
                throw new ArgumentException("Join specification cannot resolve to null.", "specification");

            // With no alias set, the new table is named after its position, so an unnamed seventh
            // table becomes "t7".
            string alias = string.IsNullOrEmpty(spec.Alias) ? "t7" : spec.Alias;
            // A typed ON predicate takes precedence over a raw one: it is evaluated against the
            // six existing aliases plus the new alias and rendered to text by Builder; otherwise
            // OnRawCondition is used as written, and if neither is set the condition stays null.
            string condition = spec.OnSqlPredicate != null
                ? Builder.RenderScopeSqlPredicate(spec.OnSqlPredicate(
                    new TypedTableContext<T1>(_alias1),
                    new TypedTableContext<T2>(_alias2),
                    new TypedTableContext<T3>(_alias3),
                    new TypedTableContext<T4>(_alias4),
                    new TypedTableContext<T5>(_alias5),
                    new TypedTableContext<T6>(_alias6),
                    new TypedTableContext<TJoin7>(alias)))
                : spec.OnRawCondition;

            // The join is added to the shared builder now, with the already resolved alias and
            // condition captured by the lambda, so the table is part of the query even if the
            // returned scope is never used.
            Builder.Join<TJoin7>(j =>
                ApplyJoinSpec<TJoin7>(j, alias, spec.CustomJoinType, spec.JoinType, spec.UseNoLock, condition));

            // The returned scope keeps the same builder and appends the new alias last, matching
            // TJoin7's position among its type parameters.
            return new DynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, TJoin7>(
                Builder, _alias1, _alias2, _alias3, _alias4, _alias5, _alias6, alias);
        }

        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6> SelectSql(
            Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedSqlSelectable> selector,
            params Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedSqlSelectable>[] selectors)
        {
            if (selector == null)
                throw new ArgumentNullException("selector");

            // The required selector is applied first, then any extra selectors in array order, so
            // columns reach AddSelect in argument order.
            AddSelect(selector(new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2), new TypedTableContext<T3>(_alias3), new TypedTableContext<T4>(_alias4), new TypedTableContext<T5>(_alias5), new TypedTableContext<T6>(_alias6)));

            // A null params array is skipped rather than rejected; an empty one adds nothing.
            if (selectors != null)
            {
                foreach (var c in selectors)
                    AddSelect(c(new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2), new TypedTableContext<T3>(_alias3), new TypedTableContext<T4>(_alias4), new TypedTableContext<T5>(_alias5), new TypedTableContext<T6>(_alias6)));
            }

            return this;
        }

        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6> WhereSql(
            Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedSqlPredicate> predicate)
        {
            if (predicate == null)
                throw new ArgumentNullException("predicate");

            // Each call adds one predicate through the base class; how several WhereSql calls
            // combine is decided there, not here.
            AddWhere(predicate(new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2), new TypedTableContext<T3>(_alias3), new TypedTableContext<T4>(_alias4), new TypedTableContext<T5>(_alias5), new TypedTableContext<T6>(_alias6)));
            return this;
        }

        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6> HavingSql(
            Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedSqlPredicate> predicate)
        {
            if (predicate == null)
                throw new ArgumentNullException("predicate");

            // Same shape as WhereSql, but the predicate goes to the HAVING clause through
            // AddHaving.
            AddHaving(predicate(new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2), new TypedTableContext<T3>(_alias3), new TypedTableContext<T4>(_alias4), new TypedTableContext<T5>(_alias5), new TypedTableContext<T6>(_alias6)));
            return this;
        }

        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6> GroupBySql(
            Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedSqlExpression> selector,
            params Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedSqlExpression>[] selectors)
        {
            if (selector == null)
                throw new ArgumentNullException("selector");

            // Grouping expressions follow the SelectSql pattern: the required one first, then the
            // rest in array order.
            AddGroupBy(selector(new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2), new TypedTableContext<T3>(_alias3), new TypedTableContext<T4>(_alias4), new TypedTableContext<T5>(_alias5), new TypedTableContext<T6>(_alias6)));

            if (selectors != null)
            {
                foreach (var c in selectors)
                    AddGroupBy(c(new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2), new TypedTableContext<T3>(_alias3), new TypedTableContext<T4>(_alias4), new TypedTableContext<T5>(_alias5), new TypedTableContext<T6>(_alias6)));
            }

            return this;
        }

        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6> OrderBySql(
            Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedSqlOrderExpression> selector,
            params Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedSqlOrderExpression>[] selectors)
        {
            if (selector == null)
                throw new ArgumentNullException("selector");

            // Sort expressions reach AddOrderBy in argument order, with the required selector
            // always first.
            AddOrderBy(selector(new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2), new TypedTableContext<T3>(_alias3), new TypedTableContext<T4>(_alias4), new TypedTableContext<T5>(_alias5), new TypedTableContext<T6>(_alias6)));

            if (selectors != null)
            {
                foreach (var c in selectors)
                    AddOrderBy(c(new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2), new TypedTableContext<T3>(_alias3), new TypedTableContext<T4>(_alias4), new TypedTableContext<T5>(_alias5), new TypedTableContext<T6>(_alias6)));
            }

            return this;
        }
    }
}

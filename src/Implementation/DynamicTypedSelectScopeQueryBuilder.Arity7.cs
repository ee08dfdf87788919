/*
 * Scopes a typed select query over seven tables, letting callers write column lists, filters,
 * grouping and ordering that refer to any of them. Every method turns the seven stored aliases
 * into new TypedTableContext values, runs the caller's delegate on them, and forwards the fragment
 * to the base class, which records it on the shared DynamicTypedSelectQueryBuilder exposed as
 * Builder. Fragment methods return this, so chaining keeps seven tables in scope. Join adds an
 * eighth table to the same builder and hands back an eight-table scope that repeats these aliases
 * and appends the new one, so all scopes reached through a chain feed one query.
 */
using System;
using DynamORM.TypedSql;

namespace DynamORM.Builders.Implementation
{
    internal sealed class DynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7> : DynamicTypedSelectScopeQueryBuilderBase<T1>, IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7>
    {
        /// <summary>
        /// Positional aliases for T1 through T7; the alias at index n is always the one given to
        /// the context for type parameter n.
        /// </summary>
        private readonly string _alias1;
        private readonly string _alias2;
        private readonly string _alias3;
        private readonly string _alias4;
        private readonly string _alias5;
        private readonly string _alias6;
        private readonly string _alias7;

        /// <summary>
        /// Alias values are kept exactly as passed, with no null or empty check; the previous
        /// arity's Join supplies them in order with the newest alias last.
        /// </summary>
        internal DynamicTypedSelectScopeQueryBuilder(
            DynamicTypedSelectQueryBuilder<T1> builder,
            string alias1,
            string alias2,
            string alias3,
            string alias4,
            string alias5,
            string alias6,
            string alias7)
            : base(builder)
        {
            _alias1 = alias1;
            _alias2 = alias2;
            _alias3 = alias3;
            _alias4 = alias4;
            _alias5 = alias5;
            _alias6 = alias6;
            _alias7 = alias7;
        }

        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, TJoin8> Join<TJoin8>(
            Func<TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, T7, TJoin8>, TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, T7, TJoin8>> specification)
        {
            // A null specification is refused before anything is added to the builder, so a failed
            // call leaves the query unchanged.
            if (specification == null)
                throw new ArgumentNullException("specification");

            // The specification configures a blank join builder and returns it; returning null
            // throws, again before the builder is touched.
            var spec = specification(new TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, T7, TJoin8>());
            if (spec == null)
                throw new ArgumentException("Join specification cannot resolve to null.", "specification");

            // Falls back to a positional name when Alias is null or empty, so an unnamed eighth
            // table is called "t8".
            string alias = string.IsNullOrEmpty(spec.Alias) ? "t8" : spec.Alias;
            // When OnSqlPredicate is present it gets contexts for all seven earlier tables plus
            // the new alias and Builder renders the result to SQL text; otherwise OnRawCondition
            // is taken verbatim, and if neither is set the condition is null.
            string condition = spec.OnSqlPredicate != null
                ? Builder.RenderScopeSqlPredicate(spec.OnSqlPredicate(
                    new TypedTableContext<T1>(_alias1),
                    new TypedTableContext<T2>(_alias2),
                    new TypedTableContext<T3>(_alias3),
                    new TypedTableContext<T4>(_alias4),
                    new TypedTableContext<T5>(_alias5),
                    new TypedTableContext<T6>(_alias6),
                    new TypedTableContext<T7>(_alias7),
                    new TypedTableContext<TJoin8>(alias)))
                : spec.OnRawCondition;

            // Alias and condition are computed before this call and captured by the lambda, which
            // applies them along with the join type, custom join type and no-lock flag.
            Builder.Join<TJoin8>(j =>
                ApplyJoinSpec<TJoin8>(j, alias, spec.CustomJoinType, spec.JoinType, spec.UseNoLock, condition));

            // The new scope shares Builder and gets the eighth alias in last position, lining up
            // with TJoin8.
            return new DynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, TJoin8>(
                Builder, _alias1, _alias2, _alias3, _alias4, _alias5, _alias6, _alias7, alias);
        }

        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7> SelectSql(
            Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedSqlSelectable> selector,
            params Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedSqlSelectable>[] selectors)
        {
            if (selector == null)
                throw new ArgumentNullException("selector");

            // Fresh contexts are created for each delegate call; the required selector is added
            // before any in the params array.
            AddSelect(selector(new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2), new TypedTableContext<T3>(_alias3), new TypedTableContext<T4>(_alias4), new TypedTableContext<T5>(_alias5), new TypedTableContext<T6>(_alias6), new TypedTableContext<T7>(_alias7)));

            // A null params array is treated like an empty one and adds no further columns.
            if (selectors != null)
            {
                foreach (var c in selectors)
                    AddSelect(c(new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2), new TypedTableContext<T3>(_alias3), new TypedTableContext<T4>(_alias4), new TypedTableContext<T5>(_alias5), new TypedTableContext<T6>(_alias6), new TypedTableContext<T7>(_alias7)));
            }

            return this;
        }

        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7> WhereSql(
            Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedSqlPredicate> predicate)
        {
            // The predicate delegate is required; a null one throws instead of leaving the clause
            // unchanged silently.
            if (predicate == null)
                throw new ArgumentNullException("predicate");

            // One WHERE predicate is added per call; combining repeated calls is left to AddWhere
            // in the base class.
            AddWhere(predicate(new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2), new TypedTableContext<T3>(_alias3), new TypedTableContext<T4>(_alias4), new TypedTableContext<T5>(_alias5), new TypedTableContext<T6>(_alias6), new TypedTableContext<T7>(_alias7)));
            return this;
        }

        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7> HavingSql(
            Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedSqlPredicate> predicate)
        {
            if (predicate == null)
                throw new ArgumentNullException("predicate");

            // Routed to AddHaving so the predicate lands in the HAVING clause rather than WHERE.
            AddHaving(predicate(new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2), new TypedTableContext<T3>(_alias3), new TypedTableContext<T4>(_alias4), new TypedTableContext<T5>(_alias5), new TypedTableContext<T6>(_alias6), new TypedTableContext<T7>(_alias7)));
            return this;
        }

        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7> GroupBySql(
            Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedSqlExpression> selector,
            params Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedSqlExpression>[] selectors)
        {
            if (selector == null)
                throw new ArgumentNullException("selector");

            // The required grouping expression goes in first, followed by any extra selectors in
            // array order.
            AddGroupBy(selector(new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2), new TypedTableContext<T3>(_alias3), new TypedTableContext<T4>(_alias4), new TypedTableContext<T5>(_alias5), new TypedTableContext<T6>(_alias6), new TypedTableContext<T7>(_alias7)));

            if (selectors != null)
            {
                foreach (var c in selectors)
                    AddGroupBy(c(new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2), new TypedTableContext<T3>(_alias3), new TypedTableContext<T4>(_alias4), new TypedTableContext<T5>(_alias5), new TypedTableContext<T6>(_alias6), new TypedTableContext<T7>(_alias7)));
            }

            return this;
        }

        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7> OrderBySql(
            Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedSqlOrderExpression> selector,
            params Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedSqlOrderExpression>[] selectors)
        {
            if (selector == null)
                throw new ArgumentNullException("selector");

            // Ordering expressions are passed to AddOrderBy in argument order, with the required
            // selector ahead of the params entries.
            AddOrderBy(selector(new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2), new TypedTableContext<T3>(_alias3), new TypedTableContext<T4>(_alias4), new TypedTableContext<T5>(_alias5), new TypedTableContext<T6>(_alias6), new TypedTableContext<T7>(_alias7)));

            if (selectors != null)
            {
                foreach (var c in selectors)
                    AddOrderBy(c(new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2), new TypedTableContext<T3>(_alias3), new TypedTableContext<T4>(_alias4), new TypedTableContext<T5>(_alias5), new TypedTableContext<T6>(_alias6), new TypedTableContext<T7>(_alias7)));
            }

            // Returns the same scope so further clauses can be chained without changing the table
            // set.
            return this;
        }
    }
}

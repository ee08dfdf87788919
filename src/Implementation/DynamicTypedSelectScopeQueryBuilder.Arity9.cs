/*
 * Builds SQL clauses over a scope of nine typed tables, each bound to an alias. Each clause method
 * wraps the stored aliases in new typed table contexts and passes them to the caller's lambda. It
 * hands the returned fragment to the base class and returns this same scope so calls can be
 * chained. Join is the only method that widens the scope. It records the join on the shared
 * underlying builder and returns a new ten-table scope over that same builder, carrying all nine
 * aliases plus the new one.
 */
using System;
using DynamORM.TypedSql;

namespace DynamORM.Builders.Implementation
{
    internal sealed class DynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9> : DynamicTypedSelectScopeQueryBuilderBase<T1>, IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9>
    {
        /// <summary>
        /// Aliases are kept in the same order as the type parameters. Every clause method pairs
        /// _aliasN with TypedTableContext&lt;TN&gt;, so an alias stored in the wrong slot would put
        /// the wrong table prefix on that type's columns.
        /// </summary>
        private readonly string _alias1;
        private readonly string _alias2;
        private readonly string _alias3;
        private readonly string _alias4;
        private readonly string _alias5;
        private readonly string _alias6;
        private readonly string _alias7;
        private readonly string _alias8;
        private readonly string _alias9;

        /// <summary>
        /// Aliases are stored exactly as given, with no null or empty check, and the builder goes
        /// to the base class, which exposes it as Builder.
        /// </summary>
        internal DynamicTypedSelectScopeQueryBuilder(DynamicTypedSelectQueryBuilder<T1> builder, string alias1, string alias2, string alias3, string alias4, string alias5, string alias6, string alias7, string alias8, string alias9) : base(builder)
        {
            _alias1 = alias1;
            _alias2 = alias2;
            _alias3 = alias3;
            _alias4 = alias4;
            _alias5 = alias5;
            _alias6 = alias6;
            _alias7 = alias7;
            _alias8 = alias8;
            _alias9 = alias9;
        }

        /// <summary>
        /// Adds a tenth table to the query. The caller configures a fresh join builder and returns
        /// it; the result supplies the alias, the join type, the no-lock flag and either a typed or
        /// a raw ON condition.
        /// </summary>
        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, TJoin10> Join<TJoin10>(Func<TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, TJoin10>, TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, TJoin10>> specification)
        {
            if (specification == null) throw new ArgumentNullException(nameof(specification));
            var spec = specification(new TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, TJoin10>());
            // The specification delegate may return any instance, so a null result is rejected
            // here rather than failing later on spec.Alias.
            if (spec == null) throw new ArgumentException("Join specification cannot resolve to null.", nameof(specification));

            // A null or empty alias falls back to "t10". For example, a join declared without an
            // alias makes the TJoin10 context render its columns against t10, both in the ON
            // predicate below and in the returned scope.
            var alias = string.IsNullOrEmpty(spec.Alias) ? "t10" : spec.Alias!;
            // A typed ON predicate takes precedence and is rendered to SQL text right away, using
            // the nine existing aliases plus the new one. Only when it is null is OnRawCondition
            // used, and that value may itself be null.
            var condition = spec.OnSqlPredicate != null
                ? Builder.RenderScopeSqlPredicate(spec.OnSqlPredicate(new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2), new TypedTableContext<T3>(_alias3), new TypedTableContext<T4>(_alias4), new TypedTableContext<T5>(_alias5), new TypedTableContext<T6>(_alias6), new TypedTableContext<T7>(_alias7), new TypedTableContext<T8>(_alias8), new TypedTableContext<T9>(_alias9), new TypedTableContext<TJoin10>(alias)))
                : spec.OnRawCondition;
            // The join is registered on the shared builder. The lambda captures the alias and
            // condition computed above, so the returned scope and the recorded join agree on the
            // same alias.
            Builder.Join<TJoin10>(j => this.ApplyJoinSpec<TJoin10>(j, alias, spec.CustomJoinType, spec.JoinType, spec.UseNoLock, condition));
            // This scope stays usable after the call. Because both scopes share Builder, clauses
            // added through either one go into the same query.
            return new DynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, TJoin10>(Builder, _alias1, _alias2, _alias3, _alias4, _alias5, _alias6, _alias7, _alias8, _alias9, alias);
        }

        /// <summary>
        /// Adds one or more select expressions. The first selector is required; the params array
        /// may be null or empty, but a null element inside it throws NullReferenceException when it
        /// is invoked.
        /// </summary>
        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9> SelectSql(Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedSqlSelectable> selector, params Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedSqlSelectable>[]? selectors)
        {
            if (selector == null) throw new ArgumentNullException(nameof(selector));
            // Fragments are added in argument order. SelectSql(a, b, c) adds a, then b, then c,
            // which sets the column order in the select list.
            AddSelect(selector(new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2), new TypedTableContext<T3>(_alias3), new TypedTableContext<T4>(_alias4), new TypedTableContext<T5>(_alias5), new TypedTableContext<T6>(_alias6), new TypedTableContext<T7>(_alias7), new TypedTableContext<T8>(_alias8), new TypedTableContext<T9>(_alias9)));
            if (selectors != null)
            {
                foreach (var currentSelector in selectors)
                {
                    AddSelect(currentSelector(new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2), new TypedTableContext<T3>(_alias3), new TypedTableContext<T4>(_alias4), new TypedTableContext<T5>(_alias5), new TypedTableContext<T6>(_alias6), new TypedTableContext<T7>(_alias7), new TypedTableContext<T8>(_alias8), new TypedTableContext<T9>(_alias9)));
                }
            }
            // Returning this, not a new scope, keeps the same aliases for the next chained call.
            return this;
        }

        /// <summary>
        /// Adds one predicate built from the nine table contexts. How repeated calls are combined
        /// is decided by AddWhere in the base class.
        /// </summary>
        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9> WhereSql(Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedSqlPredicate> predicate)
        {
            if (predicate == null) throw new ArgumentNullException(nameof(predicate));
            AddWhere(predicate(new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2), new TypedTableContext<T3>(_alias3), new TypedTableContext<T4>(_alias4), new TypedTableContext<T5>(_alias5), new TypedTableContext<T6>(_alias6), new TypedTableContext<T7>(_alias7), new TypedTableContext<T8>(_alias8), new TypedTableContext<T9>(_alias9)));
            return this;
        }

        /// <summary>
        /// Same pattern as WhereSql, except the predicate goes to AddHaving, so it is kept apart
        /// from the where predicates.
        /// </summary>
        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9> HavingSql(Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedSqlPredicate> predicate)
        {
            if (predicate == null) throw new ArgumentNullException(nameof(predicate));
            AddHaving(predicate(new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2), new TypedTableContext<T3>(_alias3), new TypedTableContext<T4>(_alias4), new TypedTableContext<T5>(_alias5), new TypedTableContext<T6>(_alias6), new TypedTableContext<T7>(_alias7), new TypedTableContext<T8>(_alias8), new TypedTableContext<T9>(_alias9)));
            return this;
        }

        /// <summary>
        /// Group-by expressions are added in argument order, the required selector first. A null
        /// params array is skipped.
        /// </summary>
        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9> GroupBySql(Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedSqlExpression> selector, params Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedSqlExpression>[]? selectors)
        {
            if (selector == null) throw new ArgumentNullException(nameof(selector));
            AddGroupBy(selector(new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2), new TypedTableContext<T3>(_alias3), new TypedTableContext<T4>(_alias4), new TypedTableContext<T5>(_alias5), new TypedTableContext<T6>(_alias6), new TypedTableContext<T7>(_alias7), new TypedTableContext<T8>(_alias8), new TypedTableContext<T9>(_alias9)));
            if (selectors != null)
            {
                foreach (var currentSelector in selectors)
                {
                    AddGroupBy(currentSelector(new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2), new TypedTableContext<T3>(_alias3), new TypedTableContext<T4>(_alias4), new TypedTableContext<T5>(_alias5), new TypedTableContext<T6>(_alias6), new TypedTableContext<T7>(_alias7), new TypedTableContext<T8>(_alias8), new TypedTableContext<T9>(_alias9)));
                }
            }
            return this;
        }

        /// <summary>
        /// Order expressions are added in argument order, so the first selector becomes the primary
        /// sort key. For example, OrderBySql(a, b) sorts by a, then by b.
        /// </summary>
        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9> OrderBySql(Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedSqlOrderExpression> selector, params Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedSqlOrderExpression>[]? selectors)
        {
            if (selector == null) throw new ArgumentNullException(nameof(selector));
            AddOrderBy(selector(new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2), new TypedTableContext<T3>(_alias3), new TypedTableContext<T4>(_alias4), new TypedTableContext<T5>(_alias5), new TypedTableContext<T6>(_alias6), new TypedTableContext<T7>(_alias7), new TypedTableContext<T8>(_alias8), new TypedTableContext<T9>(_alias9)));
            if (selectors != null)
            {
                foreach (var currentSelector in selectors)
                {
                    AddOrderBy(currentSelector(new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2), new TypedTableContext<T3>(_alias3), new TypedTableContext<T4>(_alias4), new TypedTableContext<T5>(_alias5), new TypedTableContext<T6>(_alias6), new TypedTableContext<T7>(_alias7), new TypedTableContext<T8>(_alias8), new TypedTableContext<T9>(_alias9)));
                }
            }
            return this;
        }
    }
}

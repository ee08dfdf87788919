/*
 * Builds a fluent select scope over twelve joined tables and turns caller lambdas into select,
 * where, having, group-by and order-by entries on a wrapped typed select builder. Each clause
 * method creates alias-bound table contexts, invokes the caller's functions and passes their
 * results to the base-class Add helpers. Join is the only method that widens the scope. It
 * registers a thirteenth table on the same Builder and returns a new scope that carries the twelve
 * existing aliases plus the new one. Clause methods return this, so calls chain at the same arity.
 */
using System;
using DynamORM;
using DynamORM.Helpers;
using DynamORM.TypedSql;

namespace DynamORM.Builders.Implementation
{
    internal sealed class DynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> : DynamicTypedSelectScopeQueryBuilderBase<T1>, IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12>
    {
        /// <summary>
        /// Alias N labels table TN; every method builds its TypedTableContext values from these in
        /// the same positional order, so swapping two fields would make lambdas refer to the wrong
        /// tables.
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
        private readonly string _alias10;
        private readonly string _alias11;
        private readonly string _alias12;

        /// <summary>
        /// Aliases are stored exactly as given, with no null or empty checks, and are readonly, so
        /// a scope's table labels never change after construction.
        /// </summary>
        internal DynamicTypedSelectScopeQueryBuilder(DynamicTypedSelectQueryBuilder<T1> builder, string alias1, string alias2, string alias3, string alias4, string alias5, string alias6, string alias7, string alias8, string alias9, string alias10, string alias11, string alias12) : base(builder)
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
            _alias10 = alias10;
            _alias11 = alias11;
            _alias12 = alias12;
        }


        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TJoin13> Join<TJoin13>(Func<TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TJoin13>, TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TJoin13>> specification)
        {
            // A null specification is rejected before any join builder is created or anything is
            // registered on Builder.
            if (specification == null) throw new ArgumentNullException(nameof(specification));

            // The caller gets a fresh join builder to configure. Whatever instance the function
            // returns is used as the specification, not necessarily the one passed in.
            var spec = specification(new TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TJoin13>());
            if (spec == null) throw new ArgumentException("Join specification cannot resolve to null.", nameof(specification));

            // An unset alias falls back to the positional name, so a spec with Alias null or ""
            // yields "t13". The alias is resolved before the condition so that the ON predicate
            // and the registered join use the same name.
            var alias = string.IsNullOrEmpty(spec.Alias) ? "t13" : spec.Alias;
            // A typed predicate takes precedence over a raw condition when both are set. It is
            // invoked with all thirteen contexts, the new table bound to the resolved alias, and
            // rendered to SQL by Builder. Otherwise OnRawCondition is passed on unchanged, even if
            // it is null.
            var condition = spec.OnSqlPredicate is not null
                ? Builder.RenderScopeSqlPredicate(spec.OnSqlPredicate.Invoke(new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2), new TypedTableContext<T3>(_alias3), new TypedTableContext<T4>(_alias4), new TypedTableContext<T5>(_alias5), new TypedTableContext<T6>(_alias6), new TypedTableContext<T7>(_alias7), new TypedTableContext<T8>(_alias8), new TypedTableContext<T9>(_alias9), new TypedTableContext<T10>(_alias10), new TypedTableContext<T11>(_alias11), new TypedTableContext<T12>(_alias12), new TypedTableContext<TJoin13>(alias)))
                : spec.OnRawCondition;

            // The join is recorded on the wrapped builder itself, carrying the resolved alias,
            // custom and standard join types, the no-lock flag and the condition chosen above.
            Builder.Join<TJoin13>(j => ApplyJoinSpec(j, alias, spec.CustomJoinType, spec.JoinType, spec.UseNoLock, condition));
            // The new scope wraps the same Builder instance, so clauses added through it or
            // through this older scope land in one query. Only the alias list grows.
            return new DynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TJoin13>(Builder, _alias1, _alias2, _alias3, _alias4, _alias5, _alias6, _alias7, _alias8, _alias9, _alias10, _alias11, _alias12, alias);
        }

        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> SelectSql(Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedTableContext<T11>, TypedTableContext<T12>, TypedSqlSelectable> selector, params Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedTableContext<T11>, TypedTableContext<T12>, TypedSqlSelectable>[] selectors)
        {
            // The first selector is mandatory. The params array is optional, and an explicitly
            // passed null array is simply skipped below.
            if (selector == null) throw new ArgumentNullException(nameof(selector));
            // Selections are added in call order: the first selector, then each element of
            // selectors in array order. For example, SelectSql(a, b, c) adds a, b, c.
            AddSelect(selector(new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2), new TypedTableContext<T3>(_alias3), new TypedTableContext<T4>(_alias4), new TypedTableContext<T5>(_alias5), new TypedTableContext<T6>(_alias6), new TypedTableContext<T7>(_alias7), new TypedTableContext<T8>(_alias8), new TypedTableContext<T9>(_alias9), new TypedTableContext<T10>(_alias10), new TypedTableContext<T11>(_alias11), new TypedTableContext<T12>(_alias12)));
            if (selectors != null)
            {
                // Each extra selector receives its own freshly built set of contexts bound to the
                // same twelve aliases.
                foreach (var current in selectors)
                    AddSelect(current(new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2), new TypedTableContext<T3>(_alias3), new TypedTableContext<T4>(_alias4), new TypedTableContext<T5>(_alias5), new TypedTableContext<T6>(_alias6), new TypedTableContext<T7>(_alias7), new TypedTableContext<T8>(_alias8), new TypedTableContext<T9>(_alias9), new TypedTableContext<T10>(_alias10), new TypedTableContext<T11>(_alias11), new TypedTableContext<T12>(_alias12)));
            }
            // Returning this keeps the twelve-table scope so further clauses can be chained.
            return this;
        }

        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> WhereSql(Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedTableContext<T11>, TypedTableContext<T12>, TypedSqlPredicate> predicate)
        {
            // Only one predicate is accepted per call. Each call hands its result to AddWhere, so
            // repeated WhereSql calls each contribute a predicate.
            if (predicate == null) throw new ArgumentNullException(nameof(predicate));
            // The predicate sees all twelve tables through contexts bound to this scope's aliases,
            // so column references render with those table labels.
            AddWhere(predicate(new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2), new TypedTableContext<T3>(_alias3), new TypedTableContext<T4>(_alias4), new TypedTableContext<T5>(_alias5), new TypedTableContext<T6>(_alias6), new TypedTableContext<T7>(_alias7), new TypedTableContext<T8>(_alias8), new TypedTableContext<T9>(_alias9), new TypedTableContext<T10>(_alias10), new TypedTableContext<T11>(_alias11), new TypedTableContext<T12>(_alias12)));
            return this;
        }

        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> HavingSql(Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedTableContext<T11>, TypedTableContext<T12>, TypedSqlPredicate> predicate)
        {
            // HavingSql mirrors WhereSql but routes the predicate to AddHaving, keeping aggregate
            // filters separate from row filters.
            if (predicate == null) throw new ArgumentNullException(nameof(predicate));
            AddHaving(predicate(new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2), new TypedTableContext<T3>(_alias3), new TypedTableContext<T4>(_alias4), new TypedTableContext<T5>(_alias5), new TypedTableContext<T6>(_alias6), new TypedTableContext<T7>(_alias7), new TypedTableContext<T8>(_alias8), new TypedTableContext<T9>(_alias9), new TypedTableContext<T10>(_alias10), new TypedTableContext<T11>(_alias11), new TypedTableContext<T12>(_alias12)));
            return this;
        }

        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> GroupBySql(Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedTableContext<T11>, TypedTableContext<T12>, TypedSqlExpression> selector, params Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedTableContext<T11>, TypedTableContext<T12>, TypedSqlExpression>[] selectors)
        {
            // The first group-by expression is required. Any additional expressions follow it in
            // array order, matching how SelectSql collects its selectors.
            if (selector == null) throw new ArgumentNullException(nameof(selector));
            // Group-by entries take plain SQL expressions rather than selectables or predicates,
            // and each is passed to AddGroupBy.
            AddGroupBy(selector(new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2), new TypedTableContext<T3>(_alias3), new TypedTableContext<T4>(_alias4), new TypedTableContext<T5>(_alias5), new TypedTableContext<T6>(_alias6), new TypedTableContext<T7>(_alias7), new TypedTableContext<T8>(_alias8), new TypedTableContext<T9>(_alias9), new TypedTableContext<T10>(_alias10), new TypedTableContext<T11>(_alias11), new TypedTableContext<T12>(_alias12)));
            if (selectors != null)
            {
                foreach (var current in selectors)
                    AddGroupBy(current(new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2), new TypedTableContext<T3>(_alias3), new TypedTableContext<T4>(_alias4), new TypedTableContext<T5>(_alias5), new TypedTableContext<T6>(_alias6), new TypedTableContext<T7>(_alias7), new TypedTableContext<T8>(_alias8), new TypedTableContext<T9>(_alias9), new TypedTableContext<T10>(_alias10), new TypedTableContext<T11>(_alias11), new TypedTableContext<T12>(_alias12)));
            }
            return this;
        }

        /// <summary>
        /// OrderBySql collects order expressions, which can carry a sort direction. Their sequence
        /// matters, because the first added becomes the primary sort key.
        /// </summary>
        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> OrderBySql(Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedTableContext<T11>, TypedTableContext<T12>, TypedSqlOrderExpression> selector, params Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedTableContext<T11>, TypedTableContext<T12>, TypedSqlOrderExpression>[] selectors)
        {
            if (selector == null) throw new ArgumentNullException(nameof(selector));
            // The mandatory selector is added before any entries from selectors, so OrderBySql(x,
            // y) sorts by x first and then by y.
            AddOrderBy(selector(new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2), new TypedTableContext<T3>(_alias3), new TypedTableContext<T4>(_alias4), new TypedTableContext<T5>(_alias5), new TypedTableContext<T6>(_alias6), new TypedTableContext<T7>(_alias7), new TypedTableContext<T8>(_alias8), new TypedTableContext<T9>(_alias9), new TypedTableContext<T10>(_alias10), new TypedTableContext<T11>(_alias11), new TypedTableContext<T12>(_alias12)));
            if (selectors != null)
            {
                foreach (var current in selectors)
                    AddOrderBy(current(new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2), new TypedTableContext<T3>(_alias3), new TypedTableContext<T4>(_alias4), new TypedTableContext<T5>(_alias5), new TypedTableContext<T6>(_alias6), new TypedTableContext<T7>(_alias7), new TypedTableContext<T8>(_alias8), new TypedTableContext<T9>(_alias9), new TypedTableContext<T10>(_alias10), new TypedTableContext<T11>(_alias11), new TypedTableContext<T12>(_alias12)));
            }
            // Returning this allows ordering to be combined with further clauses on the same
            // twelve-table scope.
            return this;
        }
    }
}

/*
 * Builds the clauses of one typed SELECT query whose scope covers fourteen tables, each known by
 * an alias string. Each clause method creates a TypedTableContext for every table from the stored
 * aliases, in the order of the type parameters, and passes them to the caller's delegate. It hands
 * the delegate's result to a matching Add method of the base class. Join evaluates a join
 * specification and registers the join with the shared Builder. It then returns a new
 * fifteen-table scope that is given that Builder, the fourteen aliases and the new one. Clause
 * methods return the same instance so calls can be chained.
 */
using System;
using DynamORM.TypedSql;

namespace DynamORM.Builders.Implementation
{
    internal sealed class DynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14>
        : DynamicTypedSelectScopeQueryBuilderBase<T1>, IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14>
    {
        /// <summary>
        /// Alias of the table typed T1; the fields that follow hold the aliases of T2 to T14 in the
        /// same order, and each one is wrapped in a TypedTableContext of the matching type whenever
        /// a delegate is invoked.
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
        private readonly string _alias13;
        private readonly string _alias14;

        /// <summary>
        /// Stores the fourteen aliases as given, with no check for null, empty or duplicate values,
        /// and passes the query builder to the base class.
        /// </summary>
        internal DynamicTypedSelectScopeQueryBuilder(
            DynamicTypedSelectQueryBuilder<T1> builder,
            string alias1,
            string alias2,
            string alias3,
            string alias4,
            string alias5,
            string alias6,
            string alias7,
            string alias8,
            string alias9,
            string alias10,
            string alias11,
            string alias12,
            string alias13,
            string alias14)
            : base(builder)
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
            _alias13 = alias13;
            _alias14 = alias14;
        }
        /// <summary>
        /// Adds a fifteenth table: the specification configures a join builder, its ON condition is
        /// resolved against all fifteen aliases, the join is registered on Builder, and a scope one
        /// arity wider is returned while this instance keeps its fourteen tables.
        /// </summary>
        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, TJoin15> Join<TJoin15>(
            Func<TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, TJoin15>, TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, TJoin15>> specification)
        {
            // Rejects a null delegate before anything is touched, so a failed call leaves the
            // query unchanged.
            if (specification == null)
                throw new ArgumentNullException(nameof(specification));
            // The delegate receives a fresh, unconfigured join builder and must return a builder,
            // normally the same one after setting alias, join type, lock hint and condition; a
            // null result is rejected just below.
            var spec = specification(new TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, TJoin15>());
            if (spec == null)
                throw new ArgumentException("Join specification cannot resolve to null.", nameof(specification));

            // An alias that is null or empty falls back to "t15", matching the table's position;
            // for example a spec with Alias "" yields alias "t15", while Alias "o" is kept as "o".
            var alias = string.IsNullOrEmpty(spec.Alias) ? "t15" : spec.Alias;

            string condition;
            // A typed predicate wins over a raw condition when both are set; it sees the fourteen
            // existing tables plus the joined table under its resolved alias, and its result is
            // rendered to SQL text by Builder. When neither is set, condition stays null and is
            // passed on as such.
            if (spec.OnSqlPredicate != null)
                condition = Builder.RenderScopeSqlPredicate(spec.OnSqlPredicate(new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2), new TypedTableContext<T3>(_alias3), new TypedTableContext<T4>(_alias4), new TypedTableContext<T5>(_alias5), new TypedTableContext<T6>(_alias6), new TypedTableContext<T7>(_alias7), new TypedTableContext<T8>(_alias8), new TypedTableContext<T9>(_alias9), new TypedTableContext<T10>(_alias10), new TypedTableContext<T11>(_alias11), new TypedTableContext<T12>(_alias12), new TypedTableContext<T13>(_alias13), new TypedTableContext<T14>(_alias14), new TypedTableContext<TJoin15>(alias)));
            else
                condition = spec.OnRawCondition;

            // The lambda captures the resolved alias and condition and copies the spec's join
            // settings into the underlying join, so the spec object itself is not needed after
            // this point.
            Builder.Join<TJoin15>(j => ApplyJoinSpec(
                j,
                alias,
                spec.CustomJoinType,
                spec.JoinType,
                spec.UseNoLock,
                condition));

            // Keeps the existing aliases in the same order and appends the new alias last, so the
            // next scope's TJoin15 contexts use exactly the alias given to the join above.
            return new DynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, TJoin15>(
                Builder,
                _alias1,
                _alias2,
                _alias3,
                _alias4,
                _alias5,
                _alias6,
                _alias7,
                _alias8,
                _alias9,
                _alias10,
                _alias11,
                _alias12,
                _alias13,
                _alias14,
                alias);
        }

        /// <summary>
        /// Adds one or more select items; the required selector runs first and the optional ones
        /// follow in argument order, so the select list keeps that order.
        /// </summary>
        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14> SelectSql(
            Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedTableContext<T11>, TypedTableContext<T12>, TypedTableContext<T13>, TypedTableContext<T14>, TypedSqlSelectable> selector,
            params Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedTableContext<T11>, TypedTableContext<T12>, TypedTableContext<T13>, TypedTableContext<T14>, TypedSqlSelectable>[] selectors)
        {
            if (selector == null) throw new ArgumentNullException(nameof(selector));
            // Every delegate call gets its own new set of fourteen contexts built from the stored
            // aliases.
            AddSelect(selector(new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2), new TypedTableContext<T3>(_alias3), new TypedTableContext<T4>(_alias4), new TypedTableContext<T5>(_alias5), new TypedTableContext<T6>(_alias6), new TypedTableContext<T7>(_alias7), new TypedTableContext<T8>(_alias8), new TypedTableContext<T9>(_alias9), new TypedTableContext<T10>(_alias10), new TypedTableContext<T11>(_alias11), new TypedTableContext<T12>(_alias12), new TypedTableContext<T13>(_alias13), new TypedTableContext<T14>(_alias14)));
            // An explicit null passed for the params array is treated as no extra selectors; an
            // empty array also adds nothing.
            if (selectors != null)
            {
                foreach (var c in selectors)
                    AddSelect(c(new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2), new TypedTableContext<T3>(_alias3), new TypedTableContext<T4>(_alias4), new TypedTableContext<T5>(_alias5), new TypedTableContext<T6>(_alias6), new TypedTableContext<T7>(_alias7), new TypedTableContext<T8>(_alias8), new TypedTableContext<T9>(_alias9), new TypedTableContext<T10>(_alias10), new TypedTableContext<T11>(_alias11), new TypedTableContext<T12>(_alias12), new TypedTableContext<T13>(_alias13), new TypedTableContext<T14>(_alias14)));
            }
            // Returns this instance rather than a new scope, because adding clauses does not
            // change the set of tables or their aliases.
            return this;
        }

        /// <summary>
        /// Builds one predicate over all fourteen tables and hands it to the base class's AddWhere;
        /// calling this more than once passes each predicate to AddWhere in turn.
        /// </summary>
        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14> WhereSql(
            Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedTableContext<T11>, TypedTableContext<T12>, TypedTableContext<T13>, TypedTableContext<T14>, TypedSqlPredicate> predicate)
        {
            // A null predicate throws before any contexts are built, so nothing is added.
            if (predicate == null) throw new ArgumentNullException(nameof(predicate));
            AddWhere(predicate(new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2), new TypedTableContext<T3>(_alias3), new TypedTableContext<T4>(_alias4), new TypedTableContext<T5>(_alias5), new TypedTableContext<T6>(_alias6), new TypedTableContext<T7>(_alias7), new TypedTableContext<T8>(_alias8), new TypedTableContext<T9>(_alias9), new TypedTableContext<T10>(_alias10), new TypedTableContext<T11>(_alias11), new TypedTableContext<T12>(_alias12), new TypedTableContext<T13>(_alias13), new TypedTableContext<T14>(_alias14)));
            return this;
        }

        /// <summary>
        /// Works like WhereSql but routes the predicate to AddHaving, so it can refer to the same
        /// fourteen aliased tables as the other clauses.
        /// </summary>
        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14> HavingSql(
            Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedTableContext<T11>, TypedTableContext<T12>, TypedTableContext<T13>, TypedTableContext<T14>, TypedSqlPredicate> predicate)
        {
            if (predicate == null) throw new ArgumentNullException(nameof(predicate));
            AddHaving(predicate(new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2), new TypedTableContext<T3>(_alias3), new TypedTableContext<T4>(_alias4), new TypedTableContext<T5>(_alias5), new TypedTableContext<T6>(_alias6), new TypedTableContext<T7>(_alias7), new TypedTableContext<T8>(_alias8), new TypedTableContext<T9>(_alias9), new TypedTableContext<T10>(_alias10), new TypedTableContext<T11>(_alias11), new TypedTableContext<T12>(_alias12), new TypedTableContext<T13>(_alias13), new TypedTableContext<T14>(_alias14)));
            return this;
        }

        /// <summary>
        /// Adds grouping expressions; the required selector is added first and extra selectors
        /// follow in argument order, each given fresh contexts.
        /// </summary>
        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14> GroupBySql(
            Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedTableContext<T11>, TypedTableContext<T12>, TypedTableContext<T13>, TypedTableContext<T14>, TypedSqlExpression> selector,
            params Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedTableContext<T11>, TypedTableContext<T12>, TypedTableContext<T13>, TypedTableContext<T14>, TypedSqlExpression>[] selectors)
        {
            if (selector == null) throw new ArgumentNullException(nameof(selector));
            AddGroupBy(selector(new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2), new TypedTableContext<T3>(_alias3), new TypedTableContext<T4>(_alias4), new TypedTableContext<T5>(_alias5), new TypedTableContext<T6>(_alias6), new TypedTableContext<T7>(_alias7), new TypedTableContext<T8>(_alias8), new TypedTableContext<T9>(_alias9), new TypedTableContext<T10>(_alias10), new TypedTableContext<T11>(_alias11), new TypedTableContext<T12>(_alias12), new TypedTableContext<T13>(_alias13), new TypedTableContext<T14>(_alias14)));
            // As in SelectSql, a null params array is skipped and an empty one adds nothing beyond
            // the first expression.
            if (selectors != null)
            {
                foreach (var c in selectors)
                    AddGroupBy(c(new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2), new TypedTableContext<T3>(_alias3), new TypedTableContext<T4>(_alias4), new TypedTableContext<T5>(_alias5), new TypedTableContext<T6>(_alias6), new TypedTableContext<T7>(_alias7), new TypedTableContext<T8>(_alias8), new TypedTableContext<T9>(_alias9), new TypedTableContext<T10>(_alias10), new TypedTableContext<T11>(_alias11), new TypedTableContext<T12>(_alias12), new TypedTableContext<T13>(_alias13), new TypedTableContext<T14>(_alias14)));
            }
            return this;
        }

        /// <summary>
        /// Adds ordering expressions, which may carry sort direction; the required selector becomes
        /// the first sort key and each extra selector follows in argument order.
        /// </summary>
        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14> OrderBySql(
            Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedTableContext<T11>, TypedTableContext<T12>, TypedTableContext<T13>, TypedTableContext<T14>, TypedSqlOrderExpression> selector,
            params Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedTableContext<T11>, TypedTableContext<T12>, TypedTableContext<T13>, TypedTableContext<T14>, TypedSqlOrderExpression>[] selectors)
        {
            if (selector == null) throw new ArgumentNullException(nameof(selector));
            AddOrderBy(selector(new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2), new TypedTableContext<T3>(_alias3), new TypedTableContext<T4>(_alias4), new TypedTableContext<T5>(_alias5), new TypedTableContext<T6>(_alias6), new TypedTableContext<T7>(_alias7), new TypedTableContext<T8>(_alias8), new TypedTableContext<T9>(_alias9), new TypedTableContext<T10>(_alias10), new TypedTableContext<T11>(_alias11), new TypedTableContext<T12>(_alias12), new TypedTableContext<T13>(_alias13), new TypedTableContext<T14>(_alias14)));
            // A null params array is skipped, so ordering then uses only the first selector.
            if (selectors != null)
            {
                foreach (var c in selectors)
                    AddOrderBy(c(new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2), new TypedTableContext<T3>(_alias3), new TypedTableContext<T4>(_alias4), new TypedTableContext<T5>(_alias5), new TypedTableContext<T6>(_alias6), new TypedTableContext<T7>(_alias7), new TypedTableContext<T8>(_alias8), new TypedTableContext<T9>(_alias9), new TypedTableContext<T10>(_alias10), new TypedTableContext<T11>(_alias11), new TypedTableContext<T12>(_alias12), new TypedTableContext<T13>(_alias13), new TypedTableContext<T14>(_alias14)));
            }
            // Returns the same scope so further clauses or a Join can be chained on it.
            return this;
        }
    }
}

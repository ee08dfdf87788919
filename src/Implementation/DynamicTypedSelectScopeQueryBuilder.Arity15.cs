/*
 * Exposes a typed select scope over fifteen table aliases that wraps one
 * DynamicTypedSelectQueryBuilder<T1> shared by the whole chain. Each clause method builds one
 * TypedTableContext per stored alias and passes them to the caller's lambda. It then hands the
 * returned typed fragment to a base-class Add method. Join registers a sixteenth table on that
 * same builder and returns a new, wider scope carrying all sixteen aliases; the current instance
 * keeps its readonly aliases and stays usable. Clause methods return this, so they chain in any
 * order, and every clause lands on the shared Builder.
 */
namespace DynamORM.Builders.Implementation
{
    using DynamORM.TypedSql;

    /// <summary>
    /// Type parameter TN is paired with field _aliasN in every call below. T1 also goes to the base
    /// class as the root entity type, so the first alias names the query's main table.
    /// </summary>
    internal sealed class DynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15> : DynamicTypedSelectScopeQueryBuilderBase<T1>, IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15>
    {
        /// <summary>
        /// The fifteen aliases are set once by the constructor and never reassigned. Every lambda
        /// sees the same table names, so changing their order here or in the calls breaks the
        /// pairing with T1..T15.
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
        private readonly string _alias15;

        /// <summary>
        /// Stores the aliases exactly as given, with no null or duplicate check, and passes builder
        /// to the base class. The methods below reach that shared query through Builder.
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
            string alias14,
            string alias15)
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
            _alias15 = alias15;
        }

        /// <summary>
        /// Widens the scope by one table. It resolves the caller's specification into an alias and
        /// an ON condition, registers the join on the shared builder, and returns a sixteen-alias
        /// scope for the joined tables.
        /// </summary>
        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, TJoin16> Join<TJoin16>(
            System.Func<TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, TJoin16>, TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, TJoin16>> specification)
        {
            // The null check runs before anything is built, so a null specification adds no join.
            if (specification == null)
            {
                throw new System.ArgumentNullException(nameof(specification));
            }

            // The caller's lambda receives a fresh, empty join builder and must return the
            // configured builder (or another one). A null result is rejected, so only a real
            // specification reaches the join step.
            var spec = specification(new TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, TJoin16>());
            if (spec == null)
            {
                throw new System.ArgumentException("Join specification cannot resolve to null.", nameof(specification));
            }

            // Without an explicit alias, the joined table is named "t16". For example, a spec with
            // Alias null or "" yields alias "t16", which is then used in the ON context, in
            // ApplyJoinSpec and in the returned scope alike.
            var alias = string.IsNullOrEmpty(spec.Alias) ? "t16" : spec.Alias;
            // A typed ON predicate wins over a raw string when both are set. The predicate gets
            // the fifteen existing contexts plus one for TJoin16 under the resolved alias, so it
            // can compare columns of the new table with earlier ones; the scope's Builder renders
            // the result to SQL text. When no typed predicate is given, OnRawCondition is used
            // unchanged, even if it is null.
            var condition = spec.OnSqlPredicate == null
                ? spec.OnRawCondition
                : Builder.RenderScopeSqlPredicate(spec.OnSqlPredicate(
                    new TypedTableContext<T1>(_alias1),
                    new TypedTableContext<T2>(_alias2),
                    new TypedTableContext<T3>(_alias3),
                    new TypedTableContext<T4>(_alias4),
                    new TypedTableContext<T5>(_alias5),
                    new TypedTableContext<T6>(_alias6),
                    new TypedTableContext<T7>(_alias7),
                    new TypedTableContext<T8>(_alias8),
                    new TypedTableContext<T9>(_alias9),
                    new TypedTableContext<T10>(_alias10),
                    new TypedTableContext<T11>(_alias11),
                    new TypedTableContext<T12>(_alias12),
                    new TypedTableContext<T13>(_alias13),
                    new TypedTableContext<T14>(_alias14),
                    new TypedTableContext<T15>(_alias15),
                    new TypedTableContext<TJoin16>(alias)));

            // Forwards the resolved alias, the rendered condition and the spec's join type, custom
            // join type and no-lock flag to ApplyJoinSpec on the shared builder. The values are
            // captured locals, so the lambda sees them as computed above.
            Builder.Join<TJoin16>(j => ApplyJoinSpec(j, alias, spec.CustomJoinType, spec.JoinType, spec.UseNoLock, condition));

            // The new scope reuses the same Builder and appends the new alias as the sixteenth.
            // Clauses added through either scope therefore end up in one query.
            return new DynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, TJoin16>(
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
                _alias15,
                alias);
        }

        /// <summary>
        /// Adds one or more select items. The required selector is evaluated first, then each extra
        /// selector in array order, and each result is passed to AddSelect in that order.
        /// </summary>
        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15> SelectSql(
            System.Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedTableContext<T11>, TypedTableContext<T12>, TypedTableContext<T13>, TypedTableContext<T14>, TypedTableContext<T15>, TypedSqlSelectable> selector,
            params System.Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedTableContext<T11>, TypedTableContext<T12>, TypedTableContext<T13>, TypedTableContext<T14>, TypedTableContext<T15>, TypedSqlSelectable>[] selectors)
        {
            if (selector == null)
            {
                throw new System.ArgumentNullException(nameof(selector));
            }

            // New contexts are built for every lambda call, so selectors share no context
            // instances; they share only the alias strings.
            AddSelect(selector(new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2), new TypedTableContext<T3>(_alias3), new TypedTableContext<T4>(_alias4), new TypedTableContext<T5>(_alias5), new TypedTableContext<T6>(_alias6), new TypedTableContext<T7>(_alias7), new TypedTableContext<T8>(_alias8), new TypedTableContext<T9>(_alias9), new TypedTableContext<T10>(_alias10), new TypedTableContext<T11>(_alias11), new TypedTableContext<T12>(_alias12), new TypedTableContext<T13>(_alias13), new TypedTableContext<T14>(_alias14), new TypedTableContext<T15>(_alias15)));
            // An explicit null for the params array is allowed and just adds nothing beyond the
            // first selector.
            if (selectors != null)
            {
                foreach (var c in selectors)
                {
                    AddSelect(c(new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2), new TypedTableContext<T3>(_alias3), new TypedTableContext<T4>(_alias4), new TypedTableContext<T5>(_alias5), new TypedTableContext<T6>(_alias6), new TypedTableContext<T7>(_alias7), new TypedTableContext<T8>(_alias8), new TypedTableContext<T9>(_alias9), new TypedTableContext<T10>(_alias10), new TypedTableContext<T11>(_alias11), new TypedTableContext<T12>(_alias12), new TypedTableContext<T13>(_alias13), new TypedTableContext<T14>(_alias14), new TypedTableContext<T15>(_alias15)));
                }
            }

            return this;
        }

        /// <summary>
        /// Evaluates the predicate once against the fifteen contexts and passes the result to
        /// AddWhere. Calling this repeatedly calls AddWhere once per call; how the conditions
        /// combine is left to the base class.
        /// </summary>
        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15> WhereSql(
            System.Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedTableContext<T11>, TypedTableContext<T12>, TypedTableContext<T13>, TypedTableContext<T14>, TypedTableContext<T15>, TypedSqlPredicate> predicate)
        {
            // The null check keeps a missing predicate from reaching AddWhere.
            if (predicate == null)
            {
                throw new System.ArgumentNullException(nameof(predicate));
            }

            AddWhere(predicate(new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2), new TypedTableContext<T3>(_alias3), new TypedTableContext<T4>(_alias4), new TypedTableContext<T5>(_alias5), new TypedTableContext<T6>(_alias6), new TypedTableContext<T7>(_alias7), new TypedTableContext<T8>(_alias8), new TypedTableContext<T9>(_alias9), new TypedTableContext<T10>(_alias10), new TypedTableContext<T11>(_alias11), new TypedTableContext<T12>(_alias12), new TypedTableContext<T13>(_alias13), new TypedTableContext<T14>(_alias14), new TypedTableContext<T15>(_alias15)));
            return this;
        }

        /// <summary>
        /// Works like WhereSql but feeds AddHaving. The predicate can use all fifteen aliases,
        /// including joined tables, when filtering grouped rows.
        /// </summary>
        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15> HavingSql(
            System.Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedTableContext<T11>, TypedTableContext<T12>, TypedTableContext<T13>, TypedTableContext<T14>, TypedTableContext<T15>, TypedSqlPredicate> predicate)
        {
            if (predicate == null)
            {
                throw new System.ArgumentNullException(nameof(predicate));
            }

            AddHaving(predicate(new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2), new TypedTableContext<T3>(_alias3), new TypedTableContext<T4>(_alias4), new TypedTableContext<T5>(_alias5), new TypedTableContext<T6>(_alias6), new TypedTableContext<T7>(_alias7), new TypedTableContext<T8>(_alias8), new TypedTableContext<T9>(_alias9), new TypedTableContext<T10>(_alias10), new TypedTableContext<T11>(_alias11), new TypedTableContext<T12>(_alias12), new TypedTableContext<T13>(_alias13), new TypedTableContext<T14>(_alias14), new TypedTableContext<T15>(_alias15)));
            return this;
        }

        /// <summary>
        /// Adds grouping expressions in call order, the required selector first and then the
        /// extras. Each one goes to AddGroupBy separately, so the number of calls matches the
        /// number of lambdas.
        /// </summary>
        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15> GroupBySql(
            System.Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedTableContext<T11>, TypedTableContext<T12>, TypedTableContext<T13>, TypedTableContext<T14>, TypedTableContext<T15>, TypedSqlExpression> selector,
            params System.Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedTableContext<T11>, TypedTableContext<T12>, TypedTableContext<T13>, TypedTableContext<T14>, TypedTableContext<T15>, TypedSqlExpression>[] selectors)
        {
            if (selector == null)
            {
                throw new System.ArgumentNullException(nameof(selector));
            }

            AddGroupBy(selector(new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2), new TypedTableContext<T3>(_alias3), new TypedTableContext<T4>(_alias4), new TypedTableContext<T5>(_alias5), new TypedTableContext<T6>(_alias6), new TypedTableContext<T7>(_alias7), new TypedTableContext<T8>(_alias8), new TypedTableContext<T9>(_alias9), new TypedTableContext<T10>(_alias10), new TypedTableContext<T11>(_alias11), new TypedTableContext<T12>(_alias12), new TypedTableContext<T13>(_alias13), new TypedTableContext<T14>(_alias14), new TypedTableContext<T15>(_alias15)));
            // Like SelectSql, a null extras array is skipped instead of throwing.
            if (selectors != null)
            {
                foreach (var c in selectors)
                {
                    AddGroupBy(c(new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2), new TypedTableContext<T3>(_alias3), new TypedTableContext<T4>(_alias4), new TypedTableContext<T5>(_alias5), new TypedTableContext<T6>(_alias6), new TypedTableContext<T7>(_alias7), new TypedTableContext<T8>(_alias8), new TypedTableContext<T9>(_alias9), new TypedTableContext<T10>(_alias10), new TypedTableContext<T11>(_alias11), new TypedTableContext<T12>(_alias12), new TypedTableContext<T13>(_alias13), new TypedTableContext<T14>(_alias14), new TypedTableContext<T15>(_alias15)));
                }
            }

            return this;
        }

        /// <summary>
        /// Adds ordering terms in the order given, the required selector first and then each extra.
        /// TypedSqlOrderExpression values go to AddOrderBy one by one, so the lambda order here
        /// sets the sort priority.
        /// </summary>
        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15> OrderBySql(
            System.Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedTableContext<T11>, TypedTableContext<T12>, TypedTableContext<T13>, TypedTableContext<T14>, TypedTableContext<T15>, TypedSqlOrderExpression> selector,
            params System.Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedTableContext<T11>, TypedTableContext<T12>, TypedTableContext<T13>, TypedTableContext<T14>, TypedTableContext<T15>, TypedSqlOrderExpression>[] selectors)
        {
            if (selector == null)
            {
                throw new System.ArgumentNullException(nameof(selector));
            }

            // The first ordering term is added before any extras, so it is always the leading term
            // from this call.
            AddOrderBy(selector(new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2), new TypedTableContext<T3>(_alias3), new TypedTableContext<T4>(_alias4), new TypedTableContext<T5>(_alias5), new TypedTableContext<T6>(_alias6), new TypedTableContext<T7>(_alias7), new TypedTableContext<T8>(_alias8), new TypedTableContext<T9>(_alias9), new TypedTableContext<T10>(_alias10), new TypedTableContext<T11>(_alias11), new TypedTableContext<T12>(_alias12), new TypedTableContext<T13>(_alias13), new TypedTableContext<T14>(_alias14), new TypedTableContext<T15>(_alias15)));
            if (selectors != null)
            {
                foreach (var c in selectors)
                {
                    AddOrderBy(c(new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2), new TypedTableContext<T3>(_alias3), new TypedTableContext<T4>(_alias4), new TypedTableContext<T5>(_alias5), new TypedTableContext<T6>(_alias6), new TypedTableContext<T7>(_alias7), new TypedTableContext<T8>(_alias8), new TypedTableContext<T9>(_alias9), new TypedTableContext<T10>(_alias10), new TypedTableContext<T11>(_alias11), new TypedTableContext<T12>(_alias12), new TypedTableContext<T13>(_alias13), new TypedTableContext<T14>(_alias14), new TypedTableContext<T15>(_alias15)));
                }
            }

            return this;
        }
    }
}

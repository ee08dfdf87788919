/*
 * Builds the clauses of a select query that already spans thirteen joined tables, keeping one
 * alias string per table. Every clause method creates fresh TypedTableContext objects from the
 * stored aliases, passes them to the caller's lambda, and hands the returned expression to a
 * helper of the base class (AddSelect, AddWhere, AddHaving, AddGroupBy or AddOrderBy). Join adds a
 * fourteenth table through the shared Builder and returns a new scope of the next arity. That new
 * scope receives the same Builder, the same thirteen aliases and the new alias, so both scopes
 * write into one query. The clause methods return this, so chained calls add to the same instance.
 */
using DynamORM.TypedSql;
using System;

namespace DynamORM.Builders.Implementation
{
    /// <summary>
    /// Only T1 is passed to the base class, which matches the
    /// DynamicTypedSelectQueryBuilder&lt;T1&gt; that it wraps. T2 through T13 are used here only to
    /// type the table contexts given to the caller's lambdas.
    /// </summary>
    internal sealed class DynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13> : DynamicTypedSelectScopeQueryBuilderBase<T1>, IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13>
    {
        /// <summary>
        /// The aliases are kept in join order, so _alias1 pairs with T1 and _alias13 pairs with
        /// T13. Each alias is passed unchanged to the TypedTableContext of the matching type. This
        /// class applies no default for them, so an empty or null alias reaches the contexts as it
        /// was supplied.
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

        /// <summary>
        /// The aliases are stored exactly as given, with no validation. Join below builds the next
        /// arity the same way, by passing the shared builder on with every alias it already holds.
        /// </summary>
        internal DynamicTypedSelectScopeQueryBuilder(DynamicTypedSelectQueryBuilder<T1> builder, string alias1, string alias2, string alias3, string alias4, string alias5, string alias6, string alias7, string alias8, string alias9, string alias10, string alias11, string alias12, string alias13)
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
        }
        #region IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13> Members

        /// <summary>
        /// The caller's function receives a new, empty join specification and must return the
        /// specification to use. It may return a different instance, but it may not return null.
        /// </summary>
        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, TJoin14> Join<TJoin14>(Func<TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, TJoin14>, TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, TJoin14>> specification)
        {
            // This check runs before the lambda is invoked. A null specification therefore throws
            // ArgumentNullException rather than failing partway through a join.
            if (specification == null)
                throw new ArgumentNullException("specification");

            // The lambda runs once, and nothing is registered on the builder before it returns. If
            // the lambda throws, the query is left unchanged.
            TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, TJoin14> spec = specification(
                new TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, TJoin14>());

            // Only a null result is rejected here. A specification with no condition and no alias
            // still passes this check.
            if (spec == null)
                throw new ArgumentException("Join specification cannot resolve to null.", "specification");
            // When the specification leaves its alias null or empty, the new table is named "t14".
            // For example, a join with no alias is referenced as t14 both in its ON predicate and
            // in the scope returned below.
            string alias = string.IsNullOrEmpty(spec.Alias) ? "t14" : spec.Alias;
            // A typed predicate takes precedence: if OnSqlPredicate is set, OnRawCondition is
            // ignored. If neither is set, condition is null and is passed along as null. The
            // predicate receives fourteen contexts, and the last one uses the alias resolved
            // above, so the ON clause can refer to the table being joined.
            var condition = spec.OnSqlPredicate == null
                ? spec.OnRawCondition
                : Builder.RenderScopeSqlPredicate(spec.OnSqlPredicate(new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2), new TypedTableContext<T3>(_alias3), new TypedTableContext<T4>(_alias4), new TypedTableContext<T5>(_alias5), new TypedTableContext<T6>(_alias6), new TypedTableContext<T7>(_alias7), new TypedTableContext<T8>(_alias8), new TypedTableContext<T9>(_alias9), new TypedTableContext<T10>(_alias10), new TypedTableContext<T11>(_alias11), new TypedTableContext<T12>(_alias12), new TypedTableContext<T13>(_alias13), new TypedTableContext<TJoin14>(alias)));

            // The condition is rendered before this call, so the lambda given to Builder.Join only
            // forwards values that are already computed. These are the alias, the custom and
            // standard join types, the no-lock flag and the condition, all passed to the base
            // ApplyJoinSpec.
            Builder.Join<TJoin14>(j => ApplyJoinSpec(
                j,
                alias,
                spec.CustomJoinType,
                spec.JoinType,
                spec.UseNoLock,
                condition));

            // The new scope carries the thirteen existing aliases followed by the resolved
            // fourteenth one, in the same order as its type arguments. This instance stays usable,
            // but its lambdas can reach only the first thirteen tables.
            return new DynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, TJoin14>(Builder, _alias1, _alias2, _alias3, _alias4, _alias5, _alias6, _alias7, _alias8, _alias9, _alias10, _alias11, _alias12, _alias13, alias);
        }

        /// <summary>
        /// At least one selector is required. The params array adds optional further selectors that
        /// go through the same path.
        /// </summary>
        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13> SelectSql(Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedTableContext<T11>, TypedTableContext<T12>, TypedTableContext<T13>, TypedSqlSelectable> selector, params Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedTableContext<T11>, TypedTableContext<T12>, TypedTableContext<T13>, TypedSqlSelectable>[] selectors)
        {
            if (selector == null)
                throw new ArgumentNullException("selector");

            // The first selector is added before any entries of the params array. Select items
            // therefore reach AddSelect in the order the arguments were written.
            AddSelect(selector(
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
                new TypedTableContext<T13>(_alias13)));

            // A null params array is treated as "no extra selectors". Each entry gets its own
            // freshly built set of contexts with the same aliases.
            if (selectors != null)
                foreach (var c in selectors)
                    AddSelect(c(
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
                      new TypedTableContext<T13>(_alias13)));

            // Returning the same instance lets chained calls keep adding to one query.
            return this;
        }

        /// <summary>
        /// Takes exactly one predicate per call. Calling WhereSql again passes another predicate to
        /// AddWhere, and how several predicates are combined is decided there.
        /// </summary>
        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13> WhereSql(Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedTableContext<T11>, TypedTableContext<T12>, TypedTableContext<T13>, TypedSqlPredicate> predicate)
        {
            if (predicate == null)
                throw new ArgumentNullException("predicate");

            // The contexts are built in the same order as the type arguments, so the lambda's
            // first parameter always refers to _alias1 and its last to _alias13.
            AddWhere(predicate(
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
                new TypedTableContext<T13>(_alias13)));

            return this;
        }

        /// <summary>
        /// This has the same shape as WhereSql, but the predicate goes to AddHaving. It can refer
        /// to any of the thirteen tables by its alias.
        /// </summary>
        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13> HavingSql(Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedTableContext<T11>, TypedTableContext<T12>, TypedTableContext<T13>, TypedSqlPredicate> predicate)
        {
            if (predicate == null)
                throw new ArgumentNullException("predicate");

            // The lambda runs at once, so any column it references is resolved against the aliases
            // held now, not when the query is rendered.
            AddHaving(predicate(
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
                new TypedTableContext<T13>(_alias13)));

            return this;
        }

        /// <summary>
        /// At least one grouping expression is required, and the params array may add more. Each
        /// result is a TypedSqlExpression passed to AddGroupBy.
        /// </summary>
        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13> GroupBySql(Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedTableContext<T11>, TypedTableContext<T12>, TypedTableContext<T13>, TypedSqlExpression> selector, params Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedTableContext<T11>, TypedTableContext<T12>, TypedTableContext<T13>, TypedSqlExpression>[] selectors)
        {
            if (selector == null)
                throw new ArgumentNullException("selector");

            // The first expression is added before the params entries, so grouping columns keep
            // their argument order.
            AddGroupBy(selector(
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
                new TypedTableContext<T13>(_alias13)));

            // A null array skips the extra expressions. Otherwise each entry is evaluated against
            // new contexts carrying the same aliases.
            if (selectors != null)
                foreach (var c in selectors)
                    AddGroupBy(c(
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
                      new TypedTableContext<T13>(_alias13)));

            return this;
        }

        /// <summary>
        /// Works like GroupBySql, but each lambda returns a TypedSqlOrderExpression, which goes to
        /// AddOrderBy.
        /// </summary>
        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13> OrderBySql(Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedTableContext<T11>, TypedTableContext<T12>, TypedTableContext<T13>, TypedSqlOrderExpression> selector, params Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedTableContext<T11>, TypedTableContext<T12>, TypedTableContext<T13>, TypedSqlOrderExpression>[] selectors)
        {
            if (selector == null)
                throw new ArgumentNullException("selector");

            // The required selector is added first, so it becomes the first sort key ahead of any
            // params entries.
            AddOrderBy(selector(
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
                new TypedTableContext<T13>(_alias13)));

            // The params entries are added in array order after the first key. For example,
            // OrderBySql(a, b, c) yields the sort keys a, b and c in that order.
            if (selectors != null)
                foreach (var c in selectors)
                    AddOrderBy(c(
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
                      new TypedTableContext<T13>(_alias13)));

            // Returns this instance, matching the other clause methods, so ordering can be chained
            // with further clauses on the same query.
            return this;
        }
        #endregion
    }
}

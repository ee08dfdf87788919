/*
 * Holds the table aliases of a typed select scope over eleven joined tables and turns caller
 * lambdas over those tables into query clauses. Each clause method creates one TypedTableContext
 * per table from the stored aliases and calls the caller's lambda with them. It passes the typed
 * SQL fragment that comes back to a base-class Add method. Join registers a twelfth table on the
 * same wrapped builder and returns a new, wider scope that shares that builder. Clause methods
 * return this instance, so calls chain, and fragments are handed over in the order the calls are
 * made.
 */
using System;
using System.Linq.Expressions;
using DynamORM.TypedSql;

namespace DynamORM.Builders.Implementation
{
    /// <summary>
    /// The eleven type parameters fix the table types by position, and T1 is also the root type of
    /// the wrapped DynamicTypedSelectQueryBuilder.
    /// </summary>
    internal sealed class DynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> : DynamicTypedSelectScopeQueryBuilderBase<T1>, IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11>
    {
        /// <summary>
        /// The alias in slot n always pairs with type parameter Tn when contexts are built, so
        /// alias order must match type order; the aliases never change after construction.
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

        /// <summary>
        /// Stores the aliases exactly as given, without checks, so a null or empty alias reaches
        /// every TypedTableContext unchanged.
        /// </summary>
        internal DynamicTypedSelectScopeQueryBuilder(DynamicTypedSelectQueryBuilder<T1> builder, string alias1, string alias2, string alias3, string alias4, string alias5, string alias6, string alias7, string alias8, string alias9, string alias10, string alias11)
            : base(builder)
        {
            this._alias1 = alias1;
            this._alias2 = alias2;
            this._alias3 = alias3;
            this._alias4 = alias4;
            this._alias5 = alias5;
            this._alias6 = alias6;
            this._alias7 = alias7;
            this._alias8 = alias8;
            this._alias9 = alias9;
            this._alias10 = alias10;
            this._alias11 = alias11;
        }

        /// <summary>
        /// The specification receives a new, empty join builder and must return a configured one,
        /// either that instance or another.
        /// </summary>
        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TJoin12> Join<TJoin12>(Func<TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TJoin12>, TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TJoin12>> specification)
        {
            if (specification == null)
                throw new ArgumentNullException("specification");

            // A specification that returns null is rejected with an ArgumentException before
            // anything is added to the query.
            TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TJoin12> spec = specification(new TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TJoin12>());
            if (spec == null)
                throw new ArgumentException("Join specification cannot resolve to null.", "specification");

            // The default alias depends only on the join's position: a specification that sets no
            // alias, or sets an empty one, gets "t12".
            string alias = string.IsNullOrEmpty(spec.Alias) ? "t12" : spec.Alias;

            // A typed OnSqlPredicate wins over OnRawCondition, and when there is no typed
            // predicate the raw text is used as is, null included. The typed predicate receives
            // twelve contexts, the last one for the new table under the alias resolved above. This
            // lets the ON condition refer to the joined table, and the condition is rendered to a
            // string before the join is registered.
            string condition = spec.OnSqlPredicate == null
                ? spec.OnRawCondition
                : this.Builder.RenderScopeSqlPredicate(
                      spec.OnSqlPredicate(
                          new TypedTableContext<T1>(this._alias1),
                          new TypedTableContext<T2>(this._alias2),
                          new TypedTableContext<T3>(this._alias3),
                          new TypedTableContext<T4>(this._alias4),
                          new TypedTableContext<T5>(this._alias5),
                          new TypedTableContext<T6>(this._alias6),
                          new TypedTableContext<T7>(this._alias7),
                          new TypedTableContext<T8>(this._alias8),
                          new TypedTableContext<T9>(this._alias9),
                          new TypedTableContext<T10>(this._alias10),
                          new TypedTableContext<T11>(this._alias11),
                          new TypedTableContext<TJoin12>(alias)));

            // The join is recorded on the shared builder through a callback that forwards the
            // resolved alias, the join type settings, the no-lock flag and the already rendered
            // condition to ApplyJoinSpec.
            this.Builder.Join<TJoin12>(
                j => this.ApplyJoinSpec(
                    j,
                    alias,
                    spec.CustomJoinType,
                    spec.JoinType,
                    spec.UseNoLock,
                    condition));

            // The new scope wraps the same Builder, so clauses added through it or through this
            // instance go into one query. This instance stays usable but still sees only eleven
            // tables.
            return new DynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TJoin12>(
                this.Builder,
                this._alias1,
                this._alias2,
                this._alias3,
                this._alias4,
                this._alias5,
                this._alias6,
                this._alias7,
                this._alias8,
                this._alias9,
                this._alias10,
                this._alias11,
                alias);
        }

        /// <summary>
        /// At least one selector is required. Further selectors are optional, and each one adds
        /// another entry to the select list.
        /// </summary>
        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> SelectSql(Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedTableContext<T11>, TypedSqlSelectable> selector, params Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedTableContext<T11>, TypedSqlSelectable>[] selectors)
        {
            if (selector == null)
                throw new ArgumentNullException("selector");

            // The first selector is evaluated and added before any of the extra ones. For example,
            // SelectSql(a, b, c) adds a, then b, then c.
            this.AddSelect(selector(new TypedTableContext<T1>(this._alias1), new TypedTableContext<T2>(this._alias2), new TypedTableContext<T3>(this._alias3), new TypedTableContext<T4>(this._alias4), new TypedTableContext<T5>(this._alias5), new TypedTableContext<T6>(this._alias6), new TypedTableContext<T7>(this._alias7), new TypedTableContext<T8>(this._alias8), new TypedTableContext<T9>(this._alias9), new TypedTableContext<T10>(this._alias10), new TypedTableContext<T11>(this._alias11)));
            // An explicit null passed as the params array is skipped, and an empty array adds
            // nothing beyond the first selector.
            if (selectors != null)
            {
                // Each extra selector is called with newly created contexts, so no context object
                // is shared between lambda calls.
                foreach (var c in selectors)
                    this.AddSelect(c(new TypedTableContext<T1>(this._alias1), new TypedTableContext<T2>(this._alias2), new TypedTableContext<T3>(this._alias3), new TypedTableContext<T4>(this._alias4), new TypedTableContext<T5>(this._alias5), new TypedTableContext<T6>(this._alias6), new TypedTableContext<T7>(this._alias7), new TypedTableContext<T8>(this._alias8), new TypedTableContext<T9>(this._alias9), new TypedTableContext<T10>(this._alias10), new TypedTableContext<T11>(this._alias11)));
            }

            // Returns the same scope rather than a copy, so chained calls keep building the same
            // query.
            return this;
        }

        /// <summary>
        /// Each call evaluates exactly one predicate over the eleven tables and passes it to
        /// AddWhere. Calling the method repeatedly adds one predicate per call.
        /// </summary>
        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> WhereSql(Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedTableContext<T11>, TypedSqlPredicate> predicate)
        {
            if (predicate == null)
                throw new ArgumentNullException("predicate");

            this.AddWhere(predicate(new TypedTableContext<T1>(this._alias1), new TypedTableContext<T2>(this._alias2), new TypedTableContext<T3>(this._alias3), new TypedTableContext<T4>(this._alias4), new TypedTableContext<T5>(this._alias5), new TypedTableContext<T6>(this._alias6), new TypedTableContext<T7>(this._alias7), new TypedTableContext<T8>(this._alias8), new TypedTableContext<T9>(this._alias9), new TypedTableContext<T10>(this._alias10), new TypedTableContext<T11>(this._alias11)));
            return this;
        }

        /// <summary>
        /// Follows the same pattern as WhereSql, but the predicate goes to AddHaving.
        /// </summary>
        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> HavingSql(Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedTableContext<T11>, TypedSqlPredicate> predicate)
        {
            if (predicate == null)
                throw new ArgumentNullException("predicate");

            this.AddHaving(predicate(new TypedTableContext<T1>(this._alias1), new TypedTableContext<T2>(this._alias2), new TypedTableContext<T3>(this._alias3), new TypedTableContext<T4>(this._alias4), new TypedTableContext<T5>(this._alias5), new TypedTableContext<T6>(this._alias6), new TypedTableContext<T7>(this._alias7), new TypedTableContext<T8>(this._alias8), new TypedTableContext<T9>(this._alias9), new TypedTableContext<T10>(this._alias10), new TypedTableContext<T11>(this._alias11)));
            return this;
        }

        /// <summary>
        /// Grouping uses TypedSqlExpression instead of a selectable, and it follows the same rules
        /// as SelectSql: the first selector is required and the extras are added in the order
        /// given.
        /// </summary>
        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> GroupBySql(Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedTableContext<T11>, TypedSqlExpression> selector, params Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedTableContext<T11>, TypedSqlExpression>[] selectors)
        {
            if (selector == null)
                throw new ArgumentNullException("selector");

            this.AddGroupBy(selector(new TypedTableContext<T1>(this._alias1), new TypedTableContext<T2>(this._alias2), new TypedTableContext<T3>(this._alias3), new TypedTableContext<T4>(this._alias4), new TypedTableContext<T5>(this._alias5), new TypedTableContext<T6>(this._alias6), new TypedTableContext<T7>(this._alias7), new TypedTableContext<T8>(this._alias8), new TypedTableContext<T9>(this._alias9), new TypedTableContext<T10>(this._alias10), new TypedTableContext<T11>(this._alias11)));
            if (selectors != null)
            {
                foreach (var c in selectors)
                    this.AddGroupBy(c(new TypedTableContext<T1>(this._alias1), new TypedTableContext<T2>(this._alias2), new TypedTableContext<T3>(this._alias3), new TypedTableContext<T4>(this._alias4), new TypedTableContext<T5>(this._alias5), new TypedTableContext<T6>(this._alias6), new TypedTableContext<T7>(this._alias7), new TypedTableContext<T8>(this._alias8), new TypedTableContext<T9>(this._alias9), new TypedTableContext<T10>(this._alias10), new TypedTableContext<T11>(this._alias11)));
            }

            return this;
        }

        /// <summary>
        /// The sort keys are handed to AddOrderBy in argument order. For example, OrderBySql(x, y)
        /// passes x before y, so x is the primary key as far as this method decides.
        /// </summary>
        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> OrderBySql(Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedTableContext<T11>, TypedSqlOrderExpression> selector, params Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedTableContext<T11>, TypedSqlOrderExpression>[] selectors)
        {
            if (selector == null)
                throw new ArgumentNullException("selector");

            this.AddOrderBy(selector(new TypedTableContext<T1>(this._alias1), new TypedTableContext<T2>(this._alias2), new TypedTableContext<T3>(this._alias3), new TypedTableContext<T4>(this._alias4), new TypedTableContext<T5>(this._alias5), new TypedTableContext<T6>(this._alias6), new TypedTableContext<T7>(this._alias7), new TypedTableContext<T8>(this._alias8), new TypedTableContext<T9>(this._alias9), new TypedTableContext<T10>(this._alias10), new TypedTableContext<T11>(this._alias11)));
            if (selectors != null)
            {
                foreach (var c in selectors)
                    this.AddOrderBy(c(new TypedTableContext<T1>(this._alias1), new TypedTableContext<T2>(this._alias2), new TypedTableContext<T3>(this._alias3), new TypedTableContext<T4>(this._alias4), new TypedTableContext<T5>(this._alias5), new TypedTableContext<T6>(this._alias6), new TypedTableContext<T7>(this._alias7), new TypedTableContext<T8>(this._alias8), new TypedTableContext<T9>(this._alias9), new TypedTableContext<T10>(this._alias10), new TypedTableContext<T11>(this._alias11)));
            }

            // Returns this instance so that ordering can be chained with further clauses.
            return this;
        }
    }
}

/*
 * Gives a select query over eight tables a typed scope. Each clause method builds one
 * TypedTableContext per table from the alias stored for that position, passes them to the caller's
 * lambda, and sends the SQL fragment it returns to the matching Add method of the base class. The
 * scope keeps only the shared Builder and eight alias strings fixed at construction, so everything
 * it produces is written into that builder. Join widens the scope: it renders the ON condition
 * against the current aliases plus the new one, registers the join on the same builder, and
 * returns a nine-table scope over it. The clause methods return this, so calls can be chained.
 */
using System;
using System.Linq.Expressions;
using DynamORM.Helpers;
using DynamORM.TypedSql;

namespace DynamORM.Builders.Implementation
{
    /// <summary>
    /// Each type parameter is tied to the alias in the same position: T1 pairs with _alias1 and T8
    /// with _alias8. Every context list below keeps that order, so swapping two arguments would
    /// point a lambda at the wrong table.
    /// </summary>
    internal sealed class DynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8> : DynamicTypedSelectScopeQueryBuilderBase<T1>, IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8>
    {
        /// <summary>
        /// The aliases are set once and never change. Join copies them into the wider scope rather
        /// than recomputing them, so tables keep the names they were joined under.
        /// </summary>
        private readonly string _alias1;
        private readonly string _alias2;
        private readonly string _alias3;
        private readonly string _alias4;
        private readonly string _alias5;
        private readonly string _alias6;
        private readonly string _alias7;
        private readonly string _alias8;

        /// <summary>
        /// The aliases are stored as given, with no null or empty check. The base class keeps
        /// builder, and every clause method and Join writes to it through Builder.
        /// </summary>
        internal DynamicTypedSelectScopeQueryBuilder(DynamicTypedSelectQueryBuilder<T1> builder,
            string alias1, string alias2, string alias3, string alias4,
            string alias5, string alias6, string alias7, string alias8)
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
        }

        /// <summary>
        /// Adds a ninth table and returns a new scope for it. This scope remains usable, and it
        /// still writes to the same builder as the returned one.
        /// </summary>
        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, TJoin9> Join<TJoin9>(
            Func<TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, T7, T8, TJoin9>, TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, T7, T8, TJoin9>> specification)
        {
            if (specification == null)
            {
                // Nothing has been sent to the builder yet, so a null specification leaves the
                // query unchanged.
                throw new ArgumentNullException(nameof(specification));
            }

            // The caller configures a blank join builder and returns either it or another
            // instance. A null result is rejected below because the alias, join type and condition
            // are all read from it.
            TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, T7, T8, TJoin9> spec = specification(new TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, T7, T8, TJoin9>());
            if (spec == null)
            {
                throw new ArgumentException("Join specification cannot resolve to null.", nameof(specification));
            }

            // An unset alias falls back to the positional name: Alias null or "" gives "t9", while
            // Alias "o" stays "o". The resolved alias is used both inside the ON condition and for
            // the joined table, so the two always agree.
            string alias = string.IsNullOrEmpty(spec.Alias) ? "t9" : spec.Alias;

            // A typed ON predicate takes precedence. It is evaluated against the eight current
            // contexts plus one for the new table, then rendered to SQL by the builder.
            // OnRawCondition is used unchanged only when no predicate is set, and it may itself be
            // null.
            string condition = spec.OnSqlPredicate != null
                ? Builder.RenderScopeSqlPredicate(spec.OnSqlPredicate(
                    new TypedTableContext<T1>(_alias1),
                    new TypedTableContext<T2>(_alias2),
                    new TypedTableContext<T3>(_alias3),
                    new TypedTableContext<T4>(_alias4),
                    new TypedTableContext<T5>(_alias5),
                    new TypedTableContext<T6>(_alias6),
                    new TypedTableContext<T7>(_alias7),
                    new TypedTableContext<T8>(_alias8),
                    new TypedTableContext<TJoin9>(alias)))
                : spec.OnRawCondition;

            // The alias and condition are resolved before the join is registered. The lambda
            // therefore only forwards final values to ApplyJoinSpec, along with the join type,
            // custom join type and lock flag taken from the spec.
            Builder.Join<TJoin9>(j => ApplyJoinSpec(j, alias, spec.CustomJoinType,
                spec.JoinType, spec.UseNoLock, condition));

            // The ninth alias is appended after the existing eight, matching the TJoin9 position
            // in the new scope's type parameters.
            return new DynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, TJoin9>(
                Builder,
                _alias1, _alias2, _alias3, _alias4,
                _alias5, _alias6, _alias7, _alias8,
                alias);
        }

        /// <summary>
        /// The first selector is required and is always evaluated first. Any extra selectors follow
        /// in array order, so the select list grows in the same order the arguments were passed.
        /// </summary>
        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8> SelectSql(
            Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedSqlSelectable> selector,
            params Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedSqlSelectable>[] selectors)
        {
            if (selector == null)
            {
                throw new ArgumentNullException(nameof(selector));
            }

            // New contexts are created for every call. They carry only the alias, so the fragment
            // a lambda produces depends on the stored alias strings and on nothing else in this
            // scope.
            AddSelect(selector(
                new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2),
                new TypedTableContext<T3>(_alias3), new TypedTableContext<T4>(_alias4),
                new TypedTableContext<T5>(_alias5), new TypedTableContext<T6>(_alias6),
                new TypedTableContext<T7>(_alias7), new TypedTableContext<T8>(_alias8)));

            // A null params array is treated as having no extra selectors rather than as an error.
            if (selectors != null)
            {
                foreach (Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedSqlSelectable> item in selectors)
                {
                    AddSelect(item(
                        new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2),
                        new TypedTableContext<T3>(_alias3), new TypedTableContext<T4>(_alias4),
                        new TypedTableContext<T5>(_alias5), new TypedTableContext<T6>(_alias6),
                        new TypedTableContext<T7>(_alias7), new TypedTableContext<T8>(_alias8)));
                }
            }

            // The columns are already recorded in the shared builder, so returning this only
            // serves chaining.
            return this;
        }

        /// <summary>
        /// Evaluates the predicate once against the eight contexts and passes the result to
        /// AddWhere. How repeated WhereSql calls are combined is decided there.
        /// </summary>
        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8> WhereSql(
            Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedSqlPredicate> predicate)
        {
            if (predicate == null)
            {
                throw new ArgumentNullException(nameof(predicate));
            }

            AddWhere(predicate(
                new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2),
                new TypedTableContext<T3>(_alias3), new TypedTableContext<T4>(_alias4),
                new TypedTableContext<T5>(_alias5), new TypedTableContext<T6>(_alias6),
                new TypedTableContext<T7>(_alias7), new TypedTableContext<T8>(_alias8)));
            // Returns the same scope, so WhereSql can be followed by further clauses on the same
            // tables.
            return this;
        }

        /// <summary>
        /// Follows the same flow as WhereSql, but the predicate goes to AddHaving and becomes part
        /// of the HAVING clause instead of the WHERE clause.
        /// </summary>
        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8> HavingSql(
            Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedSqlPredicate> predicate)
        {
            if (predicate == null)
            {
                throw new ArgumentNullException(nameof(predicate));
            }

            AddHaving(predicate(
                new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2),
                new TypedTableContext<T3>(_alias3), new TypedTableContext<T4>(_alias4),
                new TypedTableContext<T5>(_alias5), new TypedTableContext<T6>(_alias6),
                new TypedTableContext<T7>(_alias7), new TypedTableContext<T8>(_alias8)));
            return this;
        }

        /// <summary>
        /// Grouping expressions are added one at a time: the required selector first, then the
        /// optional ones in order. A null array adds nothing further.
        /// </summary>
        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8> GroupBySql(
            Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedSqlExpression> selector,
            params Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedSqlExpression>[] selectors)
        {
            if (selector == null)
            {
                throw new ArgumentNullException(nameof(selector));
            }

            AddGroupBy(selector(
                new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2),
                new TypedTableContext<T3>(_alias3), new TypedTableContext<T4>(_alias4),
                new TypedTableContext<T5>(_alias5), new TypedTableContext<T6>(_alias6),
                new TypedTableContext<T7>(_alias7), new TypedTableContext<T8>(_alias8)));
            if (selectors != null)
            {
                foreach (Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedSqlExpression> item in selectors)
                {
                    AddGroupBy(item(
                        new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2),
                        new TypedTableContext<T3>(_alias3), new TypedTableContext<T4>(_alias4),
                        new TypedTableContext<T5>(_alias5), new TypedTableContext<T6>(_alias6),
                        new TypedTableContext<T7>(_alias7), new TypedTableContext<T8>(_alias8)));
                }
            }

            return this;
        }

        /// <summary>
        /// The sort expressions reach AddOrderBy in argument order, starting with the required
        /// selector. Reordering the arguments therefore changes the order in which the builder
        /// receives the sort keys.
        /// </summary>
        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8> OrderBySql(
            Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedSqlOrderExpression> selector,
            params Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedSqlOrderExpression>[] selectors)
        {
            if (selector == null)
            {
                throw new ArgumentNullException(nameof(selector));
            }

            AddOrderBy(selector(
                new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2),
                new TypedTableContext<T3>(_alias3), new TypedTableContext<T4>(_alias4),
                new TypedTableContext<T5>(_alias5), new TypedTableContext<T6>(_alias6),
                new TypedTableContext<T7>(_alias7), new TypedTableContext<T8>(_alias8)));
            // As in SelectSql, a null params array means only the first sort expression is added.
            if (selectors != null)
            {
                foreach (Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedSqlOrderExpression> item in selectors)
                {
                    AddOrderBy(item(
                        new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2),
                        new TypedTableContext<T3>(_alias3), new TypedTableContext<T4>(_alias4),
                        new TypedTableContext<T5>(_alias5), new TypedTableContext<T6>(_alias6),
                        new TypedTableContext<T7>(_alias7), new TypedTableContext<T8>(_alias8)));
                }
            }

            return this;
        }
    }
}

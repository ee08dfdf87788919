/*
 * Two scope builders for typed select queries over four and five tables keep one alias per table
 * and pass each alias to caller lambdas as a typed table context. That way select, where, having,
 * group-by and order-by fragments refer to the right tables before they go to the base class's Add
 * methods. Join adds one table. It runs the caller's specification on a fresh join builder, picks
 * an alias, renders the ON condition, registers the join on the shared underlying builder, and
 * returns a builder one type parameter wider. Every scope object built in a chain is handed the
 * same Builder, so clauses added through any of them land in one query. The clause methods return
 * the same instance for chaining.
 */
#nullable enable
using System;
using System.Linq.Expressions;

namespace DynamORM.Builders.Implementation
{
    using Sql = DynamORM.TypedSql;

    /// <summary>
    /// Scope over four tables. The type parameters T1 to T4 line up with the four stored aliases by
    /// position.
    /// </summary>
    internal sealed class DynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4> : DynamicTypedSelectScopeQueryBuilderBase<T1>, IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4>
    {
        /// <summary>
        /// Each alias goes into the TypedTableContext of the type at the same position, so
        /// fragments built for T1 render against this alias.
        /// </summary>
        private readonly string _alias1;
        private readonly string _alias2;
        private readonly string _alias3;
        private readonly string _alias4;

        /// <summary>
        /// Stores the builder in the base and keeps the aliases exactly as given, with no null or
        /// empty checks, so whatever the caller passes is what every rendered fragment uses.
        /// </summary>
        internal DynamicTypedSelectScopeQueryBuilder(
            DynamicTypedSelectQueryBuilder<T1> builder,
            string alias1,
            string alias2,
            string alias3,
            string alias4)
            : base(builder)
        {
            _alias1 = alias1;
            _alias2 = alias2;
            _alias3 = alias3;
            _alias4 = alias4;
        }

        /// <summary>
        /// Adds a fifth table and returns a five-table scope that has the existing aliases plus the
        /// new one.
        /// </summary>
        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, TJoin5> Join<TJoin5>(
            Func<TypedScopeJoinBuilder<T1, T2, T3, T4, TJoin5>, TypedScopeJoinBuilder<T1, T2, T3, T4, TJoin5>> specification)
        {
            if (specification == null)
                throw new ArgumentNullException(nameof(specification));

            // The specification gets a new, empty join builder, and whatever it returns is read as
            // the join settings. It may return the same object after setting values on it, or a
            // different one.
            var spec = specification(new TypedScopeJoinBuilder<T1, T2, T3, T4, TJoin5>());
            if (spec == null)
                throw new ArgumentException("Join specification cannot resolve to null.", nameof(specification));

            // Falls back to "t5" only when the alias is null or empty. For example, Alias "" gives
            // "t5" and Alias "o" keeps "o". The fallback is chosen without looking at the other
            // four aliases.
            var alias = string.IsNullOrEmpty(spec.Alias) ? "t5" : spec.Alias;

            // A typed predicate takes priority over a raw condition. The fifth context is built
            // from the alias just chosen, so the ON clause can refer to the new table under the
            // name it will get in the query. With no typed predicate, OnRawCondition is passed on
            // unchanged, including when it is null.
            string condition = spec.OnSqlPredicate == null
                ? spec.OnRawCondition
                : Builder.RenderScopeSqlPredicate(
                    spec.OnSqlPredicate(
                        new Sql.TypedTableContext<T1>(_alias1),
                        new Sql.TypedTableContext<T2>(_alias2),
                        new Sql.TypedTableContext<T3>(_alias3),
                        new Sql.TypedTableContext<T4>(_alias4),
                        new Sql.TypedTableContext<TJoin5>(alias)));
            // The condition and alias are worked out before this call, so the lambda captures
            // final strings rather than re-running the caller's predicate. ApplyJoinSpec in the
            // base turns these settings into the join.
            Builder.Join<TJoin5>(
                j => ApplyJoinSpec(j, alias, spec.CustomJoinType, spec.JoinType, spec.UseNoLock, condition));

            // The wider scope shares this Builder, so this four-table instance can still add
            // clauses to the same query afterwards.
            return new DynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, TJoin5>(
                Builder, _alias1, _alias2, _alias3, _alias4, alias);
        }

        /// <summary>
        /// The first selector is required and the params selectors are optional. Each one is called
        /// with its own new set of contexts and added in argument order, first selector first.
        /// </summary>
        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4> SelectSql(
            Func<Sql.TypedTableContext<T1>, Sql.TypedTableContext<T2>, Sql.TypedTableContext<T3>, Sql.TypedTableContext<T4>, Sql.TypedSqlSelectable> selector,
            params Func<Sql.TypedTableContext<T1>, Sql.TypedTableContext<T2>, Sql.TypedTableContext<T3>, Sql.TypedTableContext<T4>, Sql.TypedSqlSelectable>[] selectors)
        {
            if (selector == null)
                throw new ArgumentNullException(nameof(selector));

            AddSelect(selector(new Sql.TypedTableContext<T1>(_alias1), new Sql.TypedTableContext<T2>(_alias2), new Sql.TypedTableContext<T3>(_alias3), new Sql.TypedTableContext<T4>(_alias4)));

            // An explicit null params array is treated like no extra selectors, not as an error.
            if (selectors != null)
            {
                foreach (var item in selectors)
                    AddSelect(item(new Sql.TypedTableContext<T1>(_alias1), new Sql.TypedTableContext<T2>(_alias2), new Sql.TypedTableContext<T3>(_alias3), new Sql.TypedTableContext<T4>(_alias4)));
            }

            return this;
        }

        /// <summary>
        /// Calls the predicate once with the four contexts and passes the result to AddWhere. How
        /// several WhereSql calls are combined is left to the base.
        /// </summary>
        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4> WhereSql(
            Func<Sql.TypedTableContext<T1>, Sql.TypedTableContext<T2>, Sql.TypedTableContext<T3>, Sql.TypedTableContext<T4>, Sql.TypedSqlPredicate> predicate)
        {
            if (predicate == null)
                throw new ArgumentNullException(nameof(predicate));

            AddWhere(predicate(new Sql.TypedTableContext<T1>(_alias1), new Sql.TypedTableContext<T2>(_alias2), new Sql.TypedTableContext<T3>(_alias3), new Sql.TypedTableContext<T4>(_alias4)));
            return this;
        }

        /// <summary>
        /// Works like WhereSql but sends the predicate to AddHaving, so it filters grouped rows. It
        /// can refer to any of the four aliases.
        /// </summary>
        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4> HavingSql(
            Func<Sql.TypedTableContext<T1>, Sql.TypedTableContext<T2>, Sql.TypedTableContext<T3>, Sql.TypedTableContext<T4>, Sql.TypedSqlPredicate> predicate)
        {
            if (predicate == null)
                throw new ArgumentNullException(nameof(predicate));

            AddHaving(predicate(new Sql.TypedTableContext<T1>(_alias1), new Sql.TypedTableContext<T2>(_alias2), new Sql.TypedTableContext<T3>(_alias3), new Sql.TypedTableContext<T4>(_alias4)));
            return this;
        }

        /// <summary>
        /// Group-by expressions are added in argument order, which is the order the grouping keys
        /// are added.
        /// </summary>
        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4> GroupBySql(
            Func<Sql.TypedTableContext<T1>, Sql.TypedTableContext<T2>, Sql.TypedTableContext<T3>, Sql.TypedTableContext<T4>, Sql.TypedSqlExpression> selector,
            params Func<Sql.TypedTableContext<T1>, Sql.TypedTableContext<T2>, Sql.TypedTableContext<T3>, Sql.TypedTableContext<T4>, Sql.TypedSqlExpression>[] selectors)
        {
            if (selector == null)
                throw new ArgumentNullException(nameof(selector));

            AddGroupBy(selector(new Sql.TypedTableContext<T1>(_alias1), new Sql.TypedTableContext<T2>(_alias2), new Sql.TypedTableContext<T3>(_alias3), new Sql.TypedTableContext<T4>(_alias4)));

            if (selectors != null)
            {
                foreach (var item in selectors)
                    AddGroupBy(item(new Sql.TypedTableContext<T1>(_alias1), new Sql.TypedTableContext<T2>(_alias2), new Sql.TypedTableContext<T3>(_alias3), new Sql.TypedTableContext<T4>(_alias4)));
            }

            return this;
        }

        /// <summary>
        /// Order expressions are added in argument order. The first one becomes the primary sort
        /// key if the base keeps insertion order.
        /// </summary>
        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4> OrderBySql(
            Func<Sql.TypedTableContext<T1>, Sql.TypedTableContext<T2>, Sql.TypedTableContext<T3>, Sql.TypedTableContext<T4>, Sql.TypedSqlOrderExpression> selector,
            params Func<Sql.TypedTableContext<T1>, Sql.TypedTableContext<T2>, Sql.TypedTableContext<T3>, Sql.TypedTableContext<T4>, Sql.TypedSqlOrderExpression>[] selectors)
        {
            if (selector == null)
                throw new ArgumentNullException(nameof(selector));

            AddOrderBy(selector(new Sql.TypedTableContext<T1>(_alias1), new Sql.TypedTableContext<T2>(_alias2), new Sql.TypedTableContext<T3>(_alias3), new Sql.TypedTableContext<T4>(_alias4)));

            if (selectors != null)
            {
                foreach (var item in selectors)
                    AddOrderBy(item(new Sql.TypedTableContext<T1>(_alias1), new Sql.TypedTableContext<T2>(_alias2), new Sql.TypedTableContext<T3>(_alias3), new Sql.TypedTableContext<T4>(_alias4)));
            }

            return this;
        }
    }

    /// <summary>
    /// Scope over five tables, produced by the four-table Join. It repeats the same pattern with
    /// one more alias and a Join that moves to six tables.
    /// </summary>
    internal sealed class DynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5> : DynamicTypedSelectScopeQueryBuilderBase<T1>, IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5>
    {
        private readonly string _alias1;
        private readonly string _alias2;
        private readonly string _alias3;
        private readonly string _alias4;
        /// <summary>
        /// Alias of the table joined last. It is either the caller's alias or the "t5" default
        /// chosen by the four-table Join.
        /// </summary>
        private readonly string _alias5;

        /// <summary>
        /// All five aliases are stored unchanged. Their order must match T1 to T5, because each
        /// context pairs an alias with the type at the same position.
        /// </summary>
        internal DynamicTypedSelectScopeQueryBuilder(
            DynamicTypedSelectQueryBuilder<T1> builder,
            string alias1,
            string alias2,
            string alias3,
            string alias4,
            string alias5)
            : base(builder)
        {
            _alias1 = alias1;
            _alias2 = alias2;
            _alias3 = alias3;
            _alias4 = alias4;
            _alias5 = alias5;
        }

        /// <summary>
        /// Adds a sixth table and returns a six-table scope that carries every alias gathered so
        /// far.
        /// </summary>
        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, TJoin6> Join<TJoin6>(
            Func<TypedScopeJoinBuilder<T1, T2, T3, T4, T5, TJoin6>, TypedScopeJoinBuilder<T1, T2, T3, T4, T5, TJoin6>> specification)
        {
            if (specification == null)
                throw new ArgumentNullException(nameof(specification));

            // The specification gets a new six-table join builder, and its return value supplies
            // the alias, join type, lock hint and condition.
            var spec = specification(new TypedScopeJoinBuilder<T1, T2, T3, T4, T5, TJoin6>());
            if (spec == null)
                throw new ArgumentException("Join specification cannot resolve to null.", nameof(specification));

            // A null or empty alias becomes "t6". For example, after a chain that used only
            // default aliases, the new table is "t6" next to "t5".
            var alias = string.IsNullOrEmpty(spec.Alias) ? "t6" : spec.Alias;

            // As in the four-table version, OnSqlPredicate beats OnRawCondition. The sixth context
            // uses the alias chosen above so the ON clause can point at the table being joined.
            string condition = spec.OnSqlPredicate == null
                ? spec.OnRawCondition
                : Builder.RenderScopeSqlPredicate(
                    spec.OnSqlPredicate(
                        new Sql.TypedTableContext<T1>(_alias1),
                        new Sql.TypedTableContext<T2>(_alias2),
                        new Sql.TypedTableContext<T3>(_alias3),
                        new Sql.TypedTableContext<T4>(_alias4),
                        new Sql.TypedTableContext<T5>(_alias5),
                        new Sql.TypedTableContext<TJoin6>(alias)));
            // The join is registered on the shared builder at once, so it comes after the joins
            // added by earlier scopes.
            Builder.Join<TJoin6>(
                j => ApplyJoinSpec(j, alias, spec.CustomJoinType, spec.JoinType, spec.UseNoLock, condition));

            // The six-table scope gets the same Builder and all six aliases in type-parameter
            // order.
            return new DynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, TJoin6>(
                Builder, _alias1, _alias2, _alias3, _alias4, _alias5, alias);
        }

        /// <summary>
        /// Mirrors the four-table SelectSql with a fifth context. The required selector is added
        /// first, then any extra ones in order.
        /// </summary>
        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5> SelectSql(
            Func<Sql.TypedTableContext<T1>, Sql.TypedTableContext<T2>, Sql.TypedTableContext<T3>, Sql.TypedTableContext<T4>, Sql.TypedTableContext<T5>, Sql.TypedSqlSelectable> selector,
            params Func<Sql.TypedTableContext<T1>, Sql.TypedTableContext<T2>, Sql.TypedTableContext<T3>, Sql.TypedTableContext<T4>, Sql.TypedTableContext<T5>, Sql.TypedSqlSelectable>[] selectors)
        {
            if (selector == null)
                throw new ArgumentNullException(nameof(selector));

            AddSelect(selector(new Sql.TypedTableContext<T1>(_alias1), new Sql.TypedTableContext<T2>(_alias2), new Sql.TypedTableContext<T3>(_alias3), new Sql.TypedTableContext<T4>(_alias4), new Sql.TypedTableContext<T5>(_alias5)));

            // A null params array is skipped, so a call with only the first selector adds exactly
            // one select item.
            if (selectors != null)
            {
                foreach (var item in selectors)
                    AddSelect(item(new Sql.TypedTableContext<T1>(_alias1), new Sql.TypedTableContext<T2>(_alias2), new Sql.TypedTableContext<T3>(_alias3), new Sql.TypedTableContext<T4>(_alias4), new Sql.TypedTableContext<T5>(_alias5)));
            }

            return this;
        }

        /// <summary>
        /// Passes five fresh contexts to the predicate, so a single condition can compare columns
        /// from any of the joined tables.
        /// </summary>
        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5> WhereSql(
            Func<Sql.TypedTableContext<T1>, Sql.TypedTableContext<T2>, Sql.TypedTableContext<T3>, Sql.TypedTableContext<T4>, Sql.TypedTableContext<T5>, Sql.TypedSqlPredicate> predicate)
        {
            if (predicate == null)
                throw new ArgumentNullException(nameof(predicate));

            AddWhere(predicate(new Sql.TypedTableContext<T1>(_alias1), new Sql.TypedTableContext<T2>(_alias2), new Sql.TypedTableContext<T3>(_alias3), new Sql.TypedTableContext<T4>(_alias4), new Sql.TypedTableContext<T5>(_alias5)));
            return this;
        }

        /// <summary>
        /// Sends the rendered predicate to AddHaving. It can refer to columns or aggregates of any
        /// of the five tables.
        /// </summary>
        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5> HavingSql(
            Func<Sql.TypedTableContext<T1>, Sql.TypedTableContext<T2>, Sql.TypedTableContext<T3>, Sql.TypedTableContext<T4>, Sql.TypedTableContext<T5>, Sql.TypedSqlPredicate> predicate)
        {
            if (predicate == null)
                throw new ArgumentNullException(nameof(predicate));

            AddHaving(predicate(new Sql.TypedTableContext<T1>(_alias1), new Sql.TypedTableContext<T2>(_alias2), new Sql.TypedTableContext<T3>(_alias3), new Sql.TypedTableContext<T4>(_alias4), new Sql.TypedTableContext<T5>(_alias5)));
            return this;
        }

        /// <summary>
        /// The first expression is required and the rest are optional. Every expression is sent to
        /// AddGroupBy in argument order.
        /// </summary>
        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5> GroupBySql(
            Func<Sql.TypedTableContext<T1>, Sql.TypedTableContext<T2>, Sql.TypedTableContext<T3>, Sql.TypedTableContext<T4>, Sql.TypedTableContext<T5>, Sql.TypedSqlExpression> selector,
            params Func<Sql.TypedTableContext<T1>, Sql.TypedTableContext<T2>, Sql.TypedTableContext<T3>, Sql.TypedTableContext<T4>, Sql.TypedTableContext<T5>, Sql.TypedSqlExpression>[] selectors)
        {
            if (selector == null)
                throw new ArgumentNullException(nameof(selector));

            AddGroupBy(selector(new Sql.TypedTableContext<T1>(_alias1), new Sql.TypedTableContext<T2>(_alias2), new Sql.TypedTableContext<T3>(_alias3), new Sql.TypedTableContext<T4>(_alias4), new Sql.TypedTableContext<T5>(_alias5)));

            if (selectors != null)
            {
                foreach (var item in selectors)
                    AddGroupBy(item(new Sql.TypedTableContext<T1>(_alias1), new Sql.TypedTableContext<T2>(_alias2), new Sql.TypedTableContext<T3>(_alias3), new Sql.TypedTableContext<T4>(_alias4), new Sql.TypedTableContext<T5>(_alias5)));
            }

            return this;
        }

        /// <summary>
        /// Order expressions from all five tables go to AddOrderBy in argument order. A null
        /// extra-selector array adds nothing beyond the first selector.
        /// </summary>
        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5> OrderBySql(
            Func<Sql.TypedTableContext<T1>, Sql.TypedTableContext<T2>, Sql.TypedTableContext<T3>, Sql.TypedTableContext<T4>, Sql.TypedTableContext<T5>, Sql.TypedSqlOrderExpression> selector,
            params Func<Sql.TypedTableContext<T1>, Sql.TypedTableContext<T2>, Sql.TypedTableContext<T3>, Sql.TypedTableContext<T4>, Sql.TypedTableContext<T5>, Sql.TypedSqlOrderExpression>[] selectors)
        {
            if (selector == null)
                throw new ArgumentNullException(nameof(selector));

            AddOrderBy(selector(new Sql.TypedTableContext<T1>(_alias1), new Sql.TypedTableContext<T2>(_alias2), new Sql.TypedTableContext<T3>(_alias3), new Sql.TypedTableContext<T4>(_alias4), new Sql.TypedTableContext<T5>(_alias5)));

            if (selectors != null)
            {
                foreach (var item in selectors)
                    AddOrderBy(item(new Sql.TypedTableContext<T1>(_alias1), new Sql.TypedTableContext<T2>(_alias2), new Sql.TypedTableContext<T3>(_alias3), new Sql.TypedTableContext<T4>(_alias4), new Sql.TypedTableContext<T5>(_alias5)));
            }

            return this;
        }
    }
}

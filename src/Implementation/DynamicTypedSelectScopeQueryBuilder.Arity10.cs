/*
 * Builds the clauses of a SELECT over ten joined tables, each typed by one generic parameter and
 * known in SQL by the alias stored at the same position. Every clause method creates a fresh
 * TypedTableContext per alias, passes the contexts to the caller's lambda, and hands the typed
 * fragment it returns to the matching Add method of the base class, which works through the shared
 * Builder. Join registers an eleventh table on that same Builder and returns a new, wider scope
 * built from this scope's aliases plus the new one. Clause methods return this, so calls chain on
 * one scope.
 */
using System;
using System.Linq;
using DynamORM.Builders.Extensions;
using DynamORM.Enumerations;
using DynamORM.Mapper.Implementation;
using DynamORM.TypedSql;

namespace DynamORM.Builders.Implementation
{
    /// <summary>
    /// The base class is generic only over T1, so the query state lives in the first table's
    /// builder; T2 to T10 are used here only to type the lambda arguments.
    /// </summary>
    internal sealed class DynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> :
        DynamicTypedSelectScopeQueryBuilderBase<T1>,
        IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10>
    {
        /// <summary>
        /// The ten aliases follow the order of the type parameters and are fixed at construction,
        /// so table N is always rendered with alias N in every clause this scope builds.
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

        /// <summary>
        /// The aliases are stored as given, without checks; a null or empty alias reaches
        /// TypedTableContext unchanged.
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
            string alias10


            )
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

        }


        /// <summary>
        /// The order is: check the callback, let it configure an empty join builder, choose the
        /// alias, render the ON condition, register the join, and return the wider scope; the alias
        /// must be chosen first because both the condition and the new scope use it.
        /// </summary>
        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TJoin11> Join<TJoin11>(
          Func<TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TJoin11>, TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TJoin11>> specification)
        {
            if (specification == null)
                throw new ArgumentNullException(nameof(specification));

            // The callback receives a blank TypedScopeJoinBuilder and must return the configured
            // builder, which may be the same instance.
            var spec = specification(new TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TJoin11>());

            // A null callback gives ArgumentNullException, while a callback that returns null
            // gives ArgumentException; both name the specification parameter.
            if (spec == null)
                throw new ArgumentException("Join specification cannot resolve to null.", nameof(specification));

            // With no alias set, or an empty one, the joined table becomes "t11" after its
            // position; for example, a join with only a typed ON predicate renders the new table's
            // columns with t11 in that predicate and in every later clause.
            var alias = string.IsNullOrEmpty(spec.Alias) ? "t11" : spec.Alias;
            // The typed predicate wins over the raw one: it receives contexts for all ten existing
            // tables plus the new table under the chosen alias, and the result is turned into SQL
            // text by the builder. Only when no typed predicate is set is OnRawCondition used as
            // it stands, which may also be null.
            var condition = spec.OnSqlPredicate != null
                ? Builder.RenderScopeSqlPredicate(
                    spec.OnSqlPredicate(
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
                        new TypedTableContext<TJoin11>(alias)))
                : spec.OnRawCondition;

            // The join is added to the shared builder, and ApplyJoinSpec passes on the alias, the
            // custom or standard join type, the no-lock flag and the condition computed above.
            Builder.Join<TJoin11>(j =>
                ApplyJoinSpec(j, alias, spec.CustomJoinType, spec.JoinType, spec.UseNoLock, condition));

            // The new scope gets the same Builder and the ten aliases in their original order,
            // with the join alias appended last, so its eleventh context matches the table just
            // joined; this scope stays usable on the same query.
            return new DynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TJoin11>(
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

                alias);
        }

        /// <summary>
        /// At least one column is required; any extra selectors are evaluated after it in argument
        /// order, and each lambda gets new contexts built from the same aliases.
        /// </summary>
        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> SelectSql(
            Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedSqlSelectable> selector,
            params Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedSqlSelectable>[] selectors)
        {
            // This check covers only the first selector; entries of the params array are not
            // checked.
            if (selector == null)
                throw new ArgumentNullException(nameof(selector));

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
                new TypedTableContext<T10>(_alias10)));

            // The array is empty when no extras are passed and null only when null is passed
            // explicitly; a null entry inside it would be invoked and throw
            // NullReferenceException.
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
                        new TypedTableContext<T10>(_alias10)));

            return this;
        }

        /// <summary>
        /// This method takes exactly one predicate per call; how several WhereSql calls are
        /// combined is decided in AddWhere, not here.
        /// </summary>
        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> WhereSql(
            Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedSqlPredicate> predicate)
        {
            if (predicate == null)
                throw new ArgumentNullException(nameof(predicate));

            // The predicate is evaluated at once, so values it captures are read at this call, not
            // when the query runs.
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
                new TypedTableContext<T10>(_alias10)));
            return this;
        }

        /// <summary>
        /// The method is shaped like WhereSql, but the predicate goes to AddHaving, so it belongs
        /// with the grouping and may refer to grouped or aggregated expressions.
        /// </summary>
        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> HavingSql(
            Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedSqlPredicate> predicate)
        {
            if (predicate == null)
                throw new ArgumentNullException(nameof(predicate));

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
                new TypedTableContext<T10>(_alias10)));
            return this;
        }

        /// <summary>
        /// Each lambda yields a plain TypedSqlExpression rather than a selectable, so grouping keys
        /// are added without the alias handling that select columns have.
        /// </summary>
        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> GroupBySql(
            Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedSqlExpression> selector,
            params Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedSqlExpression>[] selectors)
        {
            if (selector == null)
                throw new ArgumentNullException(nameof(selector));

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
                new TypedTableContext<T10>(_alias10)));

            // As in SelectSql, a null array is skipped and the extra keys follow the first one in
            // argument order.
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
                        new TypedTableContext<T10>(_alias10)));

            return this;
        }

        /// <summary>
        /// Each lambda returns a TypedSqlOrderExpression, the ordering counterpart of the grouping
        /// expressions; the first is required and the rest follow in argument order.
        /// </summary>
        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> OrderBySql(
            Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedSqlOrderExpression> selector,
            params Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedSqlOrderExpression>[] selectors)
        {
            if (selector == null)
                throw new ArgumentNullException(nameof(selector));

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
                new TypedTableContext<T10>(_alias10)));

            // A null selectors array adds nothing further, and an empty one leaves the loop
            // without work.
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
                        new TypedTableContext<T10>(_alias10)));

            // The same instance is returned, so chained calls keep adding to the same ten-alias
            // scope and the same builder.
            return this;
        }
    }
}

using System;
using System.Linq.Expressions;
using DynamORM.Helpers;
using DynamORM.TypedSql;

namespace DynamORM.Builders {
    /// <summary>
    /// Type safe version of <see cref="IDynamicQueryBuilder"/> for table select records.
    /// </summary>
    /// <typeparam name="T">Type of table</typeparam>
    public interface IDynamicTypedSelectQueryBuilder<T> : IDynamicSelectQueryBuilder {
        /// <summary>Adds join condition on SQL level and allow to specify <see cref="DynamicJoinType"/>.</summary>
        /// <typeparam name="TRight">Type of right table.</typeparam>
        /// <param name="on">On SQL predicate.</param>
        /// <param name="alias">Table alias.</param>
        /// <param name="joinType">Type of join.</param>
        /// <param name="noLock">Place nolock hint.</param>
        /// <returns>Instance of this object to allow fluent API.</returns>
        IDynamicTypedSelectQueryBuilder<T> Join<TRight>(Expression<Func<T, TRight, bool>> on, string alias = null, DynamicJoinType joinType = DynamicJoinType.Inner, bool noLock = false);
        
        /// <summary>Adds join condition on SQL level and allow to specify <see cref="DynamicJoinType"/>.</summary>
        /// <typeparam name="TRight">Type of right table.</typeparam>
        /// <param name="on">On SQL predicate.</param>
        /// <param name="alias">Table alias.</param>
        /// <param name="joinType">Type of join.</param>
        /// <param name="noLock">Place nolock hint.</param>
        /// <returns>Instance of this object to allow fluent API.</returns>
        IDynamicTypedSelectQueryBuilder<T> Join<TRight>(Expression<Func<T, TRight, bool>> on, string alias, string joinType, bool noLock = false);

        /// <summary>
        /// Builds a typed join using the fluent join builder.
        /// </summary>
        /// <typeparam name="TRight">Right table type.</typeparam>
        /// <param name="specification">Join builder specification.</param>
        /// <returns>Instance of this object to allow fluent API.</returns>
        IDynamicTypedSelectQueryBuilder<T> Join<TRight>(Func<TypedJoinBuilder<T, TRight>, TypedJoinBuilder<T, TRight>> specification);

        /// <summary>Adds query user defined condition on object level.</summary>
        /// <param name="predicate">Object predicate.</param>
        /// <returns>Instance of this object to allow fluent API.</returns>
        IDynamicTypedSelectQueryBuilder<T> Where(Expression<Func<T, bool>> predicate);

        /// <summary>Sets SQL having operation on query.</summary>
        /// <param name="predicate">Object predicate.</param>
        /// <returns>Instance of this object to allow fluent API.</returns>
        IDynamicTypedSelectQueryBuilder<T> Having(Expression<Func<T, bool>> predicate);

        /// <summary>Sets select columns using object selector.</summary>
        /// <param name="selector">Object selector.</param>
        /// <param name="selectors">Object selectors.</param>
        /// <typeparam name="TResult">Type of object property.</typeparam>
        /// <returns>Instance of this object to allow fluent API.</returns>
        IDynamicTypedSelectQueryBuilder<T> Select<TResult>(Expression<Func<T, TResult>> selector, params Expression<Func<T, TResult>>[] selectors);

        /// <summary>Sets group by for query on object level.</summary>
        /// <param name="selector">Object selector.</param>
        /// <param name="selectors">Object selectors.</param>
        /// <typeparam name="TResult">Type of property.</typeparam>
        /// <returns>Instance of this object to allow fluent API.</returns>
        IDynamicTypedSelectQueryBuilder<T> GroupBy<TResult>(Expression<Func<T, TResult>> selector, params Expression<Func<T, TResult>>[] selectors);

        /// <summary>Sets order by for query on object level or in the given direction.</summary>
        /// <param name="selector">Object selector.</param>
        /// <param name="selectors">Object selectors.</param>
        /// <typeparam name="TResult">Type of property.</typeparam>
        /// <returns>Instance of this object to allow fluent API.</returns>
        IDynamicTypedSelectQueryBuilder<T> OrderBy<TResult>(Expression<Func<T, TResult>> selector, params Expression<Func<T, TResult>>[] selectors);

        /// <summary>
        /// Defines selected columns using typed SQL selectables.
        /// </summary>
        /// <param name="selector">First selectable factory.</param>
        /// <param name="selectors">Additional selectable factories.</param>
        /// <returns>Instance of this object to allow fluent API.</returns>
        IDynamicTypedSelectQueryBuilder<T> SelectSql(Func<TypedTableContext<T>, TypedSqlSelectable> selector, params Func<TypedTableContext<T>, TypedSqlSelectable>[] selectors);

        /// <summary>
        /// Adds user defined filtering condition built with typed SQL expressions.
        /// </summary>
        /// <param name="predicate">SQL where predicate factory.</param>
        /// <returns>Instance of this object to allow fluent API.</returns>
        IDynamicTypedSelectQueryBuilder<T> WhereSql(Func<TypedTableContext<T>, TypedSqlPredicate> predicate);

        /// <summary>
        /// Adds having predicate using fluent SQL expression API.
        /// </summary>
        /// <param name="predicate">Predicate factory.</param>
        /// <returns>Instance of this object to allow fluent API.</returns>
        IDynamicTypedSelectQueryBuilder<T> HavingSql(Func<TypedTableContext<T>, TypedSqlPredicate> predicate);

        /// <summary>
        /// Adds group-by clauses using typed SQL expressions.
        /// </summary>
        /// <param name="selector">First expression factory.</param>
        /// <param name="selectors">Additional expression factories.</param>
        /// <returns>Instance of this object to allow fluent API.</returns>
        IDynamicTypedSelectQueryBuilder<T> GroupBySql(Func<TypedTableContext<T>, TypedSqlExpression> selector, params Func<TypedTableContext<T>, TypedSqlExpression>[] selectors);

        /// <summary>
        /// Adds order-by clauses using typed SQL expressions.
        /// </summary>
        /// <param name="selector">First expression factory.</param>
        /// <param name="selectors">Additional expression factories.</param>
        /// <returns>Instance of this object to allow fluent API.</returns>
        IDynamicTypedSelectQueryBuilder<T> OrderBySql(Func<TypedTableContext<T>, TypedSqlOrderExpression> selector, params Func<TypedTableContext<T>, TypedSqlOrderExpression>[] selectors);

        /// <summary>
        /// Defines selected columns using typed SQL selectables across two typed tables.
        /// </summary>
        /// <param name="selector">First selectable factory.</param>
        /// <param name="selectors">Additional selectable factories.</param>
        /// <returns>Instance of this object to allow fluent API.</returns>
        IDynamicTypedSelectQueryBuilder<T> SelectSql<TJoin1>(Func<TypedTableContext<T>, TypedTableContext<TJoin1>, TypedSqlSelectable> selector, params Func<TypedTableContext<T>, TypedTableContext<TJoin1>, TypedSqlSelectable>[] selectors);

        /// <summary>
        /// Defines selected columns using typed SQL selectables across three typed tables.
        /// </summary>
        /// <param name="selector">First selectable factory.</param>
        /// <param name="selectors">Additional selectable factories.</param>
        /// <returns>Instance of this object to allow fluent API.</returns>
        IDynamicTypedSelectQueryBuilder<T> SelectSql<TJoin1, TJoin2>(Func<TypedTableContext<T>, TypedTableContext<TJoin1>, TypedTableContext<TJoin2>, TypedSqlSelectable> selector, params Func<TypedTableContext<T>, TypedTableContext<TJoin1>, TypedTableContext<TJoin2>, TypedSqlSelectable>[] selectors);

        /// <summary>
        /// Defines selected columns using typed SQL selectables across four typed tables.
        /// </summary>
        /// <param name="selector">First selectable factory.</param>
        /// <param name="selectors">Additional selectable factories.</param>
        /// <returns>Instance of this object to allow fluent API.</returns>
        IDynamicTypedSelectQueryBuilder<T> SelectSql<TJoin1, TJoin2, TJoin3>(Func<TypedTableContext<T>, TypedTableContext<TJoin1>, TypedTableContext<TJoin2>, TypedTableContext<TJoin3>, TypedSqlSelectable> selector, params Func<TypedTableContext<T>, TypedTableContext<TJoin1>, TypedTableContext<TJoin2>, TypedTableContext<TJoin3>, TypedSqlSelectable>[] selectors);

        /// <summary>
        /// Defines selected columns using typed SQL selectables across five typed tables. Each
        /// factory receives the contexts in the order of the type arguments: the base table T
        /// first, then TJoin1, TJoin2, TJoin3 and TJoin4. The selector argument is the one factory
        /// every call must pass. Extra factories go in selectors, and when none are given C# passes
        /// an empty array rather than null.
        /// </summary>
        IDynamicTypedSelectQueryBuilder<T> SelectSql<TJoin1, TJoin2, TJoin3, TJoin4>(Func<TypedTableContext<T>, TypedTableContext<TJoin1>, TypedTableContext<TJoin2>, TypedTableContext<TJoin3>, TypedTableContext<TJoin4>, TypedSqlSelectable> selector, params Func<TypedTableContext<T>, TypedTableContext<TJoin1>, TypedTableContext<TJoin2>, TypedTableContext<TJoin3>, TypedTableContext<TJoin4>, TypedSqlSelectable>[] selectors);

        /// <summary>
        /// Adds a predicate built over two typed contexts.
        /// </summary>
        IDynamicTypedSelectQueryBuilder<T> WhereSql<TJoin1>(Func<TypedTableContext<T>, TypedTableContext<TJoin1>, TypedSqlPredicate> predicate);

        /// <summary>
        /// Adds a predicate built over three typed contexts.
        /// </summary>
        IDynamicTypedSelectQueryBuilder<T> WhereSql<TJoin1, TJoin2>(Func<TypedTableContext<T>, TypedTableContext<TJoin1>, TypedTableContext<TJoin2>, TypedSqlPredicate> predicate);

        /// <summary>
        /// Adds a predicate built over four typed contexts.
        /// </summary>
        IDynamicTypedSelectQueryBuilder<T> WhereSql<TJoin1, TJoin2, TJoin3>(Func<TypedTableContext<T>, TypedTableContext<TJoin1>, TypedTableContext<TJoin2>, TypedTableContext<TJoin3>, TypedSqlPredicate> predicate);

        /// <summary>
        /// Adds a predicate built over five typed contexts.
        /// </summary>
        IDynamicTypedSelectQueryBuilder<T> WhereSql<TJoin1, TJoin2, TJoin3, TJoin4>(Func<TypedTableContext<T>, TypedTableContext<TJoin1>, TypedTableContext<TJoin2>, TypedTableContext<TJoin3>, TypedTableContext<TJoin4>, TypedSqlPredicate> predicate);

        /// <summary>
        /// Adds a having predicate built over two typed contexts.
        /// </summary>
        IDynamicTypedSelectQueryBuilder<T> HavingSql<TJoin1>(Func<TypedTableContext<T>, TypedTableContext<TJoin1>, TypedSqlPredicate> predicate);

        /// <summary>
        /// Adds a having predicate built over three typed contexts.
        /// </summary>
        IDynamicTypedSelectQueryBuilder<T> HavingSql<TJoin1, TJoin2>(Func<TypedTableContext<T>, TypedTableContext<TJoin1>, TypedTableContext<TJoin2>, TypedSqlPredicate> predicate);

        /// <summary>
        /// Adds a having predicate built over four typed contexts.
        /// </summary>
        IDynamicTypedSelectQueryBuilder<T> HavingSql<TJoin1, TJoin2, TJoin3>(Func<TypedTableContext<T>, TypedTableContext<TJoin1>, TypedTableContext<TJoin2>, TypedTableContext<TJoin3>, TypedSqlPredicate> predicate);

        /// <summary>
        /// Adds a having predicate built over five typed contexts.
        /// </summary>
        IDynamicTypedSelectQueryBuilder<T> HavingSql<TJoin1, TJoin2, TJoin3, TJoin4>(Func<TypedTableContext<T>, TypedTableContext<TJoin1>, TypedTableContext<TJoin2>, TypedTableContext<TJoin3>, TypedTableContext<TJoin4>, TypedSqlPredicate> predicate);

        /// <summary>
        /// Adds group-by clauses built over two typed contexts.
        /// </summary>
        IDynamicTypedSelectQueryBuilder<T> GroupBySql<TJoin1>(Func<TypedTableContext<T>, TypedTableContext<TJoin1>, TypedSqlExpression> selector, params Func<TypedTableContext<T>, TypedTableContext<TJoin1>, TypedSqlExpression>[] selectors);

        /// <summary>
        /// Adds group-by clauses built over three typed contexts.
        /// </summary>
        IDynamicTypedSelectQueryBuilder<T> GroupBySql<TJoin1, TJoin2>(Func<TypedTableContext<T>, TypedTableContext<TJoin1>, TypedTableContext<TJoin2>, TypedSqlExpression> selector, params Func<TypedTableContext<T>, TypedTableContext<TJoin1>, TypedTableContext<TJoin2>, TypedSqlExpression>[] selectors);

        /// <summary>
        /// Adds group-by clauses built over four typed contexts.
        /// </summary>
        IDynamicTypedSelectQueryBuilder<T> GroupBySql<TJoin1, TJoin2, TJoin3>(Func<TypedTableContext<T>, TypedTableContext<TJoin1>, TypedTableContext<TJoin2>, TypedTableContext<TJoin3>, TypedSqlExpression> selector, params Func<TypedTableContext<T>, TypedTableContext<TJoin1>, TypedTableContext<TJoin2>, TypedTableContext<TJoin3>, TypedSqlExpression>[] selectors);

        /// <summary>
        /// Adds group-by clauses built over five typed contexts.
        /// </summary>
        IDynamicTypedSelectQueryBuilder<T> GroupBySql<TJoin1, TJoin2, TJoin3, TJoin4>(Func<TypedTableContext<T>, TypedTableContext<TJoin1>, TypedTableContext<TJoin2>, TypedTableContext<TJoin3>, TypedTableContext<TJoin4>, TypedSqlExpression> selector, params Func<TypedTableContext<T>, TypedTableContext<TJoin1>, TypedTableContext<TJoin2>, TypedTableContext<TJoin3>, TypedTableContext<TJoin4>, TypedSqlExpression>[] selectors);

        /// <summary>
        /// Adds order-by clauses built over two typed contexts.
        /// </summary>
        IDynamicTypedSelectQueryBuilder<T> OrderBySql<TJoin1>(Func<TypedTableContext<T>, TypedTableContext<TJoin1>, TypedSqlOrderExpression> selector, params Func<TypedTableContext<T>, TypedTableContext<TJoin1>, TypedSqlOrderExpression>[] selectors);

        /// <summary>
        /// Adds order-by clauses built over three typed contexts.
        /// </summary>
        IDynamicTypedSelectQueryBuilder<T> OrderBySql<TJoin1, TJoin2>(Func<TypedTableContext<T>, TypedTableContext<TJoin1>, TypedTableContext<TJoin2>, TypedSqlOrderExpression> selector, params Func<TypedTableContext<T>, TypedTableContext<TJoin1>, TypedTableContext<TJoin2>, TypedSqlOrderExpression>[] selectors);

        /// <summary>
        /// Adds order-by clauses built over four typed contexts.
        /// </summary>
        IDynamicTypedSelectQueryBuilder<T> OrderBySql<TJoin1, TJoin2, TJoin3>(Func<TypedTableContext<T>, TypedTableContext<TJoin1>, TypedTableContext<TJoin2>, TypedTableContext<TJoin3>, TypedSqlOrderExpression> selector, params Func<TypedTableContext<T>, TypedTableContext<TJoin1>, TypedTableContext<TJoin2>, TypedTableContext<TJoin3>, TypedSqlOrderExpression>[] selectors);

        /// <summary>
        /// Adds order-by clauses built over five typed contexts.
        /// </summary>
        IDynamicTypedSelectQueryBuilder<T> OrderBySql<TJoin1, TJoin2, TJoin3, TJoin4>(Func<TypedTableContext<T>, TypedTableContext<TJoin1>, TypedTableContext<TJoin2>, TypedTableContext<TJoin3>, TypedTableContext<TJoin4>, TypedSqlOrderExpression> selector, params Func<TypedTableContext<T>, TypedTableContext<TJoin1>, TypedTableContext<TJoin2>, TypedTableContext<TJoin3>, TypedTableContext<TJoin4>, TypedSqlOrderExpression>[] selectors);
    }

    /// <summary>
    /// Scope-aware typed select builder that supports multiple join typed contexts.
    /// </summary>
    /// <typeparam name="T1">Base table type.</typeparam>
    public interface IDynamicTypedSelectScopeQueryBuilder<T1> : IDynamicSelectQueryBuilder {
        /// <summary>Adds join condition on typed context level.</summary>
        /// <typeparam name="TJoin2">Joined table type.</typeparam>
        /// <param name="specification">Join expression specification.</param>
        /// <returns>Instance of this object to allow fluent API.</returns>
        IDynamicTypedSelectScopeQueryBuilder<T1, TJoin2> Join<TJoin2>(
            Func<TypedScopeJoinBuilder<T1, TJoin2>, TypedScopeJoinBuilder<T1, TJoin2>> specification);

        /// <summary>
        /// Defines selected columns using typed SQL selectables.
        /// </summary>
        IDynamicTypedSelectScopeQueryBuilder<T1> SelectSql(
            Func<TypedTableContext<T1>, TypedSqlSelectable> selector,
            params Func<TypedTableContext<T1>, TypedSqlSelectable>[] selectors);

        /// <summary>
        /// Adds a typed predicate.
        /// </summary>
        IDynamicTypedSelectScopeQueryBuilder<T1> WhereSql(
            Func<TypedTableContext<T1>, TypedSqlPredicate> predicate);

        /// <summary>
        /// Adds a having predicate.
        /// </summary>
        IDynamicTypedSelectScopeQueryBuilder<T1> HavingSql(
            Func<TypedTableContext<T1>, TypedSqlPredicate> predicate);

        /// <summary>
        /// Adds group-by clauses using typed SQL expressions.
        /// </summary>
        IDynamicTypedSelectScopeQueryBuilder<T1> GroupBySql(
            Func<TypedTableContext<T1>, TypedSqlExpression> selector,
            params Func<TypedTableContext<T1>, TypedSqlExpression>[] selectors);

        /// <summary>
        /// Adds order-by clauses using typed SQL expressions.
        /// </summary>
        IDynamicTypedSelectScopeQueryBuilder<T1> OrderBySql(
            Func<TypedTableContext<T1>, TypedSqlOrderExpression> selector,
            params Func<TypedTableContext<T1>, TypedSqlOrderExpression>[] selectors);
    }

    /// <summary>
    /// Scope-aware typed select builder with 10 typed contexts.
    /// </summary>
    public interface IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> : IDynamicSelectQueryBuilder {
        /// <summary>Adds join condition on typed context level.</summary>
        /// <typeparam name="TJoin11">Joined table type.</typeparam>
        IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TJoin11> Join<TJoin11>(
            Func<TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TJoin11>, TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TJoin11>> specification);

        /// <summary>
        /// Defines selected columns using typed SQL selectables.
        /// </summary>
        IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> SelectSql(
            Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedSqlSelectable> selector,
            params Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedSqlSelectable>[] selectors);

        /// <summary>
        /// Adds a typed predicate.
        /// </summary>
        IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> WhereSql(
            Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedSqlPredicate> predicate);

        /// <summary>
        /// Adds a having predicate.
        /// </summary>
        IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> HavingSql(
            Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedSqlPredicate> predicate);

        /// <summary>
        /// Adds group-by clauses using typed SQL expressions.
        /// </summary>
        IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> GroupBySql(
            Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedSqlExpression> selector,
            params Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedSqlExpression>[] selectors);

        /// <summary>
        /// Adds order-by clauses using typed SQL expressions.
        /// </summary>
        IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10> OrderBySql(
            Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedSqlOrderExpression> selector,
            params Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedSqlOrderExpression>[] selectors);
    }
}

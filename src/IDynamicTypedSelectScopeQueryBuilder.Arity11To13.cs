using System;
using System.Linq;
using DynamORM.TypedSql;

namespace DynamORM.Builders;

/// <summary>
/// Interface for builder designed to construct select query with constructed <see cref="DynamicSqlScope"/>.
/// </summary>
/// <typeparam name="T1">A type handled as table in query.</typeparam>
/// <typeparam name="T2">A type handled as table in query.</typeparam>
/// <typeparam name="T3">A type handled as table in query.</typeparam>
/// <typeparam name="T4">A type handled as table in query.</typeparam>
/// <typeparam name="T5">A type handled as table in query.</typeparam>
/// <typeparam name="T6">A type handled as table in query.</typeparam>
/// <typeparam name="T7">A type handled as table in query.</typeparam>
/// <typeparam name="T8">A type handled as table in query.</typeparam>
/// <typeparam name="T9">A type handled as table in query.</typeparam>
/// <typeparam name="T10">A type handled as table in query.</typeparam>
/// <typeparam name="T11">A type handled as table in query.</typeparam>
public interface IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> : IDynamicSelectQueryBuilder
{
   #region Additional tables extensions

   /// <summary>
   /// Provide table to query join expression.
   /// </summary>
   /// <typeparam name="TJoin12">A type handled as table in query.</typeparam>
   /// <param name="specification">A function creating join specification.</param>
   /// <returns>An instance of <see cref="IDynamicTypedSelectScopeQueryBuilder{T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TJoin12}"/> to allow fluent call.</returns>
   IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TJoin12> Join<TJoin12>(
       Func<TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TJoin12>,
           TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TJoin12>> specification);

   #endregion Additional tables extensions

   #region Typed Select

   /// <summary>
   /// An expression selecting fields from table.
   /// </summary>
   /// <param name="selector">A function selecting columns to query; if none provided select all.</param>
   /// <param name="selectors">Additional selecting expressions.</param>
   /// <returns>An instance of <see cref="IDynamicTypedSelectScopeQueryBuilder{T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11}"/> to allow fluent call.</returns>
   IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> SelectSql(
       Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedTableContext<T11>, TypedSqlSelectable> selector,
       params Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedTableContext<T11>, TypedSqlSelectable>[] selectors);

   #endregion Typed Select

   #region Typed Where

   /// <summary>
   /// Perform typed where filtering on query using scope contexts.
   /// </summary>
   /// <param name="predicate">A function building dynamic where statement.</param>
   /// <returns>An instance of <see cref="IDynamicTypedSelectScopeQueryBuilder{T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11}"/> to allow fluent call.</returns>
   IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> WhereSql(
       Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedTableContext<T11>, TypedSqlPredicate> predicate);

   #endregion Typed Where

   #region Typed Having

   /// <summary>
   /// Perform typed having filtering on query using scope contexts.
   /// </summary>
   /// <param name="predicate">A function building dynamic having statement.</param>
   /// <returns>An instance of <see cref="IDynamicTypedSelectScopeQueryBuilder{T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11}"/> to allow fluent call.</returns>
   IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> HavingSql(
       Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedTableContext<T11>, TypedSqlPredicate> predicate);

   #endregion Typed Having

   #region Typed Group By

   /// <summary>
   /// An expression selecting columns for grouping.
   /// </summary>
   /// <param name="selector">A selector for first grouping column.</param>
   /// <param name="selectors">Additional selectors for grouping columns.</param>
   /// <returns>An instance of <see cref="IDynamicTypedSelectScopeQueryBuilder{T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11}"/> to allow fluent call.</returns>
   IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> GroupBySql(
       Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedTableContext<T11>, TypedSqlExpression> selector,
       params Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedTableContext<T11>, TypedSqlExpression>[] selectors);
   #endregion Typed Group By

   #region Typed Order By

   /// <summary>
   /// An expression for selecting order in a query.
   /// </summary>
   /// <param name="selector">An order selector.</param>
   /// <param name="selectors">Additional selectors of order.</param>
   /// <returns>An instance of <see cref="IDynamicTypedSelectScopeQueryBuilder{T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11}"/> to allow fluent call.</returns>
   IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11> OrderBySql(
      Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedTableContext<T11>, TypedSqlOrderExpression> selector,
      params Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedTableContext<T11>, TypedSqlOrderExpression>[] selectors);
   #endregion Typed Order By
}

/// <summary>
/// Interface for builder designed to construct select query with constructed <see cref="DynamicSqlScope"/>.
/// </summary>
/// <typeparam name="T1">A type handled as table in query.</typeparam>
/// <typeparam name="T2">A type handled as table in query.</typeparam>
/// <typeparam name="T3">A type handled as table in query.</typeparam>
/// <typeparam name="T4">A type handled as table in query.</typeparam>
/// <typeparam name="T5">A type handled as table in query.</typeparam>
/// <typeparam name="T6">A type handled as table in query.</typeparam>
/// <typeparam name="T7">A type handled as table in query.</typeparam>
/// <typeparam name="T8">A type handled as table in query.</typeparam>
/// <typeparam name="T9">A type handled as table in query.</typeparam>
/// <typeparam name="T10">A type handled as table in query.</typeparam>
/// <typeparam name="T11">A type handled as table in query.</typeparam>
/// <typeparam name="T12">A type handled as table in query.</typeparam>
public interface IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> : IDynamicSelectQueryBuilder
{
   #region Additional tables extensions

   /// <summary>
   /// Provide table to query join expression.
   /// </summary>
   /// <typeparam name="TJoin13">A type handled as table in query.</typeparam>
   /// <param name="specification">A function creating join specification.</param>
   /// <returns>An instance of <see cref="IDynamicTypedSelectScopeQueryBuilder{T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TJoin13}"/> to allow fluent call.</returns>
   IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TJoin13> Join<TJoin13>(
       Func<TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TJoin13>,
           TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TJoin13>> specification);

   #endregion Additional tables extensions

   #region Typed Select

   /// <summary>
   /// An expression selecting fields from table.
   /// </summary>
   /// <param name="selector">A function selecting columns to query; if none provided select all.</param>
   /// <param name="selectors">Additional selecting expressions.</param>
   /// <returns>An instance of <see cref="IDynamicTypedSelectScopeQueryBuilder{T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12}"/> to allow fluent call.</returns>
   IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> SelectSql(
       Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedTableContext<T11>, TypedTableContext<T12>, TypedSqlSelectable> selector,
       params Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedTableContext<T11>, TypedTableContext<T12>, TypedSqlSelectable>[] selectors);

   #endregion Typed Select

   #region Typed Where

   /// <summary>
   /// Perform typed where filtering on query using scope contexts.
   /// </summary>
   /// <param name="predicate">A function building dynamic where statement.</param>
   /// <returns>An instance of <see cref="IDynamicTypedSelectScopeQueryBuilder{T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12}"/> to allow fluent call.</returns>
   IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> WhereSql(
       Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedTableContext<T11>, TypedTableContext<T12>, TypedSqlPredicate> predicate);

   #endregion Typed Where

   #region Typed Having

   /// <summary>
   /// Perform typed having filtering on query using scope contexts.
   /// </summary>
   /// <param name="predicate">A function building dynamic having statement.</param>
   /// <returns>An instance of <see cref="IDynamicTypedSelectScopeQueryBuilder{T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12}"/> to allow fluent call.</returns>
   IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> HavingSql(
       Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedTableContext<T11>, TypedTableContext<T12>, TypedSqlPredicate> predicate);

   #endregion Typed Having

   #region Typed Group By

   /// <summary>
   /// An expression selecting columns for grouping.
   /// </summary>
   /// <param name="selector">A selector for first grouping column.</param>
   /// <param name="selectors">Additional selectors for grouping columns.</param>
   /// <returns>An instance of <see cref="IDynamicTypedSelectScopeQueryBuilder{T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12}"/> to allow fluent call.</returns>
   IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> GroupBySql(
       Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedTableContext<T11>, TypedTableContext<T12>, TypedSqlExpression> selector,
       params Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedTableContext<T11>, TypedTableContext<T12>, TypedSqlExpression>[] selectors);
   #endregion Typed Group By

   #region Typed Order By

   /// <summary>
   /// An expression for selecting order in a query.
   /// </summary>
   /// <param name="selector">An order selector.</param>
   /// <param name="selectors">Additional selectors of order.</param>
   /// <returns>An instance of <see cref="IDynamicTypedSelectScopeQueryBuilder{T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12}"/> to allow fluent call.</returns>
   IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12> OrderBySql(
      Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedTableContext<T11>, TypedTableContext<T12>, TypedSqlOrderExpression> selector,
      params Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedTableContext<T11>, TypedTableContext<T12>, TypedSqlOrderExpression>[] selectors);
   #endregion Typed Order By
}

/// <summary>
/// Interface for builder designed to construct select query with constructed <see cref="DynamicSqlScope"/>.
/// </summary>
/// <typeparam name="T1">A type handled as table in query.</typeparam>
/// <typeparam name="T2">A type handled as table in query.</typeparam>
/// <typeparam name="T3">A type handled as table in query.</typeparam>
/// <typeparam name="T4">A type handled as table in query.</typeparam>
/// <typeparam name="T5">A type handled as table in query.</typeparam>
/// <typeparam name="T6">A type handled as table in query.</typeparam>
/// <typeparam name="T7">A type handled as table in query.</typeparam>
/// <typeparam name="T8">A type handled as table in query.</typeparam>
/// <typeparam name="T9">A type handled as table in query.</typeparam>
/// <typeparam name="T10">A type handled as table in query.</typeparam>
/// <typeparam name="T11">A type handled as table in query.</typeparam>
/// <typeparam name="T12">A type handled as table in query.</typeparam>
/// <typeparam name="T13">A type handled as table in query.</typeparam>
public interface IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13> : IDynamicSelectQueryBuilder
{
   #region Additional tables extensions

   /// <summary>
   /// Provide table to query join expression.
   /// </summary>
   /// <typeparam name="TJoin14">A type handled as table in query.</typeparam>
   /// <param name="specification">A function creating join specification.</param>
   /// <returns>An instance of <see cref="IDynamicTypedSelectScopeQueryBuilder{T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, TJoin14}"/> to allow fluent call.</returns>
   IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, TJoin14> Join<TJoin14>(
       Func<TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, TJoin14>,
           TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, TJoin14>> specification);

   #endregion Additional tables extensions

   #region Typed Select

   /// <summary>
   /// An expression selecting fields from table.
   /// </summary>
   /// <param name="selector">A function selecting columns to query; if none provided select all.</param>
   /// <param name="selectors">Additional selecting expressions.</param>
   /// <returns>An instance of <see cref="IDynamicTypedSelectScopeQueryBuilder{T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13}"/> to allow fluent call.</returns>
   IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13> SelectSql(
       Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedTableContext<T11>, TypedTableContext<T12>, TypedTableContext<T13>, TypedSqlSelectable> selector,
       params Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedTableContext<T11>, TypedTableContext<T12>, TypedTableContext<T13>, TypedSqlSelectable>[] selectors);

   #endregion Typed Select

   #region Typed Where

   /// <summary>
   /// Perform typed where filtering on query using scope contexts.
   /// </summary>
   /// <param name="predicate">A function building dynamic where statement.</param>
   /// <returns>An instance of <see cref="IDynamicTypedSelectScopeQueryBuilder{T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13}"/> to allow fluent call.</returns>
   IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13> WhereSql(
       Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedTableContext<T11>, TypedTableContext<T12>, TypedTableContext<T13>, TypedSqlPredicate> predicate);

   #endregion Typed Where

   #region Typed Having

   /// <summary>
   /// Perform typed having filtering on query using scope contexts.
   /// </summary>
   /// <param name="predicate">A function building dynamic having statement.</param>
   /// <returns>An instance of <see cref="IDynamicTypedSelectScopeQueryBuilder{T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13}"/> to allow fluent call.</returns>
   IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13> HavingSql(
       Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedTableContext<T11>, TypedTableContext<T12>, TypedTableContext<T13>, TypedSqlPredicate> predicate);

   #endregion Typed Having

   #region Typed Group By

   /// <summary>
   /// An expression selecting columns for grouping.
   /// </summary>
   /// <param name="selector">A selector for first grouping column.</param>
   /// <param name="selectors">Additional selectors for grouping columns.</param>
   /// <returns>An instance of <see cref="IDynamicTypedSelectScopeQueryBuilder{T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13}"/> to allow fluent call.</returns>
   IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13> GroupBySql(
       Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedTableContext<T11>, TypedTableContext<T12>, TypedTableContext<T13>, TypedSqlExpression> selector,
       params Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedTableContext<T11>, TypedTableContext<T12>, TypedTableContext<T13>, TypedSqlExpression>[] selectors);
   #endregion Typed Group By

   #region Typed Order By

   /// <summary>
   /// An expression for selecting order in a query.
   /// </summary>
   /// <param name="selector">An order selector.</param>
   /// <param name="selectors">Additional selectors of order.</param>
   /// <returns>An instance of <see cref="IDynamicTypedSelectScopeQueryBuilder{T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13}"/> to allow fluent call.</returns>
   IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13> OrderBySql(
      Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedTableContext<T11>, TypedTableContext<T12>, TypedTableContext<T13>, TypedSqlOrderExpression> selector,
      params Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedTableContext<T4>, TypedTableContext<T5>, TypedTableContext<T6>, TypedTableContext<T7>, TypedTableContext<T8>, TypedTableContext<T9>, TypedTableContext<T10>, TypedTableContext<T11>, TypedTableContext<T12>, TypedTableContext<T13>, TypedSqlOrderExpression>[] selectors);
   #endregion Typed Order By
}

using System.Data;

namespace DynamORM.Builders
{
    /// <summary>Dynamic select query builder interface.</summary>
    public interface IDynamicSelectQueryBuilder : IDynamicQueryBuilder
    {
        /// <summary>Executes query and returns enumerable result.</summary>
        /// <returns>Enumerable result set of dynamic rows.</returns>
        IEnumerable<object> Execute();

        /// <summary>Executes query and returns enumerable result.</summary>
        /// <typeparam name="T">Type of the result items.</typeparam>
        /// <returns>Enumerable result set mapped onto <typeparamref name="T"/>.</returns>
        IEnumerable<T> Execute<T>() where T : class;

        /// <summary>Perform a query for data fetching.</summary>
        /// <param name="reader">Enumerate over returned rows.</param>
        void ExecuteDataReader(Action<IDataReader> reader);

        /// <summary>Executes and returns first value of the first row from result set.</summary>
        /// <returns>First value of the first row from result set.</returns>
        object Scalar();

        /// <summary>Executes and returns first value of the first row from result set as defined type.</summary>
        /// <typeparam name="TResult">Type of scalar value to return.</typeparam>
        /// <param name="defaultValue">Default value if failed.</param>
        /// <returns>First value of the first row from result set as defined type.</returns>
        TResult ScalarAs<TResult>(TResult defaultValue = default);

        /// <summary>Generate a FROM clause specification for the builder.</summary>
        /// <param name="fn">The first table to select from, provided as an anonymous function.</param>
        /// <param name="func">Optional additional tables to select from.</param>
        /// <returns>Returns itself for fluent API.</returns>
        IDynamicSelectQueryBuilder From(Func<dynamic, dynamic> fn, params Func<dynamic, dynamic>[] func);

        /// <summary>Adds join table.</summary>
        /// <param name="func">List of join definitions.</param>
        /// <returns>Returns itself for fluent API.</returns>
        IDynamicSelectQueryBuilder Join(params Func<dynamic, dynamic>[] func);

        /// <summary>Adds WHERE condition for the query.</summary>
        /// <param name="func">Function that provides simple where condition for the query.</param>
        /// <returns>Returns itself for fluent API.</returns>
        IDynamicSelectQueryBuilder Where(Func<dynamic, dynamic> func);

        /// <summary>Adds WHERE condition for the query.</summary>
        /// <param name="column">Column condition.</param>
        /// <returns>Returns itself for fluent API.</returns>
        IDynamicSelectQueryBuilder Where(DynamicColumn column);

        /// <summary>Adds WHERE condition for the query.</summary>
        /// <param name="column">Column name.</param>
        /// <param name="op">Compare operator.</param>
        /// <param name="value">Where clause value.</param>
        /// <returns>Returns itself for fluent API.</returns>
        IDynamicSelectQueryBuilder Where(string column, DynamicColumn.CompareOperator op, object value);

        /// <summary>Adds WHERE condition for the query.</summary>
        /// <param name="column">Column name.</param>
        /// <param name="value">Where clause value.</param>
        /// <returns>Returns itself for fluent API.</returns>
        IDynamicSelectQueryBuilder Where(string column, object value);

        /// <summary>Adds WHERE condition(s) using object properties names and values.</summary>
        /// <param name="conditions">Anonymous type as condition for the record.</param>
        /// <param name="schema">If set to <c>true</c>, <paramref name="conditions"/> properties names are columns full names.</param>
        /// <returns>Returns itself for fluent API.</returns>
        IDynamicSelectQueryBuilder Where(object conditions, bool schema = false);

        /// <summary>Defines additional columns to select, provided as anonymous functions.</summary>
        /// <param name="fn">The first column to select.</param>
        /// <param name="func">Optional additional columns to select.</param>
        /// <returns>Returns itself for fluent API.</returns>
        IDynamicSelectQueryBuilder Select(Func<dynamic, dynamic> fn, params Func<dynamic, dynamic>[] func);

        /// <summary>Defines additional columns to select.</summary>
        /// <param name="columns">Columns that need to be fetched.</param>
        /// <returns>Returns itself for fluent API.</returns>
        IDynamicSelectQueryBuilder SelectColumn(params DynamicColumn[] columns);

        /// <summary>Defines additional columns to select.</summary>
        /// <param name="columns">Columns that need to be fetched.</param>
        /// <returns>Returns itself for fluent API.</returns>
        IDynamicSelectQueryBuilder SelectColumn(params string[] columns);

        /// <summary>Defines the GROUP BY clause for the query, provided as anonymous functions.</summary>
        /// <param name="fn">The first column to group by.</param>
        /// <param name="func">Optional additional columns to group by.</param>
        /// <returns>Returns itself for fluent API.</returns>
        IDynamicSelectQueryBuilder GroupBy(Func<dynamic, dynamic> fn, params Func<dynamic, dynamic>[] func);

        /// <summary>Adds GROUP BY column(s) for the query.</summary>
        /// <param name="columns">Columns to group by.</param>
        /// <returns>Returns itself for fluent API.</returns>
        IDynamicSelectQueryBuilder GroupByColumn(params DynamicColumn[] columns);

        /// <summary>Adds GROUP BY column(s) for the query.</summary>
        /// <param name="columns">Columns to group by.</param>
        /// <returns>Returns itself for fluent API.</returns>
        IDynamicSelectQueryBuilder GroupByColumn(params string[] columns);

        /// <summary>Adds HAVING condition for the query.</summary>
        /// <param name="func">Function that provides simple having condition for the query.</param>
        /// <returns>Returns itself for fluent API.</returns>
        IDynamicSelectQueryBuilder Having(Func<dynamic, dynamic> func);

        /// <summary>Adds HAVING condition for the query.</summary>
        /// <param name="column">Column condition.</param>
        /// <returns>Returns itself for fluent API.</returns>
        IDynamicSelectQueryBuilder Having(DynamicColumn column);

        /// <summary>Adds HAVING condition for the query.</summary>
        /// <param name="column">Column name.</param>
        /// <param name="op">Compare operator.</param>
        /// <param name="value">Having clause value.</param>
        /// <returns>Returns itself for fluent API.</returns>
        IDynamicSelectQueryBuilder Having(string column, DynamicColumn.CompareOperator op, object value);

        /// <summary>Adds HAVING condition for the query.</summary>
        /// <param name="column">Column name.</param>
        /// <param name="value">Having clause value.</param>
        /// <returns>Returns itself for fluent API.</returns>
        IDynamicSelectQueryBuilder Having(string column, object value);

        /// <summary>Adds HAVING condition(s) using object properties names and values.</summary>
        /// <param name="conditions">Anonymous type as condition for the record.</param>
        /// <param name="schema">If set to <c>true</c>, <paramref name="conditions"/> properties names are columns full names.</param>
        /// <returns>Returns itself for fluent API.</returns>
        IDynamicSelectQueryBuilder Having(object conditions, bool schema = false);

        /// <summary>Defines the ORDER BY clause for the result, provided as anonymous functions.</summary>
        /// <param name="fn">The first order by clause.</param>
        /// <param name="func">Optional additional order by clauses.</param>
        /// <returns>Returns itself for fluent API.</returns>
        IDynamicSelectQueryBuilder OrderBy(Func<dynamic, dynamic> fn, params Func<dynamic, dynamic>[] func);

        /// <summary>Adds ORDER BY column(s) for the query.</summary>
        /// <param name="columns">Columns by which data will be ordered.</param>
        /// <returns>Returns itself for fluent API.</returns>
        IDynamicSelectQueryBuilder OrderByColumn(params DynamicColumn[] columns);

        /// <summary>Adds ORDER BY column(s) for the query.</summary>
        /// <param name="columns">Columns by which data will be ordered.</param>
        /// <returns>Returns itself for fluent API.</returns>
        IDynamicSelectQueryBuilder OrderByColumn(params string[] columns);

        /// <summary>Specify Top records clause.</summary>
        /// <param name="top">Number of top records to fetch.</param>
        /// <returns>Returns itself for fluent API.</returns>
        IDynamicSelectQueryBuilder Top(int? top);

        /// <summary>Specify LIMIT records clause.</summary>
        /// <param name="limit">Number of records to fetch.</param>
        /// <returns>Returns itself for fluent API.</returns>
        IDynamicSelectQueryBuilder Limit(int? limit);

        /// <summary>Specify OFFSET value.</summary>
        /// <param name="offset">Number of records to be skipped.</param>
        /// <returns>Returns itself for fluent API.</returns>
        IDynamicSelectQueryBuilder Offset(int? offset);

        /// <summary>Specify whether or not to use the DISTINCT clause.</summary>
        /// <param name="distinct">If set to <c>true</c> will use DISTINCT keyword.</param>
        /// <returns>Returns itself for fluent API.</returns>
        IDynamicSelectQueryBuilder Distinct(bool distinct = true);
    }
}

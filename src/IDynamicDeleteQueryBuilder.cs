namespace DynamORM.Builders
{
    /// <summary>Dynamic delete query builder interface.</summary>
    public interface IDynamicDeleteQueryBuilder : IDynamicQueryBuilder
    {
        /// <summary>Executes the delete query.</summary>
        /// <returns>Records affected.</returns>
        int Execute();

        /// <summary>Adds WHERE condition for the query.</summary>
        /// <param name="func">Function that provides simple where condition for the query.</param>
        /// <returns>Returns itself for fluent API.</returns>
        IDynamicDeleteQueryBuilder Where(Func<dynamic, dynamic> func);

        /// <summary>Adds WHERE condition for the query.</summary>
        /// <param name="column">Column condition.</param>
        /// <returns>Returns itself for fluent API.</returns>
        IDynamicDeleteQueryBuilder Where(DynamicColumn column);

        /// <summary>Adds WHERE condition for the query.</summary>
        /// <param name="column">Column name.</param>
        /// <param name="op">Compare operator.</param>
        /// <param name="value">Where clause value.</param>
        /// <returns>Returns itself for fluent API.</returns>
        IDynamicDeleteQueryBuilder Where(string column, DynamicColumn.CompareOperator op, object value);

        /// <summary>Adds WHERE condition for the query.</summary>
        /// <param name="column">Column name.</param>
        /// <param name="value">Where clause value.</param>
        /// <returns>Returns itself for fluent API.</returns>
        IDynamicDeleteQueryBuilder Where(string column, object value);

        /// <summary>Adds WHERE condition(s) using object properties names and values.</summary>
        /// <param name="conditions">Anonymous type as condition for the record.</param>
        /// <param name="schema">If set to <c>true</c>, <paramref name="conditions"/> properties names are columns full names.</param>
        /// <returns>Returns itself for fluent API.</returns>
        IDynamicDeleteQueryBuilder Where(object conditions, bool schema = false);
    }
}

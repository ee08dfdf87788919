using System;
using System.Linq.Expressions;
using DynamORM.Helpers;
using DynamORM.TypedSql;

namespace DynamORM.Builders {
    /// <summary>
    /// Type safe version of <see cref="IDynamicInsertQueryBuilder"/> for table insert records.
    /// </summary>
    /// <typeparam name="T">Type of single row for generated query.</typeparam>
    public interface IDynamicTypedInsertQueryBuilder<T> : IDynamicInsertQueryBuilder {
        /// <summary>
        /// Process single object.
        /// </summary>
        /// <typeparam name="TValue">Property type.</typeparam>
        /// <param name="selector">Selector that targets column.</param>
        /// <param name="value">SQL expression.</param>
        /// <returns>Instance of this object for fluent API.</returns>
        IDynamicTypedInsertQueryBuilder<T> Insert<TValue>(Expression<Func<T, TValue>> selector, dynamic value);

        /// <summary>
        /// Process single object.
        /// </summary>
        /// <param name="value">Object to extract values for insert from.</param>
        /// <returns>Instance of this object for fluent API.</returns>
        IDynamicTypedInsertQueryBuilder<T> Insert(T value);

        /// <summary>
        /// Inserts a column value using a typed SQL expression.
        /// </summary>
        /// <typeparam name="TValue">Property type.</typeparam>
        /// <param name="selector">Selector that targets column.</param>
        /// <param name="valueFactory">Expression factory over <typeparamref name="T"/>.</param>
        /// <returns>Instance of this object to allow fluent API.</returns>
        IDynamicTypedInsertQueryBuilder<T> InsertSql<TValue>(
            Expression<Func<T, TValue>> selector,
            Func<TypedTableContext<T>, TypedSqlExpression> valueFactory);

        /// <summary>
        /// Inserts all writable columns from a typed expression bind-model initializer.
        /// </summary>
        /// <param name="values">Factory expression or object initializer over <typeparamref name="T"/>.</param>
        /// <returns>Instance of this object to allow fluent API.</returns>
        IDynamicTypedInsertQueryBuilder<T> InsertSql(Func<TypedTableContext<T>, dynamic> values);
    }
}

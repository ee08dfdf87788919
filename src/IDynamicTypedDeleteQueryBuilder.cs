using System;
using System.Linq.Expressions;
using DynamORM.Helpers;
using DynamORM.TypedSql;

namespace DynamORM.Builders {
    /// <summary>
    /// Type safe version of <see cref="IDynamicQueryBuilder"/> for table delete records.
    /// </summary>
    /// <typeparam name="T">Type of table</typeparam>
    public interface IDynamicTypedDeleteQueryBuilder<T> : IDynamicDeleteQueryBuilder {
        /// <summary>
        /// Adds query user defined condition on SQL level.
        /// </summary>
        /// <param name="predicate">SQL where predicate.</param>
        /// <returns>Instance of this object to allow fluent API.</returns>
        IDynamicTypedDeleteQueryBuilder<T> Where(Expression<Func<T, bool>> predicate);

        /// <summary>
        /// Adds typed predicate using fluent SQL expression API.
        /// </summary>
        /// <param name="predicate">Predicate factory.</param>
        /// <returns>Instance of this object to allow fluent API.</returns>
        IDynamicTypedDeleteQueryBuilder<T> WhereSql(
            Func<TypedTableContext<T>, TypedSqlPredicate> predicate);
    }
}

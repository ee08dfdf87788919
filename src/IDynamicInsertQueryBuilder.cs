using System;
using DynamORM.Helpers;

namespace DynamORM.Builders {
    /// <summary>Type safe version of <see cref="IDynamicQueryBuilder"/> for table insert records.</summary>
    public interface IDynamicInsertQueryBuilder : IDynamicQueryBuilder, IExtendedDisposable {
        /// <summary>Executes query using QueryType given in constructor.</summary>
        /// <returns>Records affected.</returns>
        int Execute();

        /// <summary>Sets update values in Fluent manner.</summary>
        /// <param name="fn">Value lamda function.</param>
        /// <param name="func">Parameters lamda functions.</param>
        /// <returns>Instance of this object for fluent API.</returns>
        IDynamicInsertQueryBuilder Values(Func<dynamic, dynamic> fn, params Func<dynamic, dynamic>[] func);

        /// <summary>Sets update values or set specified column value when used with single parameter.</summary>
        /// <param name="column">Column name.</param>
        /// <param name="value">New value.</param>
        /// <returns>Instance of this object for fluent API.</returns>
        IDynamicInsertQueryBuilder Insert(string column, dynamic value);

        /// <summary>Sets update values from object.</summary>
        /// <param name="o">New object.</param>
        /// <returns>Instance of this object to allow fluent API.</returns>
        IDynamicInsertQueryBuilder Insert(dynamic o);
    }
}

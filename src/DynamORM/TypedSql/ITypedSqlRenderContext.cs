using DynamORM.Builders;

namespace DynamORM.TypedSql
{
    /// <summary>Renders the parts of typed SQL expressions for one query.</summary>
    public interface ITypedSqlRenderContext
    {
        /// <summary>Renders the mapped column of a model member.</summary>
        /// <param name="modelType">Model type.</param>
        /// <param name="memberName">Member name.</param>
        /// <param name="alias">Table alias, or null.</param>
        /// <returns>Column SQL.</returns>
        string ResolveColumn(Type modelType, string memberName, string alias);

        /// <summary>Renders a value, as a parameter.</summary>
        /// <param name="value">The value.</param>
        /// <returns>Value SQL.</returns>
        string RenderValue(object? value);

        /// <summary>Decorates a name.</summary>
        /// <param name="name">The name.</param>
        /// <returns>Decorated name.</returns>
        string DecorateName(string name);

        /// <summary>Renders a subquery, its parameters joining the query's.</summary>
        /// <param name="query">The subquery.</param>
        /// <returns>Subquery SQL.</returns>
        string RenderSubQuery(IDynamicSelectQueryBuilder query);
    }
}

namespace DynamORM.Builders
{
    /// <summary>Table taking part in a query.</summary>
    public interface ITableInfo
    {
        /// <summary>Gets the table name.</summary>
        string Name { get; }

        /// <summary>Gets the table owner (schema), or null.</summary>
        string Owner { get; }

        /// <summary>Gets the table alias, or null.</summary>
        string Alias { get; }
    }
}

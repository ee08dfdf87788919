namespace DynamORM.Builders
{
    /// <summary>Parameter of a query.</summary>
    public interface IParameter
    {
        /// <summary>Gets the parameter name as it stands in the command text.</summary>
        string Name { get; }

        /// <summary>Gets the parameter value.</summary>
        object Value { get; }
    }
}

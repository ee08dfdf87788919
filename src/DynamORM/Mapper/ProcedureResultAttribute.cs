namespace DynamORM.Mapper
{
    /// <summary>
    /// Binds a member of a stored procedure's result type to a result set, or, with a negative
    /// index, to the procedure's main result.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class ProcedureResultAttribute : Attribute
    {
        /// <summary>Initializes a new instance of the <see cref="ProcedureResultAttribute"/> class.</summary>
        /// <param name="resultIndex">Index of the result set; below 0 for the main result.</param>
        public ProcedureResultAttribute(int resultIndex)
        {
            ResultIndex = resultIndex;
        }

        /// <summary>Gets the index of the result set; below 0 for the main result.</summary>
        public int ResultIndex { get; private set; }

        /// <summary>Gets or sets the column read for a single value or a list of simple values.</summary>
        public string ColumnName { get; set; }

        /// <summary>Gets or sets the name of a <see cref="System.Data.DataTable"/> result.</summary>
        public string Name { get; set; }
    }
}

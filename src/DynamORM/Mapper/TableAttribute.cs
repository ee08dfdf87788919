namespace DynamORM.Mapper
{
    /// <summary>Names the table that a class maps onto.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = false)]
    public class TableAttribute : Attribute
    {
        /// <summary>Initializes a new instance of the <see cref="TableAttribute"/> class.</summary>
        /// <param name="name">Table name.</param>
        public TableAttribute(string name)
        {
            Name = name;
        }

        /// <summary>Gets or sets the table name.</summary>
        public string Name { get; set; }

        /// <summary>Gets or sets the table owner (schema).</summary>
        public string Owner { get; set; }
    }
}

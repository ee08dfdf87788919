namespace DynamORM.Mapper
{
    /// <summary>Names the column that a property maps onto.</summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class ColumnAttribute : Attribute
    {
        /// <summary>Initializes a new instance of the <see cref="ColumnAttribute"/> class.</summary>
        /// <param name="name">Column name.</param>
        public ColumnAttribute(string name)
        {
            Name = name;
        }

        /// <summary>Gets or sets the column name.</summary>
        public string Name { get; set; }
    }
}

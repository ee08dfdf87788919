namespace DynamORM
{
    /// <summary>Column of a query: a selected, grouped or ordered column, or a condition on a column.</summary>
    public class DynamicColumn
    {
        /// <summary>Compare operator of a column condition.</summary>
        public enum CompareOperator
        {
            /// <summary>Equal (<c>=</c>, or <c>IS NULL</c> with a null value).</summary>
            Eq,
            /// <summary>Not equal (<c>&lt;&gt;</c>, or <c>IS NOT NULL</c> with a null value).</summary>
            Not,
            /// <summary>Greater than.</summary>
            Gt,
            /// <summary>Greater than or equal.</summary>
            Gte,
            /// <summary>Less than.</summary>
            Lt,
            /// <summary>Less than or equal.</summary>
            Lte,
        }

        /// <summary>Initializes a new instance of the <see cref="DynamicColumn"/> class.</summary>
        public DynamicColumn()
        {
        }

        /// <summary>Initializes a new instance of the <see cref="DynamicColumn"/> class.</summary>
        /// <param name="columnName">Column name, may be <c>alias.column</c> or <c>*</c>.</param>
        public DynamicColumn(string columnName)
        {
            ColumnName = columnName;
        }

        /// <summary>Initializes a new instance of the <see cref="DynamicColumn"/> class as a condition.</summary>
        /// <param name="columnName">Column name, may be <c>alias.column</c>.</param>
        /// <param name="op">Compare operator.</param>
        /// <param name="value">Value compared with.</param>
        public DynamicColumn(string columnName, CompareOperator op, object value)
        {
            ColumnName = columnName;
            Operator = op;
            Value = value;
        }

        /// <summary>Gets or sets the column name, may be <c>alias.column</c> or <c>*</c>.</summary>
        public string ColumnName { get; set; }

        /// <summary>Gets or sets the column alias used in a select list.</summary>
        public string Alias { get; set; }

        /// <summary>Gets or sets the compare operator of a condition.</summary>
        public CompareOperator Operator { get; set; }

        /// <summary>Gets or sets the value of a condition.</summary>
        public object Value { get; set; }

        /// <summary>Gets or sets a value indicating whether ORDER BY sorts this column descending.</summary>
        public bool Descending { get; set; }
    }
}

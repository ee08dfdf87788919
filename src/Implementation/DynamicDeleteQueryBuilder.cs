namespace DynamORM.Builders.Implementation
{
    /// <summary>Delete query builder.</summary>
    internal class DynamicDeleteQueryBuilder : DynamicQueryBuilder, IDynamicDeleteQueryBuilder
    {
        private readonly string _table;
        private string _where;

        /// <summary>Initializes a new instance of the <see cref="DynamicDeleteQueryBuilder"/> class.</summary>
        /// <param name="database">Parent database.</param>
        /// <param name="table">Table name, may be <c>owner.table</c>; null for the mapped table of <paramref name="type"/>.</param>
        /// <param name="type">Mapped table type, or null.</param>
        public DynamicDeleteQueryBuilder(DynamicDatabase database, string table, Type type)
            : base(database)
        {
            _table = type == null ? AddTable(table) : AddTable(GetMapper(type).TableName, GetMapper(type).Owner, null, false);
        }

        /// <inheritdoc />
        public override string CommandText()
        {
            return "DELETE FROM " + _table + (_where == null ? string.Empty : " WHERE " + _where);
        }

        /// <inheritdoc />
        public int Execute()
        {
            return VirtualMode ? 0 : Database.Execute(this, command => command.ExecuteNonQuery());
        }

        /// <inheritdoc />
        public IDynamicDeleteQueryBuilder Where(Func<dynamic, dynamic> func) => Where((object)func, false);

        /// <inheritdoc />
        public IDynamicDeleteQueryBuilder Where(DynamicColumn column) => Where((object)column, false);

        /// <inheritdoc />
        public IDynamicDeleteQueryBuilder Where(string column, DynamicColumn.CompareOperator op, object value) => Where(new DynamicColumn(column, op, value));

        /// <inheritdoc />
        public IDynamicDeleteQueryBuilder Where(string column, object value) => Where(new DynamicColumn(column, DynamicColumn.CompareOperator.Eq, value));

        /// <inheritdoc />
        public IDynamicDeleteQueryBuilder Where(object conditions, bool schema = false)
        {
            AppendCondition(RenderCondition(conditions, schema));
            return this;
        }

        /// <summary>Adds a rendered condition, joined with AND.</summary>
        /// <param name="sql">Condition SQL.</param>
        protected void AppendCondition(string sql)
        {
            _where = And(_where, sql);
        }
    }
}

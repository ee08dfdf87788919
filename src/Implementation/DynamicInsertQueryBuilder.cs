namespace DynamORM.Builders.Implementation
{
    /// <summary>Insert query builder.</summary>
    internal class DynamicInsertQueryBuilder : DynamicQueryBuilder, IDynamicInsertQueryBuilder
    {
        private readonly string _table;
        private readonly List<string> _columns = new List<string>();
        private readonly List<string> _values = new List<string>();

        /// <summary>Initializes a new instance of the <see cref="DynamicInsertQueryBuilder"/> class.</summary>
        /// <param name="database">Parent database.</param>
        /// <param name="table">Table name, may be <c>owner.table</c>; null for the mapped table of <paramref name="type"/>.</param>
        /// <param name="type">Mapped table type, or null.</param>
        public DynamicInsertQueryBuilder(DynamicDatabase database, string table, Type type)
            : base(database)
        {
            _table = type == null ? AddTable(table) : AddTable(GetMapper(type).TableName, GetMapper(type).Owner, null, false);
        }

        /// <inheritdoc />
        public override string CommandText()
        {
            return $"INSERT INTO {_table} ({string.Join(", ", _columns)}) VALUES ({string.Join(", ", _values)})";
        }

        /// <inheritdoc />
        public int Execute()
        {
            return VirtualMode ? 0 : Database.Execute(this, command => command.ExecuteNonQuery());
        }

        /// <inheritdoc />
        public IDynamicInsertQueryBuilder Values(Func<dynamic, dynamic> fn, params Func<dynamic, dynamic>[] func)
        {
            foreach (var item in Prepend(fn, func))
            {
                var root = new Extensions.DynamicNode();
                item(root);

                foreach (var set in Info(root).Sets)
                    AddValue(set.Key, RenderValue(set.Value));
            }

            return this;
        }

        /// <inheritdoc />
        public IDynamicInsertQueryBuilder Insert(string column, dynamic value)
        {
            AddValue(column, RenderValue((object)value));
            return this;
        }

        /// <inheritdoc />
        public IDynamicInsertQueryBuilder Insert(dynamic o)
        {
            foreach (var item in GetValues((object)o, true))
                AddValue(item.Key, RenderValue(item.Value));

            return this;
        }

        /// <summary>Adds a column and its rendered value.</summary>
        /// <param name="column">Column name.</param>
        /// <param name="sql">Value SQL.</param>
        protected void AddValue(string column, string sql)
        {
            _columns.Add(DecorateName(column));
            _values.Add(sql);
        }
    }
}

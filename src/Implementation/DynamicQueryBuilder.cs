using System.Data;
using System.Linq.Expressions;
using System.Reflection;
using System.Text.RegularExpressions;
using DynamORM.Builders.Extensions;
using DynamORM.Enumerations;
using DynamORM.Mapper;
using DynamORM.TypedSql;

namespace DynamORM.Builders.Implementation
{
    /// <summary>
    /// Base of the query builders: tables, parameters, commands, and the rendering of parsed
    /// lambdas, column conditions and typed SQL expressions.
    /// </summary>
    internal abstract class DynamicQueryBuilder : IDynamicQueryBuilder, ITypedSqlRenderContext
    {
        /// <summary>Initializes a new instance of the <see cref="DynamicQueryBuilder"/> class.</summary>
        /// <param name="database">Parent database.</param>
        protected DynamicQueryBuilder(DynamicDatabase database)
        {
            Database = database;
            Tables = new List<ITableInfo>();
            Parameters = new Dictionary<string, IParameter>();
            OnCreateTemporaryParameter = new List<Action<IParameter>>();
            OnCreateParameter = new List<Action<IParameter, IDbDataParameter>>();
        }

        /// <summary>Gets parent database.</summary>
        public DynamicDatabase Database { get; private set; }

        /// <summary>Gets list affected tables.</summary>
        public IList<ITableInfo> Tables { get; private set; }

        /// <summary>Gets list of query parameters.</summary>
        public IDictionary<string, IParameter> Parameters { get; private set; }

        /// <summary>Gets or sets value indicating that builder should works in virtual test mode.</summary>
        public bool VirtualMode { get; set; }

        /// <summary>Gets indicator that underlying database type supports schemas.</summary>
        public bool SupportSchema
        {
            get { return (Database.Options & DynamicDatabaseOptions.SupportSchema) != 0; }
        }

        /// <summary>Gets or sets the functions run for each parameter as it is created.</summary>
        public List<Action<IParameter>> OnCreateTemporaryParameter { get; set; }

        /// <summary>Gets or sets the functions run for each command parameter as it is added to a command.</summary>
        public List<Action<IParameter, IDbDataParameter>> OnCreateParameter { get; set; }

        /// <summary>Gets a value indicating whether this instance has been disposed.</summary>
        public bool IsDisposed { get; private set; }

        /// <summary>Perform clean-up of managed an unmanaged resources.</summary>
        public void Dispose()
        {
            IsDisposed = true;
        }

        /// <summary>Gets string representation of the SQL query.</summary>
        /// <returns>The SQL query.</returns>
        public abstract string CommandText();

        /// <summary>Fills parameters and text for command provided by argument.</summary>
        /// <param name="command">Command to fill.</param>
        /// <returns>Returns filled command.</returns>
        public IDbCommand FillCommand(IDbCommand command)
        {
            command.CommandText = CommandText();

            foreach (var parameter in Parameters.Values)
            {
                var dbParameter = command.CreateParameter();
                dbParameter.ParameterName = parameter.Name;
                dbParameter.Value = parameter.Value ?? DBNull.Value;

                if (OnCreateParameter != null)
                    foreach (var action in OnCreateParameter)
                        action(parameter, dbParameter);

                command.Parameters.Add(dbParameter);
            }

            return command;
        }

        /// <summary>Decorates a name.</summary>
        /// <param name="name">The name.</param>
        /// <returns>Decorated name.</returns>
        public string DecorateName(string name)
        {
            return Database.DecorateName(name);
        }

        /// <summary>Renders a value: a parsed node as SQL, a subquery in brackets, anything else as a parameter.</summary>
        /// <param name="value">The value.</param>
        /// <returns>Value SQL.</returns>
        public string RenderValue(object value)
        {
            if (value is DynamicNode node)
                return Render(node);

            if (value is IDynamicSelectQueryBuilder query)
                return "(" + RenderSubQuery(query) + ")";

            var parameter = new Parameter("@p" + Parameters.Count, value);
            Parameters.Add(parameter.Name, parameter);

            if (OnCreateTemporaryParameter != null)
                foreach (var action in OnCreateTemporaryParameter)
                    action(parameter);

            return parameter.Name;
        }

        /// <summary>Renders a subquery; its parameters are added to this query under new names.</summary>
        /// <param name="query">The subquery.</param>
        /// <returns>Subquery SQL.</returns>
        public string RenderSubQuery(IDynamicSelectQueryBuilder query)
        {
            var names = query.Parameters.Values.ToDictionary(x => x.Name, x => RenderValue(x.Value));
            return Regex.Replace(query.CommandText(), @"@\w+", m => names.TryGetValue(m.Value) ?? m.Value);
        }

        /// <summary>Renders the mapped column of a model member, qualified by the alias or else by the decorated table name.</summary>
        /// <param name="modelType">Model type.</param>
        /// <param name="memberName">Member name.</param>
        /// <param name="alias">Table alias, or null.</param>
        /// <returns>Column SQL.</returns>
        public string ResolveColumn(Type modelType, string memberName, string alias)
        {
            var column = DecorateName(TypedModifyHelper.GetMappedColumnByName(modelType, memberName));
            return (string.IsNullOrEmpty(alias) ? DecorateName(GetMapper(modelType).TableName) : alias) + "." + column;
        }

        /// <summary>Gets the map of a type that must be a table.</summary>
        protected static DynamicTypeMap GetMapper(Type type)
        {
            return DynamicMapperCache.GetMapper(type) ??
                throw new InvalidOperationException($"Cant assign unmapable type as a table ({type.FullName}).");
        }

        /// <summary>Joins two conditions with AND.</summary>
        protected static string And(string current, string condition)
        {
            return current == null ? condition : current + " AND " + condition;
        }

        /// <summary>Registers a table and renders it: owner, name, alias and NOLOCK hint as the options allow.</summary>
        protected string AddTable(string name, string owner, string alias, bool noLock)
        {
            Tables.Add(new TableInfo(name, owner, alias));

            var options = Database.Options;
            var sql = (owner != null && SupportSchema ? DecorateName(owner) + "." : string.Empty) + DecorateName(name);

            if (!string.IsNullOrEmpty(alias))
                sql += " AS " + DecorateName(alias);

            if (noLock && (options & DynamicDatabaseOptions.SupportNoLock) != 0)
                sql += " WITH(NOLOCK)";

            return sql;
        }

        /// <summary>Registers a table given as <c>table</c> or <c>owner.table</c> and renders it.</summary>
        protected string AddTable(string table)
        {
            var index = table.LastIndexOf('.');
            return index < 0 ? AddTable(table, null, null, false) : AddTable(table.Substring(index + 1), table.Substring(0, index), null, false);
        }

        /// <summary>Renders a column name; each part of <c>alias.column</c> is decorated.</summary>
        protected string RenderColumnName(string column)
        {
            return string.Join(".", column.Split('.').Select(DecorateName));
        }

        /// <summary>Renders a condition: a delegate is a lambda condition, a column a column condition, anything else an object whose properties are <c>column = value</c> conditions.</summary>
        protected string RenderCondition(object condition, bool schema)
        {
            if (condition is Delegate lambda)
                return Render(Parse(lambda));

            if (condition is DynamicColumn column)
                return RenderCondition(column);

            return string.Join(" AND ", GetValues(condition, schema)
                .Select(x => RenderCondition(new DynamicColumn(x.Key, DynamicColumn.CompareOperator.Eq, x.Value))));
        }

        /// <summary>Renders a column condition; Eq and Not with a null value are IS NULL and IS NOT NULL.</summary>
        protected string RenderCondition(DynamicColumn column)
        {
            var name = RenderColumnName(column.ColumnName);

            if (column.Value == null && column.Operator == DynamicColumn.CompareOperator.Eq)
                return name + " IS NULL";

            if (column.Value == null && column.Operator == DynamicColumn.CompareOperator.Not)
                return name + " IS NOT NULL";

            return name + " " + CompareOperators[(int)column.Operator] + " " + RenderValue(column.Value);
        }

        /// <summary>Gets the column names and values of an object: a dictionary's entries, or its public properties, named through its type map when <paramref name="useMap"/> is set.</summary>
        protected static IEnumerable<KeyValuePair<string, object>> GetValues(object values, bool useMap)
        {
            if (values is IDictionary<string, object> dictionary)
                return dictionary;

            var map = useMap ? DynamicMapperCache.GetMapper(values.GetType()) : null;
            return values.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public)
                .Where(x => x.CanRead && x.GetIndexParameters().Length == 0)
                .Select(x => new KeyValuePair<string, object>(map?.PropertyMap.TryGetValue(x.Name) ?? x.Name, x.GetValue(values)))
                .ToList();
        }

        /// <summary>Gets the first lambda followed by the others.</summary>
        protected static IEnumerable<T> Prepend<T>(T first, T[] others)
        {
            if (first == null)
                throw new ArgumentNullException(nameof(first));

            return new[] { first }.Concat(others ?? new T[0]);
        }

        /// <summary>Calls a dynamic lambda with a new root node.</summary>
        protected static DynamicNode Parse(Delegate lambda)
        {
            return lambda.DynamicInvoke(new DynamicNode()) as DynamicNode ??
                throw new NotSupportedException("The lambda must return an expression over its argument.");
        }

        /// <summary>Gets the keyword of a join kind.</summary>
        protected static string JoinKeyword(DynamicJoinType joinType)
        {
            switch (joinType)
            {
                case DynamicJoinType.Inner: return "INNER JOIN";
                case DynamicJoinType.Left: return "LEFT JOIN";
                case DynamicJoinType.Right: return "RIGHT JOIN";
                case DynamicJoinType.Full: return "FULL JOIN";
                case DynamicJoinType.LeftOuter: return "LEFT OUTER JOIN";
                case DynamicJoinType.RightOuter: return "RIGHT OUTER JOIN";
                case DynamicJoinType.FullOuter: return "FULL OUTER JOIN";
                default: return "JOIN";
            }
        }

        /// <summary>Renders a parsed node to SQL.</summary>
        protected string Render(DynamicNode dynamicNode)
        {
            var node = Info(dynamicNode);
            switch (node.NodeType)
            {
                case DynamicNodeType.Member:
                    return (Info(node.Parent).NodeType == DynamicNodeType.Root ? string.Empty : Render(node.Parent) + ".") + DecorateName(node.Name);

                case DynamicNodeType.Method:
                    return RenderMethod(node);

                case DynamicNodeType.Unary when node.Operation == ExpressionType.Not:
                    return "NOT (" + Render(node.Parent) + ")";

                case DynamicNodeType.Binary when node.Arguments[0] == null && node.Operation == ExpressionType.Equal:
                    return Render(node.Parent) + " IS NULL";

                case DynamicNodeType.Binary when node.Arguments[0] == null && node.Operation == ExpressionType.NotEqual:
                    return Render(node.Parent) + " IS NOT NULL";

                case DynamicNodeType.Binary when BinaryOperators.ContainsKey(node.Operation):
                    return RenderBinary(node.Operation, Render(node.Parent), RenderValue(node.Arguments[0]));
            }

            throw new NotSupportedException($"Operation {node.Operation} is not supported here.");
        }

        private string RenderMethod(DynamicNodeInfo node)
        {
            if (Info(node.Parent).NodeType == DynamicNodeType.Root)
                return node.Name == "All" ? "*" : node.Name + "(" + string.Join(", ", node.Arguments.Select(RenderValue)) + ")";

            switch (node.Name)
            {
                case "All": return Render(node.Parent) + ".*";
                case "As": return Render(node.Parent) + " AS " + DecorateName(AliasName(node.Arguments[0]));
                case "Asc": return Render(node.Parent) + " ASC";
                case "Desc": return Render(node.Parent) + " DESC";
            }

            throw new NotSupportedException($"Method {node.Name} is not supported here.");
        }

        /// <summary>Gets what a parser node recorded.</summary>
        protected static DynamicNodeInfo Info(DynamicNode node) => DynamicNode.GetNodeInfo(node);

        /// <summary>Gets an alias given as a string or as a member of the root (<c>x.a</c>).</summary>
        protected static string AliasName(object alias)
        {
            return alias is DynamicNode node ? Info(node).Name : alias.ToString();
        }

        /// <summary>Renders a binary operation; all but comparisons are put in brackets.</summary>
        protected static string RenderBinary(ExpressionType operation, string left, string right)
        {
            var sql = left + " " + BinaryOperators[operation] + " " + right;
            return operation is ExpressionType.Equal or ExpressionType.NotEqual or ExpressionType.GreaterThan
                or ExpressionType.GreaterThanOrEqual or ExpressionType.LessThan or ExpressionType.LessThanOrEqual ? sql : "(" + sql + ")";
        }

        private static readonly string[] CompareOperators = { "=", "<>", ">", ">=", "<", "<=" };

        /// <summary>SQL operators of the binary operations of lambdas and expression trees.</summary>
        protected static readonly Dictionary<ExpressionType, string> BinaryOperators = new Dictionary<ExpressionType, string>
        {
            { ExpressionType.Add, "+" },
            { ExpressionType.And, "AND" },
            { ExpressionType.AndAlso, "AND" },
            { ExpressionType.Divide, "/" },
            { ExpressionType.Equal, "=" },
            { ExpressionType.GreaterThan, ">" },
            { ExpressionType.GreaterThanOrEqual, ">=" },
            { ExpressionType.LessThan, "<" },
            { ExpressionType.LessThanOrEqual, "<=" },
            { ExpressionType.Multiply, "*" },
            { ExpressionType.NotEqual, "<>" },
            { ExpressionType.Or, "OR" },
            { ExpressionType.OrElse, "OR" },
            { ExpressionType.Subtract, "-" },
        };

        /// <summary>Table of a query.</summary>
        private sealed class TableInfo : ITableInfo
        {
            public TableInfo(string name, string owner, string alias)
            {
                Name = name;
                Owner = owner;
                Alias = alias;
            }

            public string Name { get; private set; }

            public string Owner { get; private set; }

            public string Alias { get; private set; }
        }

        /// <summary>Parameter of a query.</summary>
        private sealed class Parameter : IParameter
        {
            public Parameter(string name, object value)
            {
                Name = name;
                Value = value;
            }

            public string Name { get; private set; }

            public object Value { get; private set; }
        }
    }
}

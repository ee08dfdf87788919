/*
 * Builds a SELECT statement by storing SQL that is already rendered in one list or string per
 * clause, and joining them in a fixed clause order when CommandText is called. Dynamic lambdas are
 * parsed into nodes and rendered by the base class. Typed SQL items render themselves with this
 * builder as their render context, and the internal Add methods take SQL that is already rendered.
 * Limits, offsets and other plain values become entries in the shared Parameters dictionary
 * through RenderValue, and are bound when the command is filled. The paging syntax is chosen from
 * the database options at render time, and the execution methods skip the database in virtual
 * mode.
 */
using System.Data;
using System.Text;
using DynamORM.Builders.Extensions;
using DynamORM.Enumerations;
using DynamORM.Helpers;
using DynamORM.TypedSql;

namespace DynamORM.Builders.Implementation
{
    /// <summary>Select query builder over dynamic lambdas.</summary>
    internal class DynamicSelectQueryBuilder : DynamicQueryBuilder, IDynamicSelectQueryBuilder
    {
        /// <summary>
        /// Each list holds SQL fragments rendered when they were added, so CommandText only joins
        /// them. FROM entries are joined with commas and joins with spaces.
        /// </summary>
        private readonly List<string> _from = new List<string>();
        private readonly List<string> _joins = new List<string>();
        private readonly List<string> _select = new List<string>();
        private readonly List<string> _groupBy = new List<string>();
        private readonly List<string> _orderBy = new List<string>();
        /// <summary>
        /// Null means the clause is left out. Later conditions are joined to the current text with
        /// AND.
        /// </summary>
        private string _where;
        private string _having;
        private string _limit;
        private string _offset;
        private bool _distinct;

        /// <summary>Initializes a new instance of the <see cref="DynamicSelectQueryBuilder"/> class.</summary>
        /// <param name="database">Parent database.</param>
        public DynamicSelectQueryBuilder(DynamicDatabase database)
            : base(database)
        {
        }

        /// <inheritdoc />
        public override string CommandText()
        {
            // Paging reads Database.Options each time, so the syntax follows the options in force
            // when the text is rendered, not when Limit was called.
            var paging = Paging;
            var sql = new StringBuilder("SELECT ");

            // FIRST and SKIP stand before DISTINCT, TOP after it.
            if (paging == DynamicDatabaseOptions.SupportFirstSkip && _limit != null)
                sql.Append("FIRST ").Append(_limit).Append(' ');

            if (paging == DynamicDatabaseOptions.SupportFirstSkip && _offset != null)
                sql.Append("SKIP ").Append(_offset).Append(' ');

            // FIRST and SKIP come before DISTINCT and TOP comes after it, so this line sits
            // between them.
            if (_distinct)
                sql.Append("DISTINCT ");

            if (paging == DynamicDatabaseOptions.SupportTop && _limit != null)
                sql.Append("TOP (").Append(_limit).Append(") ");

            // With no select items the list is *. Distinct() drops items whose rendered text is
            // identical, so selecting a twice gives one a; the GROUP BY and ORDER BY lists are not
            // deduplicated.
            sql.Append(_select.Count == 0 ? "*" : string.Join(", ", _select.Distinct()));
            sql.Append(" FROM ").Append(string.Join(", ", _from));

            // Joins follow the FROM tables in the order Join added them.
            foreach (var join in _joins)
                sql.Append(' ').Append(join);

            if (_where != null)
                sql.Append(" WHERE ").Append(_where);

            if (_groupBy.Count > 0)
                sql.Append(" GROUP BY ").Append(string.Join(", ", _groupBy));

            if (_having != null)
                sql.Append(" HAVING ").Append(_having);

            if (_orderBy.Count > 0)
                sql.Append(" ORDER BY ").Append(string.Join(", ", _orderBy));

            // LIMIT and OFFSET go after ORDER BY. With no other parameters, Limit(10) then
            // Offset(20) renders as LIMIT @p0 OFFSET @p1.
            if (paging == DynamicDatabaseOptions.SupportLimitOffset && _limit != null)
                sql.Append(" LIMIT ").Append(_limit);

            if (paging == DynamicDatabaseOptions.SupportLimitOffset && _offset != null)
                sql.Append(" OFFSET ").Append(_offset);

            return sql.ToString();
        }

        /// <inheritdoc />
        public IEnumerable<object> Execute()
        {
            // In virtual mode no command runs, and Execute<T> therefore also gets an empty result.
            if (VirtualMode)
                return new List<object>();

            return Database.Execute(this, command =>
            {
                // Rows are copied into a list before the using block disposes the reader, because
                // lazy enumeration would read a closed reader.
                using (var reader = command.ExecuteReader())
                    return reader.EnumerateReader().ToList();
            });
        }

        /// <inheritdoc />
        public IEnumerable<T> Execute<T>()
            where T : class
        {
            // GetMapper throws InvalidOperationException for a type with no map before any query
            // runs.
            var mapper = GetMapper(typeof(T));
            // Each row is mapped onto a new instance from mapper.Creator. ToList does the mapping
            // now rather than on enumeration.
            return Execute().Select(x => (T)mapper.Map(x, mapper.Creator())).ToList();
        }

        /// <inheritdoc />
        public void ExecuteDataReader(Action<IDataReader> reader)
        {
            if (VirtualMode)
                return;

            // The callback gets the open reader, and the reader is disposed as soon as the
            // callback returns, so it must not be kept. The 0 only gives Database.Execute a
            // result.
            Database.Execute(this, command =>
            {
                using (var dataReader = command.ExecuteReader())
                    reader(dataReader);

                return 0;
            });
        }

        /// <inheritdoc />
        public object Scalar()
        {
            return VirtualMode ? null : Database.Execute(this, command => command.ExecuteScalar());
        }

        /// <inheritdoc />
        public TResult ScalarAs<TResult>(TResult defaultValue = default)
        {
            var value = Scalar();
            // A null or DBNull scalar gives defaultValue without trying a cast.
            if (value == null || value == DBNull.Value)
                return defaultValue;

            try
            {
                // Cast failures of the four listed exception kinds give defaultValue. Any other
                // exception reaches the caller.
                return (TResult)DynamicCast.CastObject(typeof(TResult), value);
            }
            catch (Exception ex) when (ex is InvalidCastException || ex is FormatException || ex is OverflowException || ex is ArgumentException)
            {
                return defaultValue;
            }
        }

        /// <inheritdoc />
        public IDynamicSelectQueryBuilder From(Func<dynamic, dynamic> fn, params Func<dynamic, dynamic>[] func)
        {
            // Prepend throws ArgumentNullException when fn is null. Each lambda becomes one FROM
            // entry and registers its table in Tables.
            foreach (var item in Prepend(fn, func))
                _from.Add(ParseTable(item, false));

            return this;
        }

        /// <inheritdoc />
        public IDynamicSelectQueryBuilder Join(params Func<dynamic, dynamic>[] func)
        {
            foreach (var item in func)
                _joins.Add(ParseTable(item, true));

            return this;
        }

        /// <inheritdoc />
        public IDynamicSelectQueryBuilder Where(Func<dynamic, dynamic> func) => Where((object)func, false);

        /// <inheritdoc />
        public IDynamicSelectQueryBuilder Where(DynamicColumn column) => Where((object)column, false);

        /// <inheritdoc />
        public IDynamicSelectQueryBuilder Where(string column, DynamicColumn.CompareOperator op, object value) => Where(new DynamicColumn(column, op, value));

        /// <inheritdoc />
        public IDynamicSelectQueryBuilder Where(string column, object value) => Where(new DynamicColumn(column, DynamicColumn.CompareOperator.Eq, value));

        /// <inheritdoc />
        public IDynamicSelectQueryBuilder Where(object conditions, bool schema = false)
        {
            // Each call is ANDed onto the earlier conditions. For example, Where(x => x.a == 1)
            // then Where("b", null) gives a = @p0 AND b IS NULL, with the names decorated.
            AppendSqlCondition(RenderCondition(conditions, schema), false);
            return this;
        }

        /// <inheritdoc />
        public IDynamicSelectQueryBuilder Having(Func<dynamic, dynamic> func) => Having((object)func, false);

        /// <inheritdoc />
        public IDynamicSelectQueryBuilder Having(DynamicColumn column) => Having((object)column, false);

        /// <inheritdoc />
        public IDynamicSelectQueryBuilder Having(string column, DynamicColumn.CompareOperator op, object value) => Having(new DynamicColumn(column, op, value));

        /// <inheritdoc />
        public IDynamicSelectQueryBuilder Having(string column, object value) => Having(new DynamicColumn(column, DynamicColumn.CompareOperator.Eq, value));

        /// <inheritdoc />
        public IDynamicSelectQueryBuilder Having(object conditions, bool schema = false)
        {
            // HAVING keeps its own condition string, which is separate from WHERE.
            AppendSqlCondition(RenderCondition(conditions, schema), true);
            return this;
        }

        /// <inheritdoc />
        public IDynamicSelectQueryBuilder Select(Func<dynamic, dynamic> fn, params Func<dynamic, dynamic>[] func)
        {
            // Each lambda is called with a new root node. Parse throws NotSupportedException when
            // a lambda does not return a node.
            _select.AddRange(Prepend(fn, func).Select(x => Render(Parse(x))));
            return this;
        }

        /// <inheritdoc />
        public IDynamicSelectQueryBuilder SelectColumn(params DynamicColumn[] columns)
        {
            // Each dot-separated part of the column name is decorated, and the alias is added with
            // AS only when it is set.
            _select.AddRange(columns.Select(x => RenderColumnName(x.ColumnName) + (x.Alias == null ? string.Empty : " AS " + DecorateName(x.Alias))));
            return this;
        }

        /// <inheritdoc />
        public IDynamicSelectQueryBuilder SelectColumn(params string[] columns)
        {
            _select.AddRange(columns.Select(RenderColumnName));
            return this;
        }

        /// <inheritdoc />
        public IDynamicSelectQueryBuilder GroupBy(Func<dynamic, dynamic> fn, params Func<dynamic, dynamic>[] func)
        {
            _groupBy.AddRange(Prepend(fn, func).Select(x => Render(Parse(x))));
            return this;
        }

        /// <inheritdoc />
        public IDynamicSelectQueryBuilder GroupByColumn(params DynamicColumn[] columns)
        {
            // Only ColumnName is kept, so any alias or Descending flag on the column has no effect
            // here.
            return GroupByColumn(columns.Select(x => x.ColumnName).ToArray());
        }

        /// <inheritdoc />
        public IDynamicSelectQueryBuilder GroupByColumn(params string[] columns)
        {
            _groupBy.AddRange(columns.Select(RenderColumnName));
            return this;
        }

        /// <inheritdoc />
        public IDynamicSelectQueryBuilder OrderBy(Func<dynamic, dynamic> fn, params Func<dynamic, dynamic>[] func)
        {
            _orderBy.AddRange(Prepend(fn, func).Select(x => Render(Parse(x))));
            return this;
        }

        /// <inheritdoc />
        public IDynamicSelectQueryBuilder OrderByColumn(params DynamicColumn[] columns)
        {
            // DESC is added only when Descending is set. Otherwise no direction keyword is
            // written.
            _orderBy.AddRange(columns.Select(x => RenderColumnName(x.ColumnName) + (x.Descending ? " DESC" : string.Empty)));
            return this;
        }

        /// <inheritdoc />
        public IDynamicSelectQueryBuilder OrderByColumn(params string[] columns)
        {
            _orderBy.AddRange(columns.Select(RenderColumnName));
            return this;
        }

        /// <inheritdoc />
        public IDynamicSelectQueryBuilder Top(int? top) => Limit(top);

        /// <inheritdoc />
        public IDynamicSelectQueryBuilder Limit(int? limit)
        {
            // Null clears the limit. A non-null limit needs some paging option, and Top leads here
            // as well.
            if (limit.HasValue && Paging == DynamicDatabaseOptions.None)
                throw new NotSupportedException("Database does not support limiting the number of rows.");

            // The limit is bound as a parameter rather than written into the text.
            _limit = limit.HasValue ? RenderValue(limit.Value) : null;
            return this;
        }

        /// <inheritdoc />
        public IDynamicSelectQueryBuilder Offset(int? offset)
        {
            // Skipping rows needs LIMIT/OFFSET or FIRST/SKIP, so a database that has only TOP
            // throws here.
            if (offset.HasValue && Paging != DynamicDatabaseOptions.SupportLimitOffset && Paging != DynamicDatabaseOptions.SupportFirstSkip)
                throw new NotSupportedException("Database does not support skipping rows.");

            _offset = offset.HasValue ? RenderValue(offset.Value) : null;
            return this;
        }

        /// <inheritdoc />
        public IDynamicSelectQueryBuilder Distinct(bool distinct = true)
        {
            // Distinct(false) turns DISTINCT off again.
            _distinct = distinct;
            return this;
        }

        /// <summary>Renders a typed predicate with this query's render context.</summary>
        /// <param name="predicate">The predicate.</param>
        /// <returns>Predicate SQL.</returns>
        internal string RenderScopeSqlPredicate(TypedSqlPredicate predicate)
        {
            // Because this builder is the render context, any parameters the predicate creates
            // land in this query's Parameters.
            return predicate.Render(this);
        }

        /// <summary>Adds a typed item to the select list.</summary>
        /// <param name="item">The item.</param>
        internal void AddSelectSqlSelector(TypedSqlSelectable item)
        {
            // Typed items join the same select list, so the text deduplication in CommandText
            // covers them as well.
            _select.Add(item.Render(this));
        }

        /// <summary>Adds a typed item to the GROUP BY list.</summary>
        /// <param name="item">The item.</param>
        internal void AddGroupBySqlSelector(TypedSqlExpression item)
        {
            _groupBy.Add(item.Render(this));
        }

        /// <summary>Adds a typed item to the ORDER BY list.</summary>
        /// <param name="item">The item.</param>
        internal void AddOrderBySqlSelector(TypedSqlOrderExpression item)
        {
            _orderBy.Add(item.Render(this));
        }

        /// <summary>Adds a rendered condition to the WHERE or HAVING clause, joined with AND.</summary>
        /// <param name="sql">Condition SQL.</param>
        /// <param name="having">True for HAVING, false for WHERE.</param>
        internal void AppendSqlCondition(string sql, bool having)
        {
            if (having)
                _having = And(_having, sql);
            else
                _where = And(_where, sql);
        }

        /// <summary>Adds a rendered item to the select, GROUP BY or ORDER BY list.</summary>
        internal void AddSelect(string sql) => _select.Add(sql);

        /// <inheritdoc cref="AddSelect"/>
        internal void AddGroupBy(string sql) => _groupBy.Add(sql);

        /// <inheritdoc cref="AddSelect"/>
        internal void AddOrderBy(string sql) => _orderBy.Add(sql);

        /// <summary>Adds a rendered table to the FROM clause.</summary>
        internal void AddFrom(string sql) => _from.Add(sql);

        /// <summary>Adds a rendered join.</summary>
        internal void AddJoin(string sql) => _joins.Add(sql);

        /// <summary>
        /// Picks a single paging style in priority order, so a database that flags both TOP and
        /// LIMIT/OFFSET uses LIMIT/OFFSET.
        /// </summary>
        private DynamicDatabaseOptions Paging
        {
            get
            {
                var options = Database.Options;
                if ((options & DynamicDatabaseOptions.SupportLimitOffset) != 0)
                    return DynamicDatabaseOptions.SupportLimitOffset;
                if ((options & DynamicDatabaseOptions.SupportFirstSkip) != 0)
                    return DynamicDatabaseOptions.SupportFirstSkip;
                if ((options & DynamicDatabaseOptions.SupportTop) != 0)
                    return DynamicDatabaseOptions.SupportTop;
                return DynamicDatabaseOptions.None;
            }
        }

        /// <summary>Parses a table of From or Join: its name, owner, alias, NOLOCK hint, join kind and ON condition.</summary>
        private string ParseTable(Func<dynamic, dynamic> func, bool join)
        {
            // The parsed chain is read from its outer end, and trailing method calls are collected
            // first.
            var node = Info(Parse(func));
            var methods = new List<DynamicNodeInfo>();

            while (node.NodeType == DynamicNodeType.Method)
            {
                // Inserting at the front puts the methods back in call order, so later calls
                // override earlier ones, for example the last As wins.
                methods.Insert(0, node);
                node = Info(node.Parent);
            }

            var names = new List<string>();
            // Walks the member chain down to the root and collects the names outermost-last. For x
            // => x.dbo.Users.As(x.u) the methods are [As] and the names are [dbo, Users].
            for (var member = node; member.NodeType == DynamicNodeType.Member; member = Info(member.Parent))
                names.Insert(0, member.Name);

            // Throws when the part left after the methods is not a member access, for example a
            // call made on the root.
            if (names.Count == 0 || node.NodeType != DynamicNodeType.Member)
                throw new NotSupportedException("A table must be given as a member of the lambda argument.");

            string alias = null, keyword = "JOIN", on = null;
            var noLock = false;

            // On, Type and join-kind names are accepted only for joins, so they throw in From.
            // Type takes its argument's text as the raw keyword. A name that parses as a
            // DynamicJoinType goes through JoinKeyword, and the keyword is plain JOIN when none is
            // given.
            foreach (var method in methods)
            {
                if (method.Name == "As")
                    alias = AliasName(method.Arguments[0]);
                else if (method.Name == "NoLock")
                    noLock = true;
                else if (join && method.Name == "On")
                    on = RenderValue(method.Arguments[0]);
                else if (join && method.Name == "Type")
                    keyword = method.Arguments[0].ToString();
                else if (join && Enum.TryParse(method.Name, out DynamicJoinType joinType))
                    keyword = JoinKeyword(joinType);
                else
                    throw new NotSupportedException($"Method {method.Name} is not supported here.");
            }

            // The last name is the table and the others, joined with dots, are the owner. For
            // a.b.Users the owner is a.b, and it is rendered only when the database supports
            // schemas.
            var name = names[names.Count - 1];
            var owner = names.Count > 1 ? string.Join(".", names.Take(names.Count - 1)) : null;
            // Joined tables are also registered in Tables.
            var table = AddTable(name, owner, alias, noLock);

            // The On argument goes through RenderValue, so a node renders as SQL and any other
            // value as a parameter. A join renders like LEFT JOIN t AS u ON cond.
            return join ? keyword + " " + table + (on == null ? string.Empty : " ON " + on) : table;
        }
    }
}

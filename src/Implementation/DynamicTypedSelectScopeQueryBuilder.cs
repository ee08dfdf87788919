using System;
using System.Collections.Generic;
using System.Data;
using System.Linq.Expressions;
using DynamORM.TypedSql;

namespace DynamORM.Builders.Implementation
{
    /// <summary>Implements a typed scope selector query builder.</summary>
    /// <typeparam name="TRoot">Provides value of root type.</typeparam>
    internal abstract class DynamicTypedSelectScopeQueryBuilderBase<TRoot> : IDynamicSelectQueryBuilder
    {
        /// <summary>
        /// This is the single shared query builder that every scope in a join chain writes into.
        /// Scopes hold no clause state of their own.
        /// </summary>
        protected readonly DynamicTypedSelectQueryBuilder<TRoot> Builder;

        protected DynamicTypedSelectScopeQueryBuilderBase(DynamicTypedSelectQueryBuilder<TRoot> builder)
        {
            Builder = builder;
        }

        #region IDynamicQueryBuilder Members

        /// <summary>Gets parent database.</summary>
        public DynamicDatabase Database
        {
            get { return Builder.Database; }
        }

        /// <summary>Gets list affected tables.</summary>
        public IList<ITableInfo> Tables
        {
            get { return Builder.Tables; }
        }

        /// <summary>Gets list of query parameters.</summary>
        public IDictionary<string, IParameter> Parameters
        {
            get { return Builder.Parameters; }
        }

        /// <summary>Gets or sets value indicating that builder should works in virtual test mode.</summary>
        public bool VirtualMode
        {
            get { return Builder.VirtualMode; }
            set { Builder.VirtualMode = value; }
        }

        /// <summary>Gets indicator that underlying database type supports schemas.</summary>
        public bool SupportSchema
        {
            get { return Builder.SupportSchema; }
        }

        /// <summary>Gets query parameters builder functions.</summary>
        public List<Action<IParameter>> OnCreateTemporaryParameter
        {
            get { return Builder.OnCreateTemporaryParameter; }
            set { Builder.OnCreateTemporaryParameter = value; }
        }

        /// <summary>Gets query parameters builder functions.</summary>
        public List<Action<IParameter, IDbDataParameter>> OnCreateParameter
        {
            get { return Builder.OnCreateParameter; }
            set { Builder.OnCreateParameter = value; }
        }

        /// <summary>Gets a value indicating whether this instance has been disposed.</summary>
        public bool IsDisposed
        {
            get { return Builder.IsDisposed; }
        }

        /// <summary>Perform clean-up of managed an unmanaged resources.</summary>
        public void Dispose()
        {
            // Disposing a scope disposes the shared builder, so every other scope created from the
            // same chain is disposed too.
            Builder.Dispose();
        }

        /// <summary>Fills parameters and text for command provided by argument.</summary>
        /// <param name="command">Command to fill.</param>
        /// <returns>Returns filled command.</returns>
        public IDbCommand FillCommand(IDbCommand command)
        {
            return Builder.FillCommand(command);
        }

        /// <summary>Gets string representation of the SQL query.</summary>
        /// <returns>A <see cref="System.String"/> that represents the SQL query.</returns>
        public string CommandText()
        {
            return Builder.CommandText();
        }

        #endregion IDynamicQueryBuilder Members

        #region IDynamicSelectQueryBuilder Members

        /// <summary>Executes query and returns enumerable result.</summary>
        /// <returns>Enumerable result set.</returns>
        public IEnumerable<object> Execute()
        {
            return Builder.Execute();
        }

        /// <summary>Executes query and returns enumerable result.</summary>
        /// <typeparam name="T">Type of the result items.</typeparam>
        /// <returns>Enumerable result set.</returns>
        public IEnumerable<T> Execute<T>()
            where T : class
        {
            return Builder.Execute<T>();
        }

        /// <summary>Perform a query for data fetching.</summary>
        /// <param name="reader">Enumerate over returned rows.</param>
        public void ExecuteDataReader(Action<IDataReader> reader)
        {
            Builder.ExecuteDataReader(reader);
        }

        /// <summary>Executes and returns first value of the first row from result set.</summary>
        /// <returns>First value of the first row from result set as dynamic object.</returns>
        public object Scalar()
        {
            return Builder.Scalar();
        }

        /// <summary>Executes and returns first value of the first row from result set as defined type.</summary>
        /// <typeparam name="TResult">Type of scalar value to return.</typeparam>
        /// <param name="defaultValue">Default value if failed.</param>
        /// <returns>First value of the first row from result set as defined type.</returns>
        public TResult ScalarAs<TResult>(TResult defaultValue = default)
        {
            return Builder.ScalarAs(defaultValue);
        }

        /// <summary>
        /// Generate a FROM clause specification for the builder.
        ///
        /// <para>
        /// NOTE: This is an advanced method, and probably of little use to end users. It is useful when
        /// building composite builders on top of the standard builders.
        /// </para>
        /// </summary>
        /// <param name="fn">The first table to select from, provided as an anonymous function.</param>
        /// <param name="func">Optional additional tables to select from.</param>
        /// <returns>Returns itself for fluent API.</returns>
        public IDynamicSelectQueryBuilder From(Func<dynamic, dynamic> fn, params Func<dynamic, dynamic>[] func)
        {
            // From and Join go straight to the underlying builder and return this scope. Tables
            // added this way get no alias field here, so the typed *Sql methods cannot reach them
            // through a TypedTableContext.
            Builder.From(fn, func);
            return this;
        }

        /// <summary>Adds join table.</summary>
        /// <param name="func">List of join definitions.</param>
        /// <returns>Returns itself for fluent API.</returns>
        public IDynamicSelectQueryBuilder Join(params Func<dynamic, dynamic>[] func)
        {
            // Join definitions added here bypass the typed join path. The scope's alias list and
            // generic arity stay unchanged.
            Builder.Join(func);
            return this;
        }

        /// <summary>Adds WHERE condition for the query.</summary>
        /// <param name="func">Function that provides simple where condition for the query.</param>
        /// <returns>Returns itself for fluent API.</returns>
        public IDynamicSelectQueryBuilder Where(Func<dynamic, dynamic> func)
        {
            // The cast to object picks the Builder overload that takes an object plus a schema
            // flag, not the Func overload. That keeps the lambda on the condition path with schema
            // set to false.
            Builder.Where((object)func, false);
            return this;
        }

        /// <summary>Adds WHERE condition for the query.</summary>
        /// <param name="column">Column that need to be fetched.</param>
        /// <returns>Returns itself for fluent API.</returns>
        public IDynamicSelectQueryBuilder Where(DynamicColumn column)
        {
            Builder.Where(column);
            return this;
        }

        /// <summary>Adds WHERE condition for the query.</summary>
        /// <param name="column">Column that need to be fetched.</param>
        /// <param name="op">Compare operator.</param>
        /// <param name="value">Where clause value.</param>
        /// <returns>Returns itself for fluent API.</returns>
        public IDynamicSelectQueryBuilder Where(string column, DynamicColumn.CompareOperator op, object value)
        {
            Builder.Where(column, op, value);
            return this;
        }

        /// <summary>Adds WHERE condition for the query.</summary>
        /// <param name="column">Column that need to be fetched.</param>
        /// <param name="value">Where clause value.</param>
        /// <returns>Returns itself for fluent API.</returns>
        public IDynamicSelectQueryBuilder Where(string column, object value)
        {
            Builder.Where(column, value);
            return this;
        }

        /// <summary>Adds WHERE condition(s) using object properties names and values.</summary>
        /// <param name="conditions">Anonymous type as condition for the record.</param>
        /// <param name="schema">If set to <c>true</c>, <paramref name="conditions"/> properties names are columns full names.</param>
        /// <returns>Returns itself for fluent API.</returns>
        public IDynamicSelectQueryBuilder Where(object conditions, bool schema = false)
        {
            Builder.Where(conditions, schema);
            return this;
        }

        /// <summary>
        /// Defines additional columns to select, provided as an enumerable set of anonymous functions.
        ///
        /// <para>
        /// NOTE: Duplicate columns will be stored, but ignored in the final SQL query.
        /// </para>
        ///
        /// <para>
        /// NOTE: The special wild-card "*" is never placed in braces, even if AutoEscape is on.
        /// </para>
        /// </summary>
        /// <param name="fn">The first column to select, provided as an anonymous function.</param>
        /// <param name="func">Optional additional columns to select.</param>
        /// <returns>Returns itself for fluent API.</returns>
        public IDynamicSelectQueryBuilder Select(Func<dynamic, dynamic> fn, params Func<dynamic, dynamic>[] func)
        {
            Builder.Select(fn, func);
            return this;
        }

        /// <summary>
        /// Defines additional columns to select, provided as an enumerable set of anonymous functions.
        ///
        /// <para>
        /// NOTE: Duplicate columns will be stored, but ignored in the final SQL query.
        /// </para>
        ///
        /// <para>
        /// NOTE: The special wild-card "*" is never placed in braces, even if AutoEscape is on.
        /// </para>
        /// </summary>
        /// <param name="columns">Columns that need to be fetched.</param>
        /// <returns>Returns itself for fluent API.</returns>
        public IDynamicSelectQueryBuilder SelectColumn(params DynamicColumn[] columns)
        {
            Builder.SelectColumn(columns);
            return this;
        }

        /// <summary>
        /// Defines additional columns to select, provided as an enumerable set of anonymous functions.
        ///
        /// <para>
        /// NOTE: Duplicate columns will be stored, but ignored in the final SQL query.
        /// </para>
        ///
        /// <para>
        /// NOTE: The special wild-card "*" is never placed in braces, even if AutoEscape is on.
        /// </para>
        /// </summary>
        /// <param name="columns">Columns that need to be fetched.</param>
        /// <returns>Returns itself for fluent API.</returns>
        public IDynamicSelectQueryBuilder SelectColumn(params string[] columns)
        {
            Builder.SelectColumn(columns);
            return this;
        }

        /// <summary>Defines the GROUP BY clause for the query, provided as an enumerable set of anonymous functions.</summary>
        /// <param name="fn">The first column to group by, provided as an anonymous function.</param>
        /// <param name="func">Optional additional columns to group by.</param>
        /// <returns>Returns itself for fluent API.</returns>
        public IDynamicSelectQueryBuilder GroupBy(Func<dynamic, dynamic> fn, params Func<dynamic, dynamic>[] func)
        {
            Builder.GroupBy(fn, func);
            return this;
        }

        /// <summary>Adds GROUP BY column(s) for the query.</summary>
        /// <param name="columns">Columns that need to be fetched.</param>
        /// <returns>Returns itself for fluent API.</returns>
        public IDynamicSelectQueryBuilder GroupByColumn(params DynamicColumn[] columns)
        {
            Builder.GroupByColumn(columns);
            return this;
        }

        /// <summary>Adds GROUP BY column(s) for the query.</summary>
        /// <param name="columns">Columns that need to be fetched.</param>
        /// <returns>Returns itself for fluent API.</returns>
        public IDynamicSelectQueryBuilder GroupByColumn(params string[] columns)
        {
            Builder.GroupByColumn(columns);
            return this;
        }

        /// <summary>Adds HAVING condition for the query.</summary>
        /// <param name="func">Function that provides simple having condition for the query.</param>
        /// <returns>Returns itself for fluent API.</returns>
        public IDynamicSelectQueryBuilder Having(Func<dynamic, dynamic> func)
        {
            // The object cast routes the lambda through the general HAVING overload with schema
            // false, mirroring the WHERE case.
            Builder.Having((object)func, false);
            return this;
        }

        /// <summary>Adds HAVING condition for the query.</summary>
        /// <param name="column">Column that need to be fetched.</param>
        /// <returns>Returns itself for fluent API.</returns>
        public IDynamicSelectQueryBuilder Having(DynamicColumn column)
        {
            Builder.Having(column);
            return this;
        }

        /// <summary>Adds HAVING condition for the query.</summary>
        /// <param name="column">Column that need to be fetched.</param>
        /// <param name="op">Compare operator.</param>
        /// <param name="value">Having clause value.</param>
        /// <returns>Returns itself for fluent API.</returns>
        public IDynamicSelectQueryBuilder Having(string column, DynamicColumn.CompareOperator op, object value)
        {
            Builder.Having(column, op, value);
            return this;
        }

        /// <summary>Adds HAVING condition for the query.</summary>
        /// <param name="column">Column that need to be fetched.</param>
        /// <param name="value">Having clause value.</param>
        /// <returns>Returns itself for fluent API.</returns>
        public IDynamicSelectQueryBuilder Having(string column, object value)
        {
            Builder.Having(column, value);
            return this;
        }

        /// <summary>Adds HAVING condition(s) using object properties names and values.</summary>
        /// <param name="conditions">Anonymous type as condition for the record.</param>
        /// <param name="schema">If set to <c>true</c>, <paramref name="conditions"/> properties names are columns full names.</param>
        /// <returns>Returns itself for fluent API.</returns>
        public IDynamicSelectQueryBuilder Having(object conditions, bool schema = false)
        {
            Builder.Having(conditions, schema);
            return this;
        }

        /// <summary>Defines the ORDER BY clause for the result, provided as an enumerable set of anonymous functions.</summary>
        /// <param name="fn">The first order by clause, provided as an anonymous function.</param>
        /// <param name="func">Optional additional order by clauses.</param>
        /// <returns>Returns itself for fluent API.</returns>
        public IDynamicSelectQueryBuilder OrderBy(Func<dynamic, dynamic> fn, params Func<dynamic, dynamic>[] func)
        {
            Builder.OrderBy(fn, func);
            return this;
        }

        /// <summary>Adds ORDER BY column(s) for the query.</summary>
        /// <param name="columns">Columns by which data will be ordered.</param>
        /// <returns>Returns itself for fluent API.</returns>
        public IDynamicSelectQueryBuilder OrderByColumn(params DynamicColumn[] columns)
        {
            Builder.OrderByColumn(columns);
            return this;
        }

        /// <summary>Adds ORDER BY column(s) for the query.</summary>
        /// <param name="columns">Columns by which data will be ordered.</param>
        /// <returns>Returns itself for fluent API.</returns>
        public IDynamicSelectQueryBuilder OrderByColumn(params string[] columns)
        {
            Builder.OrderByColumn(columns);
            return this;
        }

        /// <summary>Specify Top records clause.</summary>
        /// <param name="top">Number of top records to fetch.</param>
        /// <returns>Returns itself for fluent API.</returns>
        public IDynamicSelectQueryBuilder Top(int? top)
        {
            Builder.Top(top);
            return this;
        }

        /// <summary>Specify LIMIT records clause.</summary>
        /// <param name="limit">Number of records to fetch.</param>
        /// <returns>Returns itself for fluent API.</returns>
        public IDynamicSelectQueryBuilder Limit(int? limit)
        {
            Builder.Limit(limit);
            return this;
        }

        /// <summary>Specify OFFSET value.</summary>
        /// <param name="offset">Number of records to be skipped.</param>
        /// <returns>Returns itself for fluent API.</returns>
        public IDynamicSelectQueryBuilder Offset(int? offset)
        {
            Builder.Offset(offset);
            return this;
        }

        /// <summary>
        /// Specify whether or not to follow the DISTINCT clause of an SQL query. By default, the DISTINCT clause is
        /// not followed, so this method is typically called with an argument of
        /// <c>true</c> when it is used.
        /// </summary>
        /// <param name="distinct">
        /// If set to <c>true</c> will use DISTINCT keyword.
        /// </param>
        /// <returns>Returns itself for fluent API.</returns>
        public IDynamicSelectQueryBuilder Distinct(bool distinct = true)
        {
            Builder.Distinct(distinct);
            return this;
        }

        #endregion IDynamicSelectQueryBuilder Members

        /// <summary>
        /// Turns a finished join specification into calls on the underlying join builder. The alias
        /// is applied only when it is non-empty, so an empty alias leaves the builder's own default
        /// in place.
        /// </summary>
        protected TypedJoinBuilder<TRoot, TJoin> ApplyJoinSpec<TJoin>(TypedJoinBuilder<TRoot, TJoin> builder, string alias, string customJoinType, DynamicJoinType joinType, bool noLock, string condition)
        {
            if (!string.IsNullOrEmpty(alias))
                builder.As(alias);

            // A custom join type string takes precedence over the enum. When one is given,
            // JoinType is ignored entirely, so setting both silently drops the enum value.
            if (!string.IsNullOrEmpty(customJoinType))
                builder.Type(customJoinType);
            else
            {
                switch (joinType)
                {
                    case DynamicJoinType.Join: builder.Join(); break;
                    case DynamicJoinType.Left: builder.Left(); break;
                    case DynamicJoinType.Right: builder.Right(); break;
                    case DynamicJoinType.Full: builder.Full(); break;
                    case DynamicJoinType.LeftOuter: builder.LeftOuter(); break;
                    case DynamicJoinType.RightOuter: builder.RightOuter(); break;
                    case DynamicJoinType.FullOuter: builder.FullOuter(); break;
                    // Any enum value not listed here, including Inner and any value added later,
                    // falls back to an inner join rather than throwing.
                    default: builder.Inner(); break;
                }
            }

            // NoLock is only ever switched on here, never off. A false value leaves whatever the
            // builder already had.
            if (noLock)
                builder.NoLock(true);

            // The condition arrives already rendered as SQL text, either raw from the caller or
            // produced by RenderScopeSqlPredicate. A null or empty condition adds no ON clause at
            // all.
            if (!string.IsNullOrEmpty(condition))
                builder.OnRaw(condition);

            return builder;
        }

        /// <summary>
        /// Typed selectors bypass the dynamic Select parser and are stored directly on the
        /// underlying builder. They are emitted in the order they are added.
        /// </summary>
        protected void AddSelect(TypedSqlSelectable item)
        {
            Builder.AddSelectSqlSelector(item);
        }

        protected void AddGroupBy(TypedSqlExpression item)
        {
            Builder.AddGroupBySqlSelector(item);
        }

        protected void AddOrderBy(TypedSqlOrderExpression item)
        {
            Builder.AddOrderBySqlSelector(item);
        }

        /// <summary>
        /// The predicate is rendered to SQL text first and then appended as a WHERE condition;
        /// false selects the WHERE list rather than HAVING. How successive conditions are combined
        /// is decided by AppendSqlCondition.
        /// </summary>
        protected void AddWhere(TypedSqlPredicate predicate)
        {
            Builder.AppendSqlCondition(Builder.RenderScopeSqlPredicate(predicate), false);
        }

        /// <summary>
        /// Same path as AddWhere, but true sends the rendered condition to the HAVING list.
        /// </summary>
        protected void AddHaving(TypedSqlPredicate predicate)
        {
            Builder.AppendSqlCondition(Builder.RenderScopeSqlPredicate(predicate), true);
        }
    }

    /// <summary>
    /// This is the scope for the root table alone. It holds the root alias so that every typed
    /// clause can build a TypedTableContext bound to it.
    /// </summary>
    internal sealed class DynamicTypedSelectScopeQueryBuilder<T1> : DynamicTypedSelectScopeQueryBuilderBase<T1>, IDynamicTypedSelectScopeQueryBuilder<T1>
    {
        readonly string _alias1;

        internal DynamicTypedSelectScopeQueryBuilder(DynamicTypedSelectQueryBuilder<T1> builder, string alias1)
            : base(builder)
        {
            _alias1 = alias1;
        }

        public IDynamicTypedSelectScopeQueryBuilder<T1, TJoin2> Join<TJoin2>(Func<TypedScopeJoinBuilder<T1, TJoin2>, TypedScopeJoinBuilder<T1, TJoin2>> specification)
        {
            if (specification is null)
                throw new ArgumentNullException(nameof(specification));

            var joinSpecification = specification(new TypedScopeJoinBuilder<T1, TJoin2>());
            if (joinSpecification is null)
                throw new ArgumentException("Join specification cannot resolve to null.", nameof(specification));

            // The default alias "t2" matches this table's position in the chain, so the default
            // aliases in one query stay distinct (t2, then t3, then t4). A caller-supplied alias
            // that repeats an earlier alias is not checked here.
            var joinAlias = string.IsNullOrEmpty(joinSpecification.Alias) ? "t2" : joinSpecification.Alias;
            // A typed ON predicate wins over a raw condition. When OnSqlPredicate is set,
            // OnRawCondition is ignored. The predicate is rendered now, against the aliases known
            // at this point, so it can reference only the root table and the table being joined.
            var condition = joinSpecification.OnSqlPredicate is null
                ? joinSpecification.OnRawCondition
                : Builder.RenderScopeSqlPredicate(joinSpecification.OnSqlPredicate(
                    new TypedTableContext<T1>(_alias1),
                    new TypedTableContext<TJoin2>(joinAlias)));

            // The lambda captures joinAlias, the join specification and the rendered condition.
            // The underlying builder may run it later, but these values are already fixed at this
            // point.
            Builder.Join<TJoin2>(j => ApplyJoinSpec<TJoin2>(j, joinAlias, joinSpecification.CustomJoinType, joinSpecification.JoinType, joinSpecification.UseNoLock, condition));

            // The returned scope shares the same underlying Builder. Clauses added through the old
            // scope or the new one end up in the same query, and disposing either scope disposes
            // that shared builder.
            return new DynamicTypedSelectScopeQueryBuilder<T1, TJoin2>(Builder, _alias1, joinAlias);
        }

        public IDynamicTypedSelectScopeQueryBuilder<T1> SelectSql(Func<TypedTableContext<T1>, TypedSqlSelectable> selector, params Func<TypedTableContext<T1>, TypedSqlSelectable>[] selectors)
        {
            if (selector is null)
                throw new ArgumentNullException(nameof(selector));

            // A new context is created for each call. The alias is the only state it is given, so
            // contexts are not shared between selectors.
            AddSelect(selector(new TypedTableContext<T1>(_alias1)));

            // A null params array is allowed and treated as no extra selectors. A null element
            // inside the array is not checked and throws when invoked.
            if (selectors is not null)
                foreach (var item in selectors)
                    AddSelect(item(new TypedTableContext<T1>(_alias1)));

            return this;
        }

        public IDynamicTypedSelectScopeQueryBuilder<T1> WhereSql(Func<TypedTableContext<T1>, TypedSqlPredicate> predicate)
        {
            if (predicate is null)
                throw new ArgumentNullException(nameof(predicate));

            // The predicate is evaluated immediately. Its result is rendered to SQL at once, so
            // values it captures are read now rather than when the query executes.
            AddWhere(predicate(new TypedTableContext<T1>(_alias1)));
            return this;
        }

        public IDynamicTypedSelectScopeQueryBuilder<T1> HavingSql(Func<TypedTableContext<T1>, TypedSqlPredicate> predicate)
        {
            if (predicate is null)
                throw new ArgumentNullException(nameof(predicate));

            // HAVING follows the same rule as WHERE: the predicate is evaluated and rendered when
            // this method is called.
            AddHaving(predicate(new TypedTableContext<T1>(_alias1)));
            return this;
        }

        public IDynamicTypedSelectScopeQueryBuilder<T1> GroupBySql(Func<TypedTableContext<T1>, TypedSqlExpression> selector, params Func<TypedTableContext<T1>, TypedSqlExpression>[] selectors)
        {
            if (selector is null)
                throw new ArgumentNullException(nameof(selector));

            // GROUP BY expressions are appended in argument order, first selector then the extras,
            // and that order is kept in the final query.
            AddGroupBy(selector(new TypedTableContext<T1>(_alias1)));

            if (selectors is not null)
                foreach (var item in selectors)
                    AddGroupBy(item(new TypedTableContext<T1>(_alias1)));

            return this;
        }

        public IDynamicTypedSelectScopeQueryBuilder<T1> OrderBySql(Func<TypedTableContext<T1>, TypedSqlOrderExpression> selector, params Func<TypedTableContext<T1>, TypedSqlOrderExpression>[] selectors)
        {
            if (selector is null)
                throw new ArgumentNullException(nameof(selector));

            // ORDER BY items are appended in argument order, which sets the sort priority: earlier
            // items sort first.
            AddOrderBy(selector(new TypedTableContext<T1>(_alias1)));

            if (selectors is not null)
                foreach (var item in selectors)
                    AddOrderBy(item(new TypedTableContext<T1>(_alias1)));

            return this;
        }
    }

    /// <summary>
    /// This is the scope after one join. Alias1 belongs to the root table and alias2 to the joined
    /// table, so every callback receives both contexts in that order.
    /// </summary>
    internal sealed class DynamicTypedSelectScopeQueryBuilder<T1, T2> : DynamicTypedSelectScopeQueryBuilderBase<T1>, IDynamicTypedSelectScopeQueryBuilder<T1, T2>
    {
        readonly string _alias1;
        readonly string _alias2;

        internal DynamicTypedSelectScopeQueryBuilder(DynamicTypedSelectQueryBuilder<T1> builder, string alias1, string alias2)
            : base(builder)
        {
            _alias1 = alias1;
            _alias2 = alias2;
        }

        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, TJoin3> Join<TJoin3>(Func<TypedScopeJoinBuilder<T1, T2, TJoin3>, TypedScopeJoinBuilder<T1, T2, TJoin3>> specification)
        {
            if (specification is null)
                throw new ArgumentNullException(nameof(specification));

            var joinSpecification = specification(new TypedScopeJoinBuilder<T1, T2, TJoin3>());
            if (joinSpecification is null)
                throw new ArgumentException("Join specification cannot resolve to null.", nameof(specification));

            // Default alias "t3" follows the table's position in the chain. The ON predicate
            // receives contexts for both earlier tables plus the new one.
            var joinAlias = string.IsNullOrEmpty(joinSpecification.Alias) ? "t3" : joinSpecification.Alias;
            var condition = joinSpecification.OnSqlPredicate is null
                ? joinSpecification.OnRawCondition
                : Builder.RenderScopeSqlPredicate(joinSpecification.OnSqlPredicate(
                    new TypedTableContext<T1>(_alias1),
                    new TypedTableContext<T2>(_alias2),
                    new TypedTableContext<TJoin3>(joinAlias)));

            // The join is registered on the underlying builder before the wider scope is returned.
            // The three-table scope therefore never refers to a table that is not yet part of the
            // query.
            Builder.Join<TJoin3>(j => ApplyJoinSpec<TJoin3>(j, joinAlias, joinSpecification.CustomJoinType, joinSpecification.JoinType, joinSpecification.UseNoLock, condition));

            return new DynamicTypedSelectScopeQueryBuilder<T1, T2, TJoin3>(Builder, _alias1, _alias2, joinAlias);
        }

        public IDynamicTypedSelectScopeQueryBuilder<T1, T2> SelectSql(Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedSqlSelectable> selector, params Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedSqlSelectable>[] selectors)
        {
            if (selector is null)
                throw new ArgumentNullException(nameof(selector));

            // The contexts are passed in join order, so the callback's first parameter always
            // refers to the root table.
            AddSelect(selector(new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2)));

            if (selectors is not null)
                foreach (var item in selectors)
                    AddSelect(item(new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2)));

            return this;
        }

        public IDynamicTypedSelectScopeQueryBuilder<T1, T2> WhereSql(Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedSqlPredicate> predicate)
        {
            if (predicate is null)
                throw new ArgumentNullException(nameof(predicate));

            AddWhere(predicate(new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2)));
            return this;
        }

        public IDynamicTypedSelectScopeQueryBuilder<T1, T2> HavingSql(Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedSqlPredicate> predicate)
        {
            if (predicate is null)
                throw new ArgumentNullException(nameof(predicate));

            AddHaving(predicate(new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2)));
            return this;
        }

        public IDynamicTypedSelectScopeQueryBuilder<T1, T2> GroupBySql(Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedSqlExpression> selector, params Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedSqlExpression>[] selectors)
        {
            if (selector is null)
                throw new ArgumentNullException(nameof(selector));

            AddGroupBy(selector(new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2)));

            if (selectors is not null)
                foreach (var item in selectors)
                    AddGroupBy(item(new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2)));

            return this;
        }

        public IDynamicTypedSelectScopeQueryBuilder<T1, T2> OrderBySql(Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedSqlOrderExpression> selector, params Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedSqlOrderExpression>[] selectors)
        {
            if (selector is null)
                throw new ArgumentNullException(nameof(selector));

            AddOrderBy(selector(new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2)));

            if (selectors is not null)
                foreach (var item in selectors)
                    AddOrderBy(item(new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2)));

            return this;
        }
    }

    /// <summary>
    /// This is the scope after two joins. The contexts are passed root first, then the tables in
    /// the order they were joined.
    /// </summary>
    internal sealed class DynamicTypedSelectScopeQueryBuilder<T1, T2, T3> : DynamicTypedSelectScopeQueryBuilderBase<T1>, IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3>
    {
        readonly string _alias1;
        readonly string _alias2;
        readonly string _alias3;

        internal DynamicTypedSelectScopeQueryBuilder(DynamicTypedSelectQueryBuilder<T1> builder, string alias1, string alias2, string alias3)
            : base(builder)
        {
            _alias1 = alias1;
            _alias2 = alias2;
            _alias3 = alias3;
        }

        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3, TJoin4> Join<TJoin4>(Func<TypedScopeJoinBuilder<T1, T2, T3, TJoin4>, TypedScopeJoinBuilder<T1, T2, T3, TJoin4>> specification)
        {
            if (specification is null)
                throw new ArgumentNullException(nameof(specification));

            var joinSpecification = specification(new TypedScopeJoinBuilder<T1, T2, T3, TJoin4>());
            if (joinSpecification is null)
                throw new ArgumentException("Join specification cannot resolve to null.", nameof(specification));

            // Default alias "t4" follows the table's position in the chain. The wider scopes offer
            // Join in turn, up to sixteen tables.
            var joinAlias = string.IsNullOrEmpty(joinSpecification.Alias) ? "t4" : joinSpecification.Alias;
            var condition = joinSpecification.OnSqlPredicate is null
                ? joinSpecification.OnRawCondition
                : Builder.RenderScopeSqlPredicate(joinSpecification.OnSqlPredicate(
                    new TypedTableContext<T1>(_alias1),
                    new TypedTableContext<T2>(_alias2),
                    new TypedTableContext<T3>(_alias3),
                    new TypedTableContext<TJoin4>(joinAlias)));

            // The same deferred capture applies as for the smaller scopes: the condition has
            // already been rendered to SQL before this lambda is handed over.
            Builder.Join<TJoin4>(j => ApplyJoinSpec<TJoin4>(j, joinAlias, joinSpecification.CustomJoinType, joinSpecification.JoinType, joinSpecification.UseNoLock, condition));

            return new DynamicTypedSelectScopeQueryBuilder<T1, T2, T3, TJoin4>(Builder, _alias1, _alias2, _alias3, joinAlias);
        }

        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3> SelectSql(Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedSqlSelectable> selector, params Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedSqlSelectable>[] selectors)
        {
            if (selector is null)
                throw new ArgumentNullException(nameof(selector));

            AddSelect(selector(new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2), new TypedTableContext<T3>(_alias3)));

            if (selectors is not null)
                foreach (var item in selectors)
                    AddSelect(item(new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2), new TypedTableContext<T3>(_alias3)));

            return this;
        }

        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3> WhereSql(Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedSqlPredicate> predicate)
        {
            if (predicate is null)
                throw new ArgumentNullException(nameof(predicate));

            AddWhere(predicate(new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2), new TypedTableContext<T3>(_alias3)));
            return this;
        }

        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3> HavingSql(Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedSqlPredicate> predicate)
        {
            if (predicate is null)
                throw new ArgumentNullException(nameof(predicate));

            AddHaving(predicate(new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2), new TypedTableContext<T3>(_alias3)));
            return this;
        }

        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3> GroupBySql(Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedSqlExpression> selector, params Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedSqlExpression>[] selectors)
        {
            if (selector is null)
                throw new ArgumentNullException(nameof(selector));

            AddGroupBy(selector(new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2), new TypedTableContext<T3>(_alias3)));

            if (selectors is not null)
                foreach (var item in selectors)
                    AddGroupBy(item(new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2), new TypedTableContext<T3>(_alias3)));

            return this;
        }

        public IDynamicTypedSelectScopeQueryBuilder<T1, T2, T3> OrderBySql(Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedSqlOrderExpression> selector, params Func<TypedTableContext<T1>, TypedTableContext<T2>, TypedTableContext<T3>, TypedSqlOrderExpression>[] selectors)
        {
            if (selector is null)
                throw new ArgumentNullException(nameof(selector));

            AddOrderBy(selector(new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2), new TypedTableContext<T3>(_alias3)));

            if (selectors is not null)
                foreach (var item in selectors)
                    AddOrderBy(item(new TypedTableContext<T1>(_alias1), new TypedTableContext<T2>(_alias2), new TypedTableContext<T3>(_alias3)));

            return this;
        }
    }
}

/*
 * Builds SELECT SQL for mapped type T from expression trees and from typed SQL callbacks, starting
 * from the base table that the constructor adds as FROM. Each join adds its mapped table and
 * records its type and alias in _joined. Callbacks then get their table contexts from Context()
 * and Context<TJoin>(): Context() resets _used, and Context<TJoin>() hands out joined tables of a
 * type in join order. Expression trees go through Translate, which turns members of lambda
 * parameters into columns, parameter-free subtrees into rendered values, and null comparisons into
 * IS NULL or IS NOT NULL. Joins must be added before any callback asks for a joined type's
 * context.
 */
using System.Linq.Expressions;
using DynamORM.TypedSql;

namespace DynamORM.Builders.Implementation
{
    /// <summary>Typed select query builder: expression trees and typed SQL expressions over mapped tables.</summary>
    /// <typeparam name="T">Mapped type of the base table.</typeparam>
    internal class DynamicTypedSelectQueryBuilder<T> : DynamicSelectQueryBuilder, IDynamicTypedSelectQueryBuilder<T>
    {
        /// <summary>
        /// Alias of the base table; it is passed to every base context and is aliases[0] for every
        /// translated lambda.
        /// </summary>
        private readonly string _alias;
        /// <summary>
        /// One entry per join, in the order added, pairing the mapped type with its alias; a type
        /// may appear more than once and the alias may be null.
        /// </summary>
        private readonly List<KeyValuePair<Type, string>> _joined = new List<KeyValuePair<Type, string>>();
        /// <summary>
        /// Indexes into _joined already handed to the current callback, so two arguments of the
        /// same type get different joins.
        /// </summary>
        private readonly HashSet<int> _used = new HashSet<int>();

        /// <summary>Initializes a new instance of the <see cref="DynamicTypedSelectQueryBuilder{T}"/> class.</summary>
        /// <param name="database">Parent database.</param>
        /// <param name="alias">Alias of the base table.</param>
        /// <param name="noLock">Place nolock hint.</param>
        public DynamicTypedSelectQueryBuilder(DynamicDatabase database, string alias, bool noLock)
            : base(database)
        {
            // Table name and owner for the base table come from the mapping of T.
            var mapper = GetMapper(typeof(T));
            _alias = alias;
            // The table text from AddTable becomes the FROM clause, carrying the alias and the
            // nolock hint.
            AddFrom(AddTable(mapper.TableName, mapper.Owner, alias, noLock));
        }

        /// <inheritdoc />
        public IDynamicTypedSelectQueryBuilder<T> Join<TRight>(Expression<Func<T, TRight, bool>> on, string alias = null, DynamicJoinType joinType = DynamicJoinType.Inner, bool noLock = false)
        {
            // The enum is turned into its keyword by JoinKeyword, and the string overload does the
            // rest.
            return Join<TRight>(on, alias, JoinKeyword(joinType), noLock);
        }

        /// <inheritdoc />
        public IDynamicTypedSelectQueryBuilder<T> Join<TRight>(Expression<Func<T, TRight, bool>> on, string alias, string joinType, bool noLock = false)
        {
            // The ON lambda is required here; only the builder overload below can produce a join
            // with no condition.
            if (on == null)
                throw new ArgumentNullException(nameof(on));

            // An empty or null keyword falls back to plain JOIN. The ON text is built later,
            // inside AddJoin, once the table is added; Translate maps the lambda's first parameter
            // to the base alias and its second to this join's alias.
            return AddJoin<TRight>(string.IsNullOrEmpty(joinType) ? "JOIN" : joinType, alias, noLock, () => Translate(on, alias));
        }

        /// <inheritdoc />
        public IDynamicTypedSelectQueryBuilder<T> Join<TRight>(Func<TypedJoinBuilder<T, TRight>, TypedJoinBuilder<T, TRight>> specification)
        {
            // A null specification is rejected before it is invoked.
            if (specification == null)
                throw new ArgumentNullException(nameof(specification));

            // The specification must return a builder; a null result raises ArgumentException.
            var join = specification(new TypedJoinBuilder<T, TRight>()) ??
                throw new ArgumentException("Join specification cannot resolve to null.", nameof(specification));

            // CustomJoinType wins over JoinType. The ON text comes from the first that is set:
            // OnPredicate, then OnSqlPredicate, then OnRawCondition. If none is set, the condition
            // is null and AddJoin writes no ON clause.
            return AddJoin<TRight>(string.IsNullOrEmpty(join.CustomJoinType) ? JoinKeyword(join.JoinType) : join.CustomJoinType, join.Alias, join.UseNoLock, () =>
                join.OnPredicate != null ? Translate(join.OnPredicate, join.Alias) :
                join.OnSqlPredicate != null ? join.OnSqlPredicate(Context(), new TypedTableContext<TRight>(join.Alias)).Render(this) :
                join.OnRawCondition);
        }

        /// <inheritdoc />
        public IDynamicTypedSelectQueryBuilder<T> Where(Expression<Func<T, bool>> predicate) => Condition(Translate(predicate), false);

        /// <inheritdoc />
        public IDynamicTypedSelectQueryBuilder<T> Having(Expression<Func<T, bool>> predicate) => Condition(Translate(predicate), true);

        /// <inheritdoc />
        public IDynamicTypedSelectQueryBuilder<T> Select<TResult>(Expression<Func<T, TResult>> selector, params Expression<Func<T, TResult>>[] selectors)
        {
            // Each selector is translated on its own into one select item, so x => x.Name.As("n")
            // becomes the column followed by AS and the decorated name.
            foreach (var item in Prepend(selector, selectors))
                AddSelect(Translate(item));

            return this;
        }

        /// <inheritdoc />
        public IDynamicTypedSelectQueryBuilder<T> GroupBy<TResult>(Expression<Func<T, TResult>> selector, params Expression<Func<T, TResult>>[] selectors)
        {
            // Each expression becomes its own GROUP BY item; parameter-free expressions are
            // rendered as values.
            foreach (var item in Prepend(selector, selectors))
                AddGroupBy(Translate(item));

            return this;
        }

        /// <inheritdoc />
        public IDynamicTypedSelectQueryBuilder<T> OrderBy<TResult>(Expression<Func<T, TResult>> selector, params Expression<Func<T, TResult>>[] selectors)
        {
            // Each expression becomes one ORDER BY item; .Desc() adds DESC, and any other fluent
            // call from TypedFluentExtensions except As adds ASC.
            foreach (var item in Prepend(selector, selectors))
                AddOrderBy(Translate(item));

            return this;
        }

        /// <inheritdoc />
        public IDynamicTypedSelectQueryBuilder<T> SelectSql(Func<TypedTableContext<T>, TypedSqlSelectable> selector, params Func<TypedTableContext<T>, TypedSqlSelectable>[] selectors)
            => Each(selector, selectors, f => f(Context()), AddSelectSqlSelector);

        /// <inheritdoc />
        public IDynamicTypedSelectQueryBuilder<T> WhereSql(Func<TypedTableContext<T>, TypedSqlPredicate> predicate)
            => Condition(Required(predicate)(Context()), false);

        /// <inheritdoc />
        public IDynamicTypedSelectQueryBuilder<T> HavingSql(Func<TypedTableContext<T>, TypedSqlPredicate> predicate)
            => Condition(Required(predicate)(Context()), true);

        /// <inheritdoc />
        public IDynamicTypedSelectQueryBuilder<T> GroupBySql(Func<TypedTableContext<T>, TypedSqlExpression> selector, params Func<TypedTableContext<T>, TypedSqlExpression>[] selectors)
            => Each(selector, selectors, f => f(Context()), AddGroupBySqlSelector);

        /// <inheritdoc />
        public IDynamicTypedSelectQueryBuilder<T> OrderBySql(Func<TypedTableContext<T>, TypedSqlOrderExpression> selector, params Func<TypedTableContext<T>, TypedSqlOrderExpression>[] selectors)
            => Each(selector, selectors, f => f(Context()), AddOrderBySqlSelector);

        /// <inheritdoc />
        public IDynamicTypedSelectQueryBuilder<T> SelectSql<TJoin1>(Func<TypedTableContext<T>, TypedTableContext<TJoin1>, TypedSqlSelectable> selector, params Func<TypedTableContext<T>, TypedTableContext<TJoin1>, TypedSqlSelectable>[] selectors)
            => Each(selector, selectors, f => f(Context(), Context<TJoin1>()), AddSelectSqlSelector);

        /// <inheritdoc />
        public IDynamicTypedSelectQueryBuilder<T> SelectSql<TJoin1, TJoin2>(Func<TypedTableContext<T>, TypedTableContext<TJoin1>, TypedTableContext<TJoin2>, TypedSqlSelectable> selector, params Func<TypedTableContext<T>, TypedTableContext<TJoin1>, TypedTableContext<TJoin2>, TypedSqlSelectable>[] selectors)
            => Each(selector, selectors, f => f(Context(), Context<TJoin1>(), Context<TJoin2>()), AddSelectSqlSelector);

        /// <inheritdoc />
        public IDynamicTypedSelectQueryBuilder<T> SelectSql<TJoin1, TJoin2, TJoin3>(Func<TypedTableContext<T>, TypedTableContext<TJoin1>, TypedTableContext<TJoin2>, TypedTableContext<TJoin3>, TypedSqlSelectable> selector, params Func<TypedTableContext<T>, TypedTableContext<TJoin1>, TypedTableContext<TJoin2>, TypedTableContext<TJoin3>, TypedSqlSelectable>[] selectors)
            => Each(selector, selectors, f => f(Context(), Context<TJoin1>(), Context<TJoin2>(), Context<TJoin3>()), AddSelectSqlSelector);

        /// <inheritdoc />
        public IDynamicTypedSelectQueryBuilder<T> SelectSql<TJoin1, TJoin2, TJoin3, TJoin4>(Func<TypedTableContext<T>, TypedTableContext<TJoin1>, TypedTableContext<TJoin2>, TypedTableContext<TJoin3>, TypedTableContext<TJoin4>, TypedSqlSelectable> selector, params Func<TypedTableContext<T>, TypedTableContext<TJoin1>, TypedTableContext<TJoin2>, TypedTableContext<TJoin3>, TypedTableContext<TJoin4>, TypedSqlSelectable>[] selectors)
            => Each(selector, selectors, f => f(Context(), Context<TJoin1>(), Context<TJoin2>(), Context<TJoin3>(), Context<TJoin4>()), AddSelectSqlSelector);

        /// <inheritdoc />
        public IDynamicTypedSelectQueryBuilder<T> WhereSql<TJoin1>(Func<TypedTableContext<T>, TypedTableContext<TJoin1>, TypedSqlPredicate> predicate)
            => Condition(Required(predicate)(Context(), Context<TJoin1>()), false);

        /// <inheritdoc />
        public IDynamicTypedSelectQueryBuilder<T> WhereSql<TJoin1, TJoin2>(Func<TypedTableContext<T>, TypedTableContext<TJoin1>, TypedTableContext<TJoin2>, TypedSqlPredicate> predicate)
            => Condition(Required(predicate)(Context(), Context<TJoin1>(), Context<TJoin2>()), false);

        /// <inheritdoc />
        public IDynamicTypedSelectQueryBuilder<T> WhereSql<TJoin1, TJoin2, TJoin3>(Func<TypedTableContext<T>, TypedTableContext<TJoin1>, TypedTableContext<TJoin2>, TypedTableContext<TJoin3>, TypedSqlPredicate> predicate)
            => Condition(Required(predicate)(Context(), Context<TJoin1>(), Context<TJoin2>(), Context<TJoin3>()), false);

        /// <inheritdoc />
        public IDynamicTypedSelectQueryBuilder<T> WhereSql<TJoin1, TJoin2, TJoin3, TJoin4>(Func<TypedTableContext<T>, TypedTableContext<TJoin1>, TypedTableContext<TJoin2>, TypedTableContext<TJoin3>, TypedTableContext<TJoin4>, TypedSqlPredicate> predicate)
            => Condition(Required(predicate)(Context(), Context<TJoin1>(), Context<TJoin2>(), Context<TJoin3>(), Context<TJoin4>()), false);

        /// <inheritdoc />
        public IDynamicTypedSelectQueryBuilder<T> HavingSql<TJoin1>(Func<TypedTableContext<T>, TypedTableContext<TJoin1>, TypedSqlPredicate> predicate)
            => Condition(Required(predicate)(Context(), Context<TJoin1>()), true);

        /// <inheritdoc />
        public IDynamicTypedSelectQueryBuilder<T> HavingSql<TJoin1, TJoin2>(Func<TypedTableContext<T>, TypedTableContext<TJoin1>, TypedTableContext<TJoin2>, TypedSqlPredicate> predicate)
            => Condition(Required(predicate)(Context(), Context<TJoin1>(), Context<TJoin2>()), true);

        /// <inheritdoc />
        public IDynamicTypedSelectQueryBuilder<T> HavingSql<TJoin1, TJoin2, TJoin3>(Func<TypedTableContext<T>, TypedTableContext<TJoin1>, TypedTableContext<TJoin2>, TypedTableContext<TJoin3>, TypedSqlPredicate> predicate)
            => Condition(Required(predicate)(Context(), Context<TJoin1>(), Context<TJoin2>(), Context<TJoin3>()), true);

        /// <inheritdoc />
        public IDynamicTypedSelectQueryBuilder<T> HavingSql<TJoin1, TJoin2, TJoin3, TJoin4>(Func<TypedTableContext<T>, TypedTableContext<TJoin1>, TypedTableContext<TJoin2>, TypedTableContext<TJoin3>, TypedTableContext<TJoin4>, TypedSqlPredicate> predicate)
            => Condition(Required(predicate)(Context(), Context<TJoin1>(), Context<TJoin2>(), Context<TJoin3>(), Context<TJoin4>()), true);

        /// <inheritdoc />
        public IDynamicTypedSelectQueryBuilder<T> GroupBySql<TJoin1>(Func<TypedTableContext<T>, TypedTableContext<TJoin1>, TypedSqlExpression> selector, params Func<TypedTableContext<T>, TypedTableContext<TJoin1>, TypedSqlExpression>[] selectors)
            => Each(selector, selectors, f => f(Context(), Context<TJoin1>()), AddGroupBySqlSelector);

        /// <inheritdoc />
        public IDynamicTypedSelectQueryBuilder<T> GroupBySql<TJoin1, TJoin2>(Func<TypedTableContext<T>, TypedTableContext<TJoin1>, TypedTableContext<TJoin2>, TypedSqlExpression> selector, params Func<TypedTableContext<T>, TypedTableContext<TJoin1>, TypedTableContext<TJoin2>, TypedSqlExpression>[] selectors)
            => Each(selector, selectors, f => f(Context(), Context<TJoin1>(), Context<TJoin2>()), AddGroupBySqlSelector);

        /// <inheritdoc />
        public IDynamicTypedSelectQueryBuilder<T> GroupBySql<TJoin1, TJoin2, TJoin3>(Func<TypedTableContext<T>, TypedTableContext<TJoin1>, TypedTableContext<TJoin2>, TypedTableContext<TJoin3>, TypedSqlExpression> selector, params Func<TypedTableContext<T>, TypedTableContext<TJoin1>, TypedTableContext<TJoin2>, TypedTableContext<TJoin3>, TypedSqlExpression>[] selectors)
            => Each(selector, selectors, f => f(Context(), Context<TJoin1>(), Context<TJoin2>(), Context<TJoin3>()), AddGroupBySqlSelector);

        /// <inheritdoc />
        public IDynamicTypedSelectQueryBuilder<T> GroupBySql<TJoin1, TJoin2, TJoin3, TJoin4>(Func<TypedTableContext<T>, TypedTableContext<TJoin1>, TypedTableContext<TJoin2>, TypedTableContext<TJoin3>, TypedTableContext<TJoin4>, TypedSqlExpression> selector, params Func<TypedTableContext<T>, TypedTableContext<TJoin1>, TypedTableContext<TJoin2>, TypedTableContext<TJoin3>, TypedTableContext<TJoin4>, TypedSqlExpression>[] selectors)
            => Each(selector, selectors, f => f(Context(), Context<TJoin1>(), Context<TJoin2>(), Context<TJoin3>(), Context<TJoin4>()), AddGroupBySqlSelector);

        /// <inheritdoc />
        public IDynamicTypedSelectQueryBuilder<T> OrderBySql<TJoin1>(Func<TypedTableContext<T>, TypedTableContext<TJoin1>, TypedSqlOrderExpression> selector, params Func<TypedTableContext<T>, TypedTableContext<TJoin1>, TypedSqlOrderExpression>[] selectors)
            => Each(selector, selectors, f => f(Context(), Context<TJoin1>()), AddOrderBySqlSelector);

        /// <inheritdoc />
        public IDynamicTypedSelectQueryBuilder<T> OrderBySql<TJoin1, TJoin2>(Func<TypedTableContext<T>, TypedTableContext<TJoin1>, TypedTableContext<TJoin2>, TypedSqlOrderExpression> selector, params Func<TypedTableContext<T>, TypedTableContext<TJoin1>, TypedTableContext<TJoin2>, TypedSqlOrderExpression>[] selectors)
            => Each(selector, selectors, f => f(Context(), Context<TJoin1>(), Context<TJoin2>()), AddOrderBySqlSelector);

        /// <inheritdoc />
        public IDynamicTypedSelectQueryBuilder<T> OrderBySql<TJoin1, TJoin2, TJoin3>(Func<TypedTableContext<T>, TypedTableContext<TJoin1>, TypedTableContext<TJoin2>, TypedTableContext<TJoin3>, TypedSqlOrderExpression> selector, params Func<TypedTableContext<T>, TypedTableContext<TJoin1>, TypedTableContext<TJoin2>, TypedTableContext<TJoin3>, TypedSqlOrderExpression>[] selectors)
            => Each(selector, selectors, f => f(Context(), Context<TJoin1>(), Context<TJoin2>(), Context<TJoin3>()), AddOrderBySqlSelector);

        /// <inheritdoc />
        public IDynamicTypedSelectQueryBuilder<T> OrderBySql<TJoin1, TJoin2, TJoin3, TJoin4>(Func<TypedTableContext<T>, TypedTableContext<TJoin1>, TypedTableContext<TJoin2>, TypedTableContext<TJoin3>, TypedTableContext<TJoin4>, TypedSqlOrderExpression> selector, params Func<TypedTableContext<T>, TypedTableContext<TJoin1>, TypedTableContext<TJoin2>, TypedTableContext<TJoin3>, TypedTableContext<TJoin4>, TypedSqlOrderExpression>[] selectors)
            => Each(selector, selectors, f => f(Context(), Context<TJoin1>(), Context<TJoin2>(), Context<TJoin3>(), Context<TJoin4>()), AddOrderBySqlSelector);

        /// <summary>Gets the context of the base table; as the first argument of every callback, it starts a new set of joined contexts.</summary>
        private TypedTableContext<T> Context()
        {
            // C# evaluates arguments left to right, so this call runs first in every callback and
            // resets the joins handed out by an earlier callback.
            _used.Clear();
            // The base context carries _alias, which may be null.
            return new TypedTableContext<T>(_alias);
        }

        /// <summary>Gets the context of the first joined table of a type that the callback has not got yet.</summary>
        private TypedTableContext<TJoin> Context<TJoin>()
        {
            // Joins are scanned in the order they were added. _used.Add returns false for an index
            // already given out, so with two joins of type Order aliased o1 and o2, a callback
            // taking two Order contexts gets o1 and then o2.
            for (int i = 0; i < _joined.Count; i++)
                if (_joined[i].Key == typeof(TJoin) && _used.Add(i))
                    return new TypedTableContext<TJoin>(_joined[i].Value);

            // Thrown when no join of that type exists or every one was already used; for example,
            // a callback taking two Order contexts after a single Order join fails on the second
            // one.
            throw new InvalidOperationException($"No table of type {typeof(TJoin).FullName} is joined to this query.");
        }

        /// <summary>
        /// Rejects a null callback with the name "predicate" and returns it unchanged, so the
        /// caller can invoke it inline.
        /// </summary>
        private static TFunc Required<TFunc>(TFunc predicate)
            where TFunc : Delegate
        {
            // The null check happens before Context() runs, so a failed call leaves _used
            // untouched.
            return predicate ?? throw new ArgumentNullException(nameof(predicate));
        }

        /// <summary>
        /// The typed predicate renders itself against this builder, and the resulting text is then
        /// appended like any other SQL condition.
        /// </summary>
        private IDynamicTypedSelectQueryBuilder<T> Condition(TypedSqlPredicate predicate, bool having) => Condition(predicate.Render(this), having);

        /// <summary>
        /// The flag chooses where the text goes: HAVING when true, WHERE when false.
        /// </summary>
        private IDynamicTypedSelectQueryBuilder<T> Condition(string sql, bool having)
        {
            // The text is appended as built, with no further translation.
            AppendSqlCondition(sql, having);
            return this;
        }

        /// <summary>
        /// Shared body of the SelectSql, GroupBySql and OrderBySql overloads. invoke supplies the
        /// table contexts and calls the callback, and add stores what it returns.
        /// </summary>
        private IDynamicTypedSelectQueryBuilder<T> Each<TFunc, TItem>(TFunc selector, TFunc[] selectors, Func<TFunc, TItem> invoke, Action<TItem> add)
        {
            // Every delegate is invoked separately, and each invocation calls Context() again, so
            // each one gets joined tables from the first join onward.
            foreach (var item in Prepend(selector, selectors))
                add(invoke(item));

            // Returns the builder so that calls can be chained.
            return this;
        }

        /// <summary>
        /// Adds a joined table and its JOIN clause; condition is a callback so that the ON text is
        /// built after the table is added and recorded.
        /// </summary>
        private IDynamicTypedSelectQueryBuilder<T> AddJoin<TRight>(string keyword, string alias, bool noLock, Func<string> condition)
        {
            // Table name and owner come from the mapping of TRight, as they do for the base table.
            var mapper = GetMapper(typeof(TRight));
            var table = AddTable(mapper.TableName, mapper.Owner, alias, noLock);
            // The join is recorded before condition() runs, and even when the condition yields no
            // text, so later callbacks can reach this table through Context<TRight>().
            _joined.Add(new KeyValuePair<Type, string>(typeof(TRight), alias));

            // May return null or an empty string, for example when a builder join sets no
            // condition.
            var on = condition();
            // With keyword "LEFT JOIN" and condition "a = b", the result is "LEFT JOIN", the table
            // text, then "ON a = b"; with an empty condition the ON part is left out.
            AddJoin(keyword + " " + table + (string.IsNullOrEmpty(on) ? string.Empty : " ON " + on));
            return this;
        }

        /// <summary>
        /// joinAlias is null for one-parameter lambdas such as Where or Select; only join lambdas
        /// use the second slot.
        /// </summary>
        private string Translate(LambdaExpression lambda, string joinAlias = null)
        {
            // A null lambda raises ArgumentNullException here.
            if (lambda == null)
                throw new ArgumentNullException(nameof(lambda));

            // aliases is indexed by parameter position: the first parameter is the base table and
            // the second is the joined table.
            return Translate(lambda.Body, lambda.Parameters, new[] { _alias, joinAlias });
        }

        /// <summary>Translates an expression tree: members of the lambda's parameters are columns, other values are parameters.</summary>
        private string Translate(Expression expression, IList<ParameterExpression> parameters, string[] aliases)
        {
            // Nodes not matched below fall through to the check at the end: they are rendered as a
            // value when they read no parameter, and rejected otherwise.
            switch (expression)
            {
                // Conversions are dropped, so a comparison such as (int?)x.Id == 5 translates the
                // bare column.
                case UnaryExpression unary when unary.NodeType == ExpressionType.Convert || unary.NodeType == ExpressionType.ConvertChecked:
                    return Translate(unary.Operand, parameters, aliases);

                // The operand is wrapped in parentheses, so !(a && b) keeps its grouping as NOT
                // (...).
                case UnaryExpression unary when unary.NodeType == ExpressionType.Not:
                    return "NOT (" + Translate(unary.Operand, parameters, aliases) + ")";

                // Only a member read directly off a lambda parameter becomes a column; a chained
                // access such as x.Name.Length does not match here.
                case MemberExpression member when member.Expression is ParameterExpression parameter:
                    // The parameter's position picks its alias, and the column is resolved against
                    // that parameter's own type, so join lambdas resolve each side against the
                    // right table.
                    return ResolveColumn(parameter.Type, member.Member.Name, aliases[parameters.IndexOf(parameter)]);

                // Only operators listed in BinaryOperators are handled here; any other binary node
                // falls to the end of the method.
                case BinaryExpression binary when BinaryOperators.ContainsKey(binary.NodeType):
                    // null == x.Name is read as x.Name == null.
                    if (binary.NodeType is ExpressionType.Equal or ExpressionType.NotEqual && !UsesParameters(binary.Left) && Evaluate(binary.Left) == null)
                        binary = Expression.MakeBinary(binary.NodeType, binary.Right, binary.Left);

                    // After the swap above, a null literal can only be on the right for the
                    // equality checks.
                    var left = Translate(binary.Left, parameters, aliases);
                    // A side counts as null only when it reads no parameter and evaluates to null,
                    // so a captured local holding null also counts.
                    var isNull = !UsesParameters(binary.Right) && Evaluate(binary.Right) == null;

                    // For example, x.Name == null becomes the column followed by IS NULL, because
                    // comparing with = NULL in SQL does not match any row.
                    if (isNull && binary.NodeType == ExpressionType.Equal)
                        return left + " IS NULL";

                    // x.Name != null likewise becomes IS NOT NULL.
                    if (isNull && binary.NodeType == ExpressionType.NotEqual)
                        return left + " IS NOT NULL";

                    // Every other case translates both sides and joins them through RenderBinary
                    // with the operator for the node type.
                    return RenderBinary(binary.NodeType, left, Translate(binary.Right, parameters, aliases));

                // Calls to TypedFluentExtensions are recognised by their method name; their first
                // argument is always the expression being labelled or ordered.
                case MethodCallExpression call when call.Method.DeclaringType == typeof(TypedFluentExtensions):
                    // The source can be any translatable expression, such as a column.
                    var source = Translate(call.Arguments[0], parameters, aliases);
                    // As needs a second argument that evaluates to a string, which becomes a
                    // decorated alias. Desc appends DESC, and every other method of that class
                    // appends ASC.
                    return call.Method.Name == "As" ? source + " AS " + DecorateName((string)Evaluate(call.Arguments[1])) :
                        source + (call.Method.Name == "Desc" ? " DESC" : " ASC");
            }

            // Anything else that reads a parameter, such as x.Name.Length or a method call on a
            // column, cannot be expressed and raises NotSupportedException.
            if (UsesParameters(expression))
                throw new NotSupportedException($"Expression is not supported: {expression}");

            // A parameter-free subtree, such as a captured variable or a constant, is evaluated in
            // the program and rendered through RenderValue.
            return RenderValue(Evaluate(expression));
        }

        /// <summary>
        /// Computes the value of a parameter-free expression.
        /// </summary>
        private static object Evaluate(Expression expression)
        {
            // Constants are returned directly. Other nodes are converted to object, so value types
            // are boxed, then compiled and invoked once.
            return expression is ConstantExpression constant ? constant.Value :
                Expression.Lambda<Func<object>>(Expression.Convert(expression, typeof(object))).Compile()();
        }

        /// <summary>
        /// Reports whether the expression contains any parameter node.
        /// </summary>
        private static bool UsesParameters(Expression expression)
        {
            // A new finder is used for each check because Found never goes back to false.
            var finder = new ParameterFinder();
            finder.Visit(expression);
            return finder.Found;
        }

        /// <summary>Finds whether an expression reads a lambda parameter.</summary>
        private sealed class ParameterFinder : ExpressionVisitor
        {
            /// <summary>
            /// Set once any parameter node is reached during the visit.
            /// </summary>
            public bool Found { get; private set; }

            /// <summary>
            /// Every parameter node passes through here, so one visit over the tree is enough to
            /// answer the question.
            /// </summary>
            protected override Expression VisitParameter(ParameterExpression node)
            {
                // The node is returned unchanged, so the visit never rewrites the tree.
                Found = true;
                return node;
            }
        }
    }
}

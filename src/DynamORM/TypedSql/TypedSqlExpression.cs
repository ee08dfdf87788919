using DynamORM.Builders;

namespace DynamORM.TypedSql
{
    /// <summary>Typed SQL expression: a column, a value, a function or raw SQL.</summary>
    public abstract class TypedSqlExpression
    {
        /// <summary>Renders the expression to SQL.</summary>
        /// <param name="context">Render context of the query.</param>
        /// <returns>SQL text.</returns>
        public abstract string Render(ITypedSqlRenderContext context);

        /// <summary>Equal comparison; a null value renders <c>IS NULL</c>.</summary>
        /// <param name="value">Expression or value.</param>
        /// <returns>The predicate.</returns>
        public TypedSqlPredicate Eq(object value) => Compare("=", "IS NULL", value);

        /// <summary>Not equal comparison; a null value renders <c>IS NOT NULL</c>.</summary>
        /// <param name="value">Expression or value.</param>
        /// <returns>The predicate.</returns>
        public TypedSqlPredicate NotEq(object value) => Compare("<>", "IS NOT NULL", value);

        /// <summary>Greater than comparison.</summary>
        /// <param name="value">Expression or value.</param>
        /// <returns>The predicate.</returns>
        public TypedSqlPredicate Gt(object value) => Compare(">", null, value);

        /// <summary>Greater than or equal comparison.</summary>
        /// <param name="value">Expression or value.</param>
        /// <returns>The predicate.</returns>
        public TypedSqlPredicate Gte(object value) => Compare(">=", null, value);

        /// <summary>Less than comparison.</summary>
        /// <param name="value">Expression or value.</param>
        /// <returns>The predicate.</returns>
        public TypedSqlPredicate Lt(object value) => Compare("<", null, value);

        /// <summary>Less than or equal comparison.</summary>
        /// <param name="value">Expression or value.</param>
        /// <returns>The predicate.</returns>
        public TypedSqlPredicate Lte(object value) => Compare("<=", null, value);

        /// <summary>Membership in the rows of a subquery.</summary>
        /// <param name="query">The subquery.</param>
        /// <returns>The predicate.</returns>
        public TypedSqlPredicate In(IDynamicSelectQueryBuilder query)
        {
            if (query == null)
                throw new ArgumentNullException(nameof(query));

            return TypedSqlPredicate.Create(c => Render(c) + " IN (" + c.RenderSubQuery(query) + ")");
        }

        /// <summary>COUNT aggregate.</summary>
        /// <returns>The aggregate expression.</returns>
        public TypedSqlExpression Count() => Function("COUNT");

        /// <summary>SUM aggregate.</summary>
        /// <returns>The aggregate expression.</returns>
        public TypedSqlExpression Sum() => Function("SUM");

        /// <summary>MIN aggregate.</summary>
        /// <returns>The aggregate expression.</returns>
        public TypedSqlExpression Min() => Function("MIN");

        /// <summary>MAX aggregate.</summary>
        /// <returns>The aggregate expression.</returns>
        public TypedSqlExpression Max() => Function("MAX");

        /// <summary>AVG aggregate.</summary>
        /// <returns>The aggregate expression.</returns>
        public TypedSqlExpression Avg() => Function("AVG");

        /// <summary>Selects the expression under an alias.</summary>
        /// <param name="alias">Column alias.</param>
        /// <returns>The selectable.</returns>
        public TypedSqlSelectable As(string alias) => new TypedSqlSelectable(c => Render(c) + " AS " + c.DecorateName(alias));

        /// <summary>Orders by the expression ascending.</summary>
        /// <returns>The order expression.</returns>
        public TypedSqlOrderExpression Asc() => new TypedSqlOrderExpression(c => Render(c) + " ASC");

        /// <summary>Orders by the expression descending.</summary>
        /// <returns>The order expression.</returns>
        public TypedSqlOrderExpression Desc() => new TypedSqlOrderExpression(c => Render(c) + " DESC");

        /// <summary>Selects the expression without an alias.</summary>
        /// <param name="expression">The expression.</param>
        public static implicit operator TypedSqlSelectable(TypedSqlExpression expression) => new TypedSqlSelectable(expression.Render);

        /// <summary>Orders by the expression ascending.</summary>
        /// <param name="expression">The expression.</param>
        public static implicit operator TypedSqlOrderExpression(TypedSqlExpression expression) => expression.Asc();

        /// <summary>A value, rendered as a parameter.</summary>
        /// <param name="value">The value.</param>
        /// <returns>The value expression.</returns>
        public static TypedSqlExpression Value(object? value) => Create(c => c.RenderValue(value));

        /// <summary>Raw SQL, rendered verbatim.</summary>
        /// <param name="sql">SQL text.</param>
        /// <returns>The raw expression.</returns>
        public static TypedSqlExpression Raw(string sql) => Create(c => sql);

        internal static TypedSqlExpression Create(Func<ITypedSqlRenderContext, string> render) => new SqlExpression(render);

        private TypedSqlExpression Function(string name) => Create(c => name + "(" + Render(c) + ")");

        private TypedSqlPredicate Compare(string op, string nullOp, object value)
        {
            if (value == null && nullOp != null)
                return TypedSqlPredicate.Create(c => Render(c) + " " + nullOp);

            return TypedSqlPredicate.Create(c => Render(c) + " " + op + " " +
                (value is TypedSqlExpression expression ? expression.Render(c) : c.RenderValue(value)));
        }

        private sealed class SqlExpression : TypedSqlExpression
        {
            private readonly Func<ITypedSqlRenderContext, string> _render;

            public SqlExpression(Func<ITypedSqlRenderContext, string> render)
            {
                _render = render;
            }

            public override string Render(ITypedSqlRenderContext context) => _render(context);
        }
    }
}

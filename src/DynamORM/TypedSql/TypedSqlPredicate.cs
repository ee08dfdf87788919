namespace DynamORM.TypedSql
{
    /// <summary>Typed SQL condition.</summary>
    public abstract class TypedSqlPredicate
    {
        /// <summary>Renders the predicate to SQL.</summary>
        /// <param name="context">Render context of the query.</param>
        /// <returns>SQL text.</returns>
        public abstract string Render(ITypedSqlRenderContext context);

        /// <summary>Both conditions.</summary>
        /// <param name="other">Other condition.</param>
        /// <returns>The predicate.</returns>
        public TypedSqlPredicate And(TypedSqlPredicate other) => Create(c => "(" + Render(c) + " AND " + other.Render(c) + ")");

        /// <summary>Either condition.</summary>
        /// <param name="other">Other condition.</param>
        /// <returns>The predicate.</returns>
        public TypedSqlPredicate Or(TypedSqlPredicate other) => Create(c => "(" + Render(c) + " OR " + other.Render(c) + ")");

        /// <summary>Negated condition.</summary>
        /// <returns>The predicate.</returns>
        public TypedSqlPredicate Not() => Create(c => "NOT (" + Render(c) + ")");

        /// <summary>Both conditions.</summary>
        public static TypedSqlPredicate operator &(TypedSqlPredicate left, TypedSqlPredicate right) => left.And(right);

        /// <summary>Either condition.</summary>
        public static TypedSqlPredicate operator |(TypedSqlPredicate left, TypedSqlPredicate right) => left.Or(right);

        /// <summary>Negated condition.</summary>
        public static TypedSqlPredicate operator !(TypedSqlPredicate predicate) => predicate.Not();

        internal static TypedSqlPredicate Create(Func<ITypedSqlRenderContext, string> render) => new SqlPredicate(render);

        private sealed class SqlPredicate : TypedSqlPredicate
        {
            private readonly Func<ITypedSqlRenderContext, string> _render;

            public SqlPredicate(Func<ITypedSqlRenderContext, string> render)
            {
                _render = render;
            }

            public override string Render(ITypedSqlRenderContext context) => _render(context);
        }
    }
}

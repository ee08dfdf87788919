namespace DynamORM.TypedSql
{
    /// <summary>Typed item of an ORDER BY list.</summary>
    public class TypedSqlOrderExpression
    {
        private readonly Func<ITypedSqlRenderContext, string> _render;

        internal TypedSqlOrderExpression(Func<ITypedSqlRenderContext, string> render)
        {
            _render = render;
        }

        /// <summary>Renders the item to SQL.</summary>
        /// <param name="context">Render context of the query.</param>
        /// <returns>SQL text.</returns>
        public string Render(ITypedSqlRenderContext context) => _render(context);
    }
}

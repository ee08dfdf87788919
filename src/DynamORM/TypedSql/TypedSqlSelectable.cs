namespace DynamORM.TypedSql
{
    /// <summary>Typed item of a select list.</summary>
    public class TypedSqlSelectable
    {
        private readonly Func<ITypedSqlRenderContext, string> _render;

        internal TypedSqlSelectable(Func<ITypedSqlRenderContext, string> render)
        {
            _render = render;
        }

        /// <summary>Renders the item to SQL.</summary>
        /// <param name="context">Render context of the query.</param>
        /// <returns>SQL text.</returns>
        public string Render(ITypedSqlRenderContext context) => _render(context);
    }
}

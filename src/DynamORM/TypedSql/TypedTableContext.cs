using System.Linq.Expressions;

namespace DynamORM.TypedSql
{
    /// <summary>Typed table of a query under its alias: the source of typed columns.</summary>
    /// <typeparam name="T">Mapped table type.</typeparam>
    public class TypedTableContext<T>
    {
        /// <summary>Initializes a new instance of the <see cref="TypedTableContext{T}"/> class.</summary>
        /// <param name="alias">Table alias, or null.</param>
        public TypedTableContext(string? alias)
        {
            Alias = alias;
        }

        /// <summary>Gets the table alias, or null.</summary>
        public string? Alias { get; private set; }

        /// <summary>Gets the mapped column of a member.</summary>
        /// <typeparam name="TValue">Member type.</typeparam>
        /// <param name="selector">Member selector.</param>
        /// <returns>Column expression.</returns>
        public TypedSqlExpression Col<TValue>(Expression<Func<T, TValue>> selector)
        {
            if (selector == null)
                throw new ArgumentNullException(nameof(selector));

            var body = selector.Body;
            while (body is UnaryExpression unary && (unary.NodeType == ExpressionType.Convert || unary.NodeType == ExpressionType.ConvertChecked))
                body = unary.Operand;

            if (!(body is MemberExpression member))
                throw new NotSupportedException($"Selector must target a mapped property: {selector.Body}");

            var alias = Alias;
            return TypedSqlExpression.Create(c => c.ResolveColumn(typeof(T), member.Member.Name, alias));
        }

        /// <summary>Gets all columns of the table (<c>alias.*</c>).</summary>
        /// <returns>Selectable of all columns.</returns>
        public TypedSqlSelectable All()
        {
            var alias = Alias;
            return new TypedSqlSelectable(c => c.ResolveColumn(typeof(T), "*", alias));
        }
    }
}

using System.Linq.Expressions;

namespace DynamORM.Builders
{
    /// <summary>
    /// Typed join extensions for fluent select query builder.
    /// </summary>
    public static class TypedJoinExtensions
    {
        /// <summary>
        /// Joins a typed table using a typed ON predicate.
        /// </summary>
        /// <typeparam name="TLeft">Left entity type.</typeparam>
        /// <typeparam name="TRight">Joined entity type.</typeparam>
        /// <param name="builder">Select builder.</param>
        /// <param name="alias">Joined table alias.</param>
        /// <param name="on">Typed ON predicate.</param>
        /// <param name="joinType">Join type keyword.</param>
        /// <returns>Builder instance for chaining.</returns>
        public static IDynamicTypedSelectQueryBuilder<TLeft> JoinTyped<TLeft, TRight>(
            this IDynamicTypedSelectQueryBuilder<TLeft> builder,
            string? alias,
            Expression<Func<TLeft, TRight, bool>> on,
            string? joinType = "INNER JOIN")
        {
            // Both arguments are checked before any keyword mapping happens.
            if (builder == null) throw new ArgumentNullException(nameof(builder));
            if (on == null) throw new ArgumentNullException(nameof(on));

            var mapped = DynamicJoinType.Inner;
            // Null becomes empty. Outer spaces and case are dropped, so " left outer " becomes
            // "LEFT OUTER" and maps to LeftOuter. Inner spacing must still match exactly: "LEFT
            // JOIN" with two spaces is not recognised.
            var normalized = (joinType ?? string.Empty).Trim().ToUpperInvariant();

            // Each kind is accepted with or without the trailing JOIN. Bare "JOIN" maps to Join,
            // which is a separate value from Inner.
            switch (normalized)
            {
                case "JOIN":
                    mapped = DynamicJoinType.Join;
                    break;
                case "LEFT OUTER JOIN":
                case "LEFT OUTER":
                    mapped = DynamicJoinType.LeftOuter;
                    break;
                case "RIGHT OUTER JOIN":
                case "RIGHT OUTER":
                    mapped = DynamicJoinType.RightOuter;
                    break;
                case "FULL OUTER JOIN":
                case "FULL OUTER":
                    mapped = DynamicJoinType.FullOuter;
                    break;
                case "LEFT JOIN":
                case "LEFT":
                    mapped = DynamicJoinType.Left;
                    break;
                case "RIGHT JOIN":
                case "RIGHT":
                    mapped = DynamicJoinType.Right;
                    break;
                case "FULL JOIN":
                case "FULL":
                    mapped = DynamicJoinType.Full;
                    break;
                case "INNER JOIN":
                case "INNER":
                    mapped = DynamicJoinType.Inner;
                    break;
                // Unrecognised text lands here, and so do null and empty. It is passed on exactly
                // as the caller wrote it, not in the normalised form, so the original casing and
                // spacing reach Join.
                default:
                    // Preserve custom join type.
                    return builder.Join<TRight>(on, alias, joinType);
            }

            // This line is reached only for recognised keywords, and the enum overload of Join
            // receives the mapped kind.
            return builder.Join<TRight>(on, alias, mapped);
        }

        /// <summary>
        /// Inner join overload using <see cref="DynamicJoinType"/>.
        /// </summary>
        /// <typeparam name="TLeft">Left entity type.</typeparam>
        /// <typeparam name="TRight">Joined entity type.</typeparam>
        /// <param name="builder">Select builder.</param>
        /// <param name="on">Typed ON predicate.</param>
        /// <param name="alias">Joined table alias.</param>
        /// <returns>Builder instance for chaining.</returns>
        public static IDynamicTypedSelectQueryBuilder<TLeft> InnerJoinTyped<TLeft, TRight>(
            this IDynamicTypedSelectQueryBuilder<TLeft> builder,
            Expression<Func<TLeft, TRight, bool>> on,
            string? alias = null)
        {
            // The join kind is fixed here and no keyword parsing happens, so JoinTyped's
            // custom-text path cannot be reached from this overload. The Left, Right and Full
            // overloads below work the same way.
            return builder.Join<TRight>(on, alias, DynamicJoinType.Inner);
        }

        /// <summary>
        /// Left join overload using <see cref="DynamicJoinType"/>.
        /// </summary>
        /// <typeparam name="TLeft">Left entity type.</typeparam>
        /// <typeparam name="TRight">Joined entity type.</typeparam>
        /// <param name="builder">Select builder.</param>
        /// <param name="on">Typed ON predicate.</param>
        /// <param name="alias">Joined table alias.</param>
        /// <returns>Builder instance for chaining.</returns>
        public static IDynamicTypedSelectQueryBuilder<TLeft> LeftJoinTyped<TLeft, TRight>(
            this IDynamicTypedSelectQueryBuilder<TLeft> builder,
            Expression<Func<TLeft, TRight, bool>> on,
            string? alias = null)
        {
            return builder.Join<TRight>(on, alias, DynamicJoinType.Left);
        }

        /// <summary>
        /// Right join overload using <see cref="DynamicJoinType"/>.
        /// </summary>
        /// <typeparam name="TLeft">Left entity type.</typeparam>
        /// <typeparam name="TRight">Joined entity type.</typeparam>
        /// <param name="builder">Select builder.</param>
        /// <param name="on">Typed ON predicate.</param>
        /// <param name="alias">Joined table alias.</param>
        /// <returns>Builder instance for chaining.</returns>
        public static IDynamicTypedSelectQueryBuilder<TLeft> RightJoinTyped<TLeft, TRight>(
            this IDynamicTypedSelectQueryBuilder<TLeft> builder,
            Expression<Func<TLeft, TRight, bool>> on,
            string? alias = null)
        {
            return builder.Join<TRight>(on, alias, DynamicJoinType.Right);
        }

        /// <summary>
        /// Full join overload using <see cref="DynamicJoinType"/>.
        /// </summary>
        /// <typeparam name="TLeft">Left entity type.</typeparam>
        /// <typeparam name="TRight">Joined entity type.</typeparam>
        /// <param name="builder">Select builder.</param>
        /// <param name="on">Typed ON predicate.</param>
        /// <param name="alias">Joined table alias.</param>
        /// <returns>Builder instance for chaining.</returns>
        public static IDynamicTypedSelectQueryBuilder<TLeft> FullJoinTyped<TLeft, TRight>(
            this IDynamicTypedSelectQueryBuilder<TLeft> builder,
            Expression<Func<TLeft, TRight, bool>> on,
            string? alias = null)
        {
            return builder.Join<TRight>(on, alias, DynamicJoinType.Full);
        }
    }
}

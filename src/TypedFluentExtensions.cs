using System.Linq.Expressions;

namespace DynamORM.Builders
{
    /// <summary>
    /// FluentExtensions providing typed aliasing/ordering markers for query building.
    /// </summary>
    public static class TypedFluentExtensions
    {
        /// <summary>Marks the current value for aliasing (materializer/compiler uses).</summary>
        public static T As<T>(this T source, string alias) { return source; }
        /// <summary>Marks the current value as ascending order.</summary>
        public static T Asc<T>(this T source) { return source; }
        /// <summary>Marks the current value as descending order.</summary>
        public static T Desc<T>(this T source) { return source; }
    }

    /// <summary>Typed fluent builder for joins supporting On/Raw/NoLock/Alias.</summary>
    public class TypedJoinBuilder<TLeft, TRight>
    {
        /// <summary>Table alias used for joined entity.</summary>
        public string? Alias { get; private set; }
        /// <summary>Join type (default is JOIN).</summary>
        public DynamicJoinType JoinType { get; private set; }
        /// <summary>Custom join type string when not using enum mapping.</summary>
        public string? CustomJoinType { get; private set; }
        /// <summary>Indicates whether NOLOCK hint should be used.</summary>
        public bool UseNoLock { get; private set; }
        /// <summary>Typed expression predicate (On).</summary>
        public Expression<Func<TLeft, TRight, bool>>? OnPredicate { get; private set; }
        /// <summary>Raw ON condition (escape hatch).</summary>
        public string? OnRawCondition { get; private set; }
        /// <summary>SQL callback (On).</summary>
        public Func<DynamORM.TypedSql.TypedTableContext<TLeft>, DynamORM.TypedSql.TypedTableContext<TRight>, DynamORM.TypedSql.TypedSqlPredicate>? OnSqlPredicate { get; private set; }

        /// <summary>
        /// The constructor is internal, so builders are created only inside the assembly. A new
        /// builder is a bare JOIN with no alias, no NOLOCK hint and no ON condition until one of
        /// the On methods is called.
        /// </summary>
        internal TypedJoinBuilder() { JoinType = DynamicJoinType.Join; }

        /// <summary>Sets table alias for joined entity.</summary>
        public TypedJoinBuilder<TLeft, TRight> As(string alias) { Alias = alias; return this; }

        /// <summary>Sets join type to INNER JOIN.</summary>
        public TypedJoinBuilder<TLeft, TRight> Inner() { JoinType = DynamicJoinType.Inner; CustomJoinType = null; return this; }

        /// <summary>Sets join type to JOIN.</summary>
        public TypedJoinBuilder<TLeft, TRight> Join() { JoinType = DynamicJoinType.Join; CustomJoinType = null; return this; }

        /// <summary>Sets join type to LEFT JOIN.</summary>
        public TypedJoinBuilder<TLeft, TRight> Left() { JoinType = DynamicJoinType.Left; CustomJoinType = null; return this; }

        /// <summary>Sets join type to RIGHT JOIN.</summary>
        public TypedJoinBuilder<TLeft, TRight> Right() { JoinType = DynamicJoinType.Right; CustomJoinType = null; return this; }

        /// <summary>Sets join type to FULL JOIN.</summary>
        public TypedJoinBuilder<TLeft, TRight> Full() { JoinType = DynamicJoinType.Full; CustomJoinType = null; return this; }

        /// <summary>Sets join type to LEFT OUTER JOIN.</summary>
        public TypedJoinBuilder<TLeft, TRight> LeftOuter() { JoinType = DynamicJoinType.LeftOuter; CustomJoinType = null; return this; }

        /// <summary>Sets join type to RIGHT OUTER JOIN.</summary>
        public TypedJoinBuilder<TLeft, TRight> RightOuter() { JoinType = DynamicJoinType.RightOuter; CustomJoinType = null; return this; }

        /// <summary>Sets join type to FULL OUTER JOIN.</summary>
        public TypedJoinBuilder<TLeft, TRight> FullOuter() { JoinType = DynamicJoinType.FullOuter; CustomJoinType = null; return this; }

        /// <summary>Sets custom join type string (unsafe if not validated).</summary>
        public TypedJoinBuilder<TLeft, TRight> Type(string joinType)
        {
            // Null or empty text is rejected. The trimmed text is stored next to JoinType rather
            // than replacing it. JoinType keeps whatever value it had, and any later enum setter
            // such as Left() clears the custom text again.
            if (string.IsNullOrEmpty(joinType)) throw new ArgumentNullException(nameof(joinType));
            CustomJoinType = joinType.Trim();
            return this;
        }

        /// <summary>Enables or disables NOLOCK hint on join target (where supported).</summary>
        public TypedJoinBuilder<TLeft, TRight> NoLock(bool use = true) { UseNoLock = use; return this; }

        /// <summary>Adds typed ON predicate.</summary>
        public TypedJoinBuilder<TLeft, TRight> On(Expression<Func<TLeft, TRight, bool>> predicate)
        {
            if (predicate == null) throw new ArgumentNullException(nameof(predicate));
            // The three ON forms are mutually exclusive. Setting one clears the other two, so the
            // last On, OnRaw or OnSql call wins.
            OnPredicate = predicate; OnRawCondition = null; OnSqlPredicate = null; return this;
        }

        /// <summary>Adds raw SQL ON condition (escape hatch).</summary>
        public TypedJoinBuilder<TLeft, TRight> OnRaw(string condition)
        {
            if (string.IsNullOrEmpty(condition)) throw new ArgumentNullException(nameof(condition));
            // The condition is stored trimmed, so "  a.Id = b.Id " becomes "a.Id = b.Id". Like the
            // other forms, it replaces any earlier ON condition.
            OnRawCondition = condition.Trim(); OnPredicate = null; OnSqlPredicate = null; return this;
        }

        /// <summary>Adds SQL-based ON predicate producing a <see cref="DynamORM.TypedSql.TypedSqlPredicate"/> (WHERE-style builder reused for ON).</summary>
        public TypedJoinBuilder<TLeft, TRight> OnSql(Func<DynamORM.TypedSql.TypedTableContext<TLeft>, DynamORM.TypedSql.TypedTableContext<TRight>, DynamORM.TypedSql.TypedSqlPredicate> predicate)
        {
            if (predicate == null) throw new ArgumentNullException(nameof(predicate));
            // The callback is only stored here and is not invoked.
            OnSqlPredicate = predicate; OnPredicate = null; OnRawCondition = null; return this;
        }
    }
}

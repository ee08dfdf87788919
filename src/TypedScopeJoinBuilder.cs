/*
 * Collects the options for one join inside a typed scope: alias, join kind, a custom join keyword,
 * a NOLOCK flag, and one ON condition. An abstract base uses the self-referencing generic pattern,
 * so every modifier returns the concrete subclass and chaining keeps its ON methods in reach.
 * Fifteen sealed subclasses, for scopes of one to fifteen entity types, each add a callback ON
 * predicate over the table contexts and a raw ON string. In each subclass those two are mutually
 * exclusive, and the last call wins. Consumers read the internal getters after configuration, and
 * nothing here runs the callback.
 */
using System.Linq.Expressions;

namespace DynamORM.Builders
{
    /// <summary>
    /// Shared fluent join-options builder for scope types.
    /// Provides modifier methods and an OnRaw escape-hatch.
    /// </summary>
    public abstract class TypedScopeJoinBuilderBase<TSelf>
        where TSelf : TypedScopeJoinBuilderBase<TSelf>
    {
        /// <summary>Optional table alias for joined entity.</summary>
        public string? Alias { get; private set; }
        /// <summary>Join type (defaults to <see cref="DynamicJoinType.Join"/>).</summary>
        public DynamicJoinType JoinType { get; private set; }
        /// <summary>Custom join type keyword (unsafe/untranslatable).</summary>
        public string? CustomJoinType { get; private set; }
        /// <summary>Whether <c>WITH (NOLOCK)</c> should be applied to joined entity.</summary>
        public bool UseNoLock { get; private set; }

        /// <summary>Initializes builder with default join type.</summary>
        protected TypedScopeJoinBuilderBase() { JoinType = DynamicJoinType.Join; }

        /// <summary>Sets optional join alias.</summary>
        public TSelf As(string? alias) { Alias = alias; return (TSelf)this; }
        /// <summary>Sets <c>INNER JOIN</c>.</summary>
        public TSelf Inner() { JoinType = DynamicJoinType.Inner; CustomJoinType = null; return (TSelf)this; }
        /// <summary>Sets bare <c>JOIN</c>.</summary>
        public TSelf Join() { JoinType = DynamicJoinType.Join; CustomJoinType = null; return (TSelf)this; }
        /// <summary>Sets <c>LEFT JOIN</c>.</summary>
        public TSelf Left() { JoinType = DynamicJoinType.Left; CustomJoinType = null; return (TSelf)this; }
        /// <summary>Sets <c>RIGHT JOIN</c>.</summary>
        public TSelf Right() { JoinType = DynamicJoinType.Right; CustomJoinType = null; return (TSelf)this; }
        /// <summary>Sets <c>FULL JOIN</c>.</summary>
        public TSelf Full() { JoinType = DynamicJoinType.Full; CustomJoinType = null; return (TSelf)this; }
        /// <summary>Sets <c>LEFT OUTER JOIN</c>.</summary>
        public TSelf LeftOuter() { JoinType = DynamicJoinType.LeftOuter; CustomJoinType = null; return (TSelf)this; }
        /// <summary>Sets <c>RIGHT OUTER JOIN</c>.</summary>
        public TSelf RightOuter() { JoinType = DynamicJoinType.RightOuter; CustomJoinType = null; return (TSelf)this; }
        /// <summary>Sets <c>FULL OUTER JOIN</c>.</summary>
        public TSelf FullOuter() { JoinType = DynamicJoinType.FullOuter; CustomJoinType = null; return (TSelf)this; }
        /// <summary>Sets arbitrary custom join keyword (unsafe).</summary>
        public TSelf Type(string joinType)
        {
            // string.IsNullOrEmpty rejects both null and "" with ArgumentNullException, so an
            // empty keyword is reported as a null argument. A whitespace-only value such as "  "
            // passes this check, and Trim on the next line stores it as an empty string.
            if (string.IsNullOrEmpty(joinType)) throw new ArgumentNullException(nameof(joinType));
            // Only CustomJoinType changes here; JoinType keeps whatever was set before, so both
            // hold values at once. Calling Inner(), Left() or another enum setter afterwards nulls
            // the custom keyword again. The (TSelf) cast succeeds because each subclass passes
            // itself as TSelf; a subclass naming a different TSelf would get an
            // InvalidCastException here.
            CustomJoinType = joinType.Trim(); return (TSelf)this;
        }
        /// <summary>Toggles SQL Server <c>NOLOCK</c> hint on joined entity.</summary>
        public TSelf NoLock(bool use = true) { UseNoLock = use; return (TSelf)this; }
    }

    /// <summary>Join-options builder for a scope entity of type <typeparamref name="T1"/>.</summary>
    public sealed class TypedScopeJoinBuilder<T1, TRight> : TypedScopeJoinBuilderBase<TypedScopeJoinBuilder<T1, TRight>>
    {
        /// <summary>
        /// Holds the callback for a one-entity scope, which receives the scope's context first and
        /// the joined TRight context second. It stays null until OnSql is called, and OnRaw resets
        /// it to null. The private setter keeps OnSql and OnRaw as the only writers, so the
        /// exclusivity rule holds.
        /// </summary>
        internal Func<DynamORM.TypedSql.TypedTableContext<T1>, DynamORM.TypedSql.TypedTableContext<TRight>, DynamORM.TypedSql.TypedSqlPredicate>? OnSqlPredicate { get; private set; }
        /// <summary>
        /// Holds the trimmed raw ON text; for example, OnRaw("  a.Id = b.AId ") stores "a.Id =
        /// b.AId". It is null until OnRaw is called and is cleared by OnSql. If neither method is
        /// called, both ON members stay null.
        /// </summary>
        internal string? OnRawCondition { get; private set; }

        /// <summary>SQL-callback ON predicate.</summary>
        public TypedScopeJoinBuilder<T1, TRight> OnSql(Func<DynamORM.TypedSql.TypedTableContext<T1>, DynamORM.TypedSql.TypedTableContext<TRight>, DynamORM.TypedSql.TypedSqlPredicate> predicate)
        { if (predicate == null) throw new ArgumentNullException(nameof(predicate)); OnSqlPredicate = predicate; OnRawCondition = null; return this; }
        /// <summary>Raw ON condition (escape hatch).</summary>
        public TypedScopeJoinBuilder<T1, TRight> OnRaw(string condition)
        { if (string.IsNullOrEmpty(condition)) throw new ArgumentNullException(nameof(condition)); OnRawCondition = condition.Trim(); OnSqlPredicate = null; return this; }
    }

    /// <summary>Join-options builder for a scope entity parameterized with two parameters.</summary>
    public sealed class TypedScopeJoinBuilder<T1, T2, TRight> : TypedScopeJoinBuilderBase<TypedScopeJoinBuilder<T1, T2, TRight>>
    {
        /// <summary>
        /// The two scope contexts come first in the order T1, T2, and the joined TRight context
        /// comes last, just before the TypedSqlPredicate result. Only the delegate is stored here;
        /// the contexts are created and passed in by whatever code reads this property.
        /// </summary>
        internal Func<DynamORM.TypedSql.TypedTableContext<T1>, DynamORM.TypedSql.TypedTableContext<T2>, DynamORM.TypedSql.TypedTableContext<TRight>, DynamORM.TypedSql.TypedSqlPredicate>? OnSqlPredicate { get; private set; }
        /// <summary>
        /// Calling OnSql followed by OnRaw leaves only this string set, because OnRaw nulls
        /// OnSqlPredicate. Calling them in the reverse order leaves only the callback set. This
        /// last-call-wins behaviour is the same in every subclass of this file.
        /// </summary>
        internal string? OnRawCondition { get; private set; }

        /// <summary>SQL-callback ON predicate.</summary>
        public TypedScopeJoinBuilder<T1, T2, TRight> OnSql(Func<DynamORM.TypedSql.TypedTableContext<T1>, DynamORM.TypedSql.TypedTableContext<T2>, DynamORM.TypedSql.TypedTableContext<TRight>, DynamORM.TypedSql.TypedSqlPredicate> predicate)
        { if (predicate == null) throw new ArgumentNullException(nameof(predicate)); OnSqlPredicate = predicate; OnRawCondition = null; return this; }
        /// <summary>Raw ON condition (escape hatch).</summary>
        public TypedScopeJoinBuilder<T1, T2, TRight> OnRaw(string condition)
        { if (string.IsNullOrEmpty(condition)) throw new ArgumentNullException(nameof(condition)); OnRawCondition = condition.Trim(); OnSqlPredicate = null; return this; }
    }

    /// <summary>Join-options builder for a scope entity with 3 params.</summary>
    public sealed class TypedScopeJoinBuilder<T1, T2, T3, TRight> : TypedScopeJoinBuilderBase<TypedScopeJoinBuilder<T1, T2, T3, TRight>>
    {
        /// <summary>
        /// Has three scope contexts plus the joined one, so the delegate has four parameters and a
        /// return value. Adding a scope type means adding one more TypedTableContext parameter
        /// before TRight, both here and in OnSql's signature, and the two must match exactly.
        /// </summary>
        internal Func<DynamORM.TypedSql.TypedTableContext<T1>, DynamORM.TypedSql.TypedTableContext<T2>, DynamORM.TypedSql.TypedTableContext<T3>, DynamORM.TypedSql.TypedTableContext<TRight>, DynamORM.TypedSql.TypedSqlPredicate>? OnSqlPredicate { get; private set; }
        /// <summary>
        /// Empty or null text throws ArgumentNullException before any state changes. When OnRaw
        /// throws, the earlier callback or raw condition is left untouched, because the check runs
        /// before either property is assigned.
        /// </summary>
        internal string? OnRawCondition { get; private set; }

        /// <summary>SQL-callback ON predicate.</summary>
        public TypedScopeJoinBuilder<T1, T2, T3, TRight> OnSql(Func<DynamORM.TypedSql.TypedTableContext<T1>, DynamORM.TypedSql.TypedTableContext<T2>, DynamORM.TypedSql.TypedTableContext<T3>, DynamORM.TypedSql.TypedTableContext<TRight>, DynamORM.TypedSql.TypedSqlPredicate> predicate)
        { if (predicate == null) throw new ArgumentNullException(nameof(predicate)); OnSqlPredicate = predicate; OnRawCondition = null; return this; }
        /// <summary>Raw ON condition (escape hatch).</summary>
        public TypedScopeJoinBuilder<T1, T2, T3, TRight> OnRaw(string condition)
        { if (string.IsNullOrEmpty(condition)) throw new ArgumentNullException(nameof(condition)); OnRawCondition = condition.Trim(); OnSqlPredicate = null; return this; }
    }

    /// <summary>Join-options builder for a scope entity with 4 params.</summary>
    public sealed class TypedScopeJoinBuilder<T1, T2, T3, T4, TRight> : TypedScopeJoinBuilderBase<TypedScopeJoinBuilder<T1, T2, T3, T4, TRight>>
    {
        /// <summary>
        /// Four scope contexts precede TRight. The property type and OnSql's parameter type are
        /// spelled out in full rather than through an alias, so a change to one must be copied to
        /// the other, or OnSql will not compile.
        /// </summary>
        internal Func<DynamORM.TypedSql.TypedTableContext<T1>, DynamORM.TypedSql.TypedTableContext<T2>, DynamORM.TypedSql.TypedTableContext<T3>, DynamORM.TypedSql.TypedTableContext<T4>, DynamORM.TypedSql.TypedTableContext<TRight>, DynamORM.TypedSql.TypedSqlPredicate>? OnSqlPredicate { get; private set; }
        /// <summary>
        /// The text is stored as given apart from trimming: no quoting, escaping or validation of
        /// identifiers happens here. Whatever the caller passes is what a consumer later reads
        /// back.
        /// </summary>
        internal string? OnRawCondition { get; private set; }

        /// <summary>SQL-callback ON predicate.</summary>
        public TypedScopeJoinBuilder<T1, T2, T3, T4, TRight> OnSql(Func<DynamORM.TypedSql.TypedTableContext<T1>, DynamORM.TypedSql.TypedTableContext<T2>, DynamORM.TypedSql.TypedTableContext<T3>, DynamORM.TypedSql.TypedTableContext<T4>, DynamORM.TypedSql.TypedTableContext<TRight>, DynamORM.TypedSql.TypedSqlPredicate> predicate)
        { if (predicate == null) throw new ArgumentNullException(nameof(predicate)); OnSqlPredicate = predicate; OnRawCondition = null; return this; }
        /// <summary>Raw ON condition (escape hatch).</summary>
        public TypedScopeJoinBuilder<T1, T2, T3, T4, TRight> OnRaw(string condition)
        { if (string.IsNullOrEmpty(condition)) throw new ArgumentNullException(nameof(condition)); OnRawCondition = condition.Trim(); OnSqlPredicate = null; return this; }
    }

    /// <summary>Join-options builder for a scope entity with 5 params.</summary>
    public sealed class TypedScopeJoinBuilder<T1, T2, T3, T4, T5, TRight> : TypedScopeJoinBuilderBase<TypedScopeJoinBuilder<T1, T2, T3, T4, T5, TRight>>
    {
        /// <summary>
        /// Five scope contexts plus TRight gives six delegate parameters. A null argument to OnSql
        /// throws and leaves the previous ON state as it was, because the check comes before the
        /// assignments.
        /// </summary>
        internal Func<DynamORM.TypedSql.TypedTableContext<T1>, DynamORM.TypedSql.TypedTableContext<T2>, DynamORM.TypedSql.TypedTableContext<T3>, DynamORM.TypedSql.TypedTableContext<T4>, DynamORM.TypedSql.TypedTableContext<T5>, DynamORM.TypedSql.TypedTableContext<TRight>, DynamORM.TypedSql.TypedSqlPredicate>? OnSqlPredicate { get; private set; }
        /// <summary>
        /// This is the string alternative to the five-scope callback above, with the same trimming
        /// and mutual exclusion. Alias, join kind and NOLOCK come from the base class and are
        /// independent of which ON form is chosen.
        /// </summary>
        internal string? OnRawCondition { get; private set; }

        /// <summary>SQL-callback ON predicate.</summary>
        public TypedScopeJoinBuilder<T1, T2, T3, T4, T5, TRight> OnSql(Func<DynamORM.TypedSql.TypedTableContext<T1>, DynamORM.TypedSql.TypedTableContext<T2>, DynamORM.TypedSql.TypedTableContext<T3>, DynamORM.TypedSql.TypedTableContext<T4>, DynamORM.TypedSql.TypedTableContext<T5>, DynamORM.TypedSql.TypedTableContext<TRight>, DynamORM.TypedSql.TypedSqlPredicate> predicate)
        { if (predicate == null) throw new ArgumentNullException(nameof(predicate)); OnSqlPredicate = predicate; OnRawCondition = null; return this; }
        /// <summary>Raw ON condition (escape hatch).</summary>
        public TypedScopeJoinBuilder<T1, T2, T3, T4, T5, TRight> OnRaw(string condition)
        { if (string.IsNullOrEmpty(condition)) throw new ArgumentNullException(nameof(condition)); OnRawCondition = condition.Trim(); OnSqlPredicate = null; return this; }
    }

    /// <summary>Join-options builder for a scope entity with 6 params.</summary>
    public sealed class TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, TRight> : TypedScopeJoinBuilderBase<TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, TRight>>
    {
        /// <summary>
        /// Six scope contexts plus TRight, seven contexts in all, are passed as the leading
        /// arguments of a single Func.
        /// </summary>
        internal Func<DynamORM.TypedSql.TypedTableContext<T1>, DynamORM.TypedSql.TypedTableContext<T2>, DynamORM.TypedSql.TypedTableContext<T3>, DynamORM.TypedSql.TypedTableContext<T4>, DynamORM.TypedSql.TypedTableContext<T5>, DynamORM.TypedSql.TypedTableContext<T6>, DynamORM.TypedSql.TypedTableContext<TRight>, DynamORM.TypedSql.TypedSqlPredicate>? OnSqlPredicate { get; private set; }
        /// <summary>
        /// As in the smaller subclasses, OnRaw sets this property and clears the seven-context
        /// callback, and OnSql does the reverse. A raw condition like "x.A = y.B" keeps its inner
        /// spacing, because Trim removes only leading and trailing whitespace.
        /// </summary>
        internal string? OnRawCondition { get; private set; }

        /// <summary>SQL-callback ON predicate.</summary>
        public TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, TRight> OnSql(Func<DynamORM.TypedSql.TypedTableContext<T1>, DynamORM.TypedSql.TypedTableContext<T2>, DynamORM.TypedSql.TypedTableContext<T3>, DynamORM.TypedSql.TypedTableContext<T4>, DynamORM.TypedSql.TypedTableContext<T5>, DynamORM.TypedSql.TypedTableContext<T6>, DynamORM.TypedSql.TypedTableContext<TRight>, DynamORM.TypedSql.TypedSqlPredicate> predicate)
        { if (predicate == null) throw new ArgumentNullException(nameof(predicate)); OnSqlPredicate = predicate; OnRawCondition = null; return this; }
        /// <summary>Raw ON condition (escape hatch).</summary>
        public TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, TRight> OnRaw(string condition)
        { if (string.IsNullOrEmpty(condition)) throw new ArgumentNullException(nameof(condition)); OnRawCondition = condition.Trim(); OnSqlPredicate = null; return this; }
    }

    /// <summary>Join-options builder for a scope entity with 7 params.</summary>
    public sealed class TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, T7, TRight> : TypedScopeJoinBuilderBase<TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, T7, TRight>>
    {
        /// <summary>
        /// The order is seven scope contexts then the joined context, eight inputs in all. The
        /// first argument always corresponds to T1 and the last to TRight, which is how a callback
        /// tells the tables apart when they share an entity type.
        /// </summary>
        internal Func<DynamORM.TypedSql.TypedTableContext<T1>, DynamORM.TypedSql.TypedTableContext<T2>, DynamORM.TypedSql.TypedTableContext<T3>, DynamORM.TypedSql.TypedTableContext<T4>, DynamORM.TypedSql.TypedTableContext<T5>, DynamORM.TypedSql.TypedTableContext<T6>, DynamORM.TypedSql.TypedTableContext<T7>, DynamORM.TypedSql.TypedTableContext<TRight>, DynamORM.TypedSql.TypedSqlPredicate>? OnSqlPredicate { get; private set; }
        /// <summary>
        /// Reading is internal while setting is private, so code outside the assembly can only
        /// supply this value through OnRaw, and it can never read it back.
        /// </summary>
        internal string? OnRawCondition { get; private set; }

        /// <summary>SQL-callback ON predicate.</summary>
        public TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, T7, TRight> OnSql(Func<DynamORM.TypedSql.TypedTableContext<T1>, DynamORM.TypedSql.TypedTableContext<T2>, DynamORM.TypedSql.TypedTableContext<T3>, DynamORM.TypedSql.TypedTableContext<T4>, DynamORM.TypedSql.TypedTableContext<T5>, DynamORM.TypedSql.TypedTableContext<T6>, DynamORM.TypedSql.TypedTableContext<T7>, DynamORM.TypedSql.TypedTableContext<TRight>, DynamORM.TypedSql.TypedSqlPredicate> predicate)
        { if (predicate == null) throw new ArgumentNullException(nameof(predicate)); OnSqlPredicate = predicate; OnRawCondition = null; return this; }
        /// <summary>Raw ON condition (escape hatch).</summary>
        public TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, T7, TRight> OnRaw(string condition)
        { if (string.IsNullOrEmpty(condition)) throw new ArgumentNullException(nameof(condition)); OnRawCondition = condition.Trim(); OnSqlPredicate = null; return this; }
    }

    /// <summary>Join-options builder for a scope entity with 8 params.</summary>
    public sealed class TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, T7, T8, TRight> : TypedScopeJoinBuilderBase<TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, T7, T8, TRight>>
    {
        /// <summary>
        /// The callback takes nine contexts: T1 through T8, then TRight. A join kind chosen through
        /// the base class, such as Left(), does not affect this property, so modifiers and the ON
        /// condition can be chained in any order.
        /// </summary>
        internal Func<DynamORM.TypedSql.TypedTableContext<T1>, DynamORM.TypedSql.TypedTableContext<T2>, DynamORM.TypedSql.TypedTableContext<T3>, DynamORM.TypedSql.TypedTableContext<T4>, DynamORM.TypedSql.TypedTableContext<T5>, DynamORM.TypedSql.TypedTableContext<T6>, DynamORM.TypedSql.TypedTableContext<T7>, DynamORM.TypedSql.TypedTableContext<T8>, DynamORM.TypedSql.TypedTableContext<TRight>, DynamORM.TypedSql.TypedSqlPredicate>? OnSqlPredicate { get; private set; }
        /// <summary>
        /// The raw condition is null after OnSql, so a consumer that checks the callback first or
        /// the string first sees the same single populated member, except when neither ON method
        /// was ever called.
        /// </summary>
        internal string? OnRawCondition { get; private set; }

        /// <summary>SQL-callback ON predicate.</summary>
        public TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, T7, T8, TRight> OnSql(Func<DynamORM.TypedSql.TypedTableContext<T1>, DynamORM.TypedSql.TypedTableContext<T2>, DynamORM.TypedSql.TypedTableContext<T3>, DynamORM.TypedSql.TypedTableContext<T4>, DynamORM.TypedSql.TypedTableContext<T5>, DynamORM.TypedSql.TypedTableContext<T6>, DynamORM.TypedSql.TypedTableContext<T7>, DynamORM.TypedSql.TypedTableContext<T8>, DynamORM.TypedSql.TypedTableContext<TRight>, DynamORM.TypedSql.TypedSqlPredicate> predicate)
        { if (predicate == null) throw new ArgumentNullException(nameof(predicate)); OnSqlPredicate = predicate; OnRawCondition = null; return this; }
        /// <summary>Raw ON condition (escape hatch).</summary>
        public TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, T7, T8, TRight> OnRaw(string condition)
        { if (string.IsNullOrEmpty(condition)) throw new ArgumentNullException(nameof(condition)); OnRawCondition = condition.Trim(); OnSqlPredicate = null; return this; }
    }

    /// <summary>Join-options builder for a scope entity with 9 params.</summary>
    public sealed class TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, TRight> : TypedScopeJoinBuilderBase<TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, TRight>>
    {
        /// <summary>
        /// Ten contexts are passed, nine for the scope and one for TRight. The System.Func family
        /// stops at sixteen input parameters, so this design can grow by only six more scope types
        /// beyond this class.
        /// </summary>
        internal Func<DynamORM.TypedSql.TypedTableContext<T1>, DynamORM.TypedSql.TypedTableContext<T2>, DynamORM.TypedSql.TypedTableContext<T3>, DynamORM.TypedSql.TypedTableContext<T4>, DynamORM.TypedSql.TypedTableContext<T5>, DynamORM.TypedSql.TypedTableContext<T6>, DynamORM.TypedSql.TypedTableContext<T7>, DynamORM.TypedSql.TypedTableContext<T8>, DynamORM.TypedSql.TypedTableContext<T9>, DynamORM.TypedSql.TypedTableContext<TRight>, DynamORM.TypedSql.TypedSqlPredicate>? OnSqlPredicate { get; private set; }
        /// <summary>
        /// OnRaw on this class behaves like the other arities: it validates, trims, stores the text
        /// and nulls the nine-scope callback, then returns the same instance so chaining can
        /// continue.
        /// </summary>
        internal string? OnRawCondition { get; private set; }

        /// <summary>SQL-callback ON predicate.</summary>
        public TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, TRight> OnSql(Func<DynamORM.TypedSql.TypedTableContext<T1>, DynamORM.TypedSql.TypedTableContext<T2>, DynamORM.TypedSql.TypedTableContext<T3>, DynamORM.TypedSql.TypedTableContext<T4>, DynamORM.TypedSql.TypedTableContext<T5>, DynamORM.TypedSql.TypedTableContext<T6>, DynamORM.TypedSql.TypedTableContext<T7>, DynamORM.TypedSql.TypedTableContext<T8>, DynamORM.TypedSql.TypedTableContext<T9>, DynamORM.TypedSql.TypedTableContext<TRight>, DynamORM.TypedSql.TypedSqlPredicate> predicate)
        { if (predicate == null) throw new ArgumentNullException(nameof(predicate)); OnSqlPredicate = predicate; OnRawCondition = null; return this; }
        /// <summary>Raw ON condition (escape hatch).</summary>
        public TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, TRight> OnRaw(string condition)
        { if (string.IsNullOrEmpty(condition)) throw new ArgumentNullException(nameof(condition)); OnRawCondition = condition.Trim(); OnSqlPredicate = null; return this; }
    }

    /// <summary>Join-options builder for a scope entity with 10 params.</summary>
    public sealed class TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TRight> : TypedScopeJoinBuilderBase<TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TRight>>
    {
        /// <summary>
        /// Holds eleven context parameters. Because each subclass is sealed and names itself as
        /// TSelf, base modifiers like NoLock() return this exact type, and OnSql stays callable
        /// after them.
        /// </summary>
        internal Func<DynamORM.TypedSql.TypedTableContext<T1>, DynamORM.TypedSql.TypedTableContext<T2>, DynamORM.TypedSql.TypedTableContext<T3>, DynamORM.TypedSql.TypedTableContext<T4>, DynamORM.TypedSql.TypedTableContext<T5>, DynamORM.TypedSql.TypedTableContext<T6>, DynamORM.TypedSql.TypedTableContext<T7>, DynamORM.TypedSql.TypedTableContext<T8>, DynamORM.TypedSql.TypedTableContext<T9>, DynamORM.TypedSql.TypedTableContext<T10>, DynamORM.TypedSql.TypedTableContext<TRight>, DynamORM.TypedSql.TypedSqlPredicate>? OnSqlPredicate { get; private set; }
        /// <summary>
        /// This value is independent of UseNoLock and Alias. For example,
        /// As("t").NoLock().OnRaw("t.Id = s.Id") sets all three, and calling OnRaw again later
        /// replaces only the condition.
        /// </summary>
        internal string? OnRawCondition { get; private set; }

        /// <summary>SQL-callback ON predicate.</summary>
        public TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TRight> OnSql(Func<DynamORM.TypedSql.TypedTableContext<T1>, DynamORM.TypedSql.TypedTableContext<T2>, DynamORM.TypedSql.TypedTableContext<T3>, DynamORM.TypedSql.TypedTableContext<T4>, DynamORM.TypedSql.TypedTableContext<T5>, DynamORM.TypedSql.TypedTableContext<T6>, DynamORM.TypedSql.TypedTableContext<T7>, DynamORM.TypedSql.TypedTableContext<T8>, DynamORM.TypedSql.TypedTableContext<T9>, DynamORM.TypedSql.TypedTableContext<T10>, DynamORM.TypedSql.TypedTableContext<TRight>, DynamORM.TypedSql.TypedSqlPredicate> predicate)
        { if (predicate == null) throw new ArgumentNullException(nameof(predicate)); OnSqlPredicate = predicate; OnRawCondition = null; return this; }
        /// <summary>Raw ON condition (escape hatch).</summary>
        public TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, TRight> OnRaw(string condition)
        { if (string.IsNullOrEmpty(condition)) throw new ArgumentNullException(nameof(condition)); OnRawCondition = condition.Trim(); OnSqlPredicate = null; return this; }
    }

    /// <summary>Join-options builder for a scope entity with 11 params.</summary>
    public sealed class TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TRight> : TypedScopeJoinBuilderBase<TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TRight>>
    {
        /// <summary>
        /// Eleven scope contexts plus TRight means twelve delegate inputs. The callback is stored
        /// but never invoked here, so any exception it throws happens later, when the consumer
        /// calls it.
        /// </summary>
        internal Func<DynamORM.TypedSql.TypedTableContext<T1>, DynamORM.TypedSql.TypedTableContext<T2>, DynamORM.TypedSql.TypedTableContext<T3>, DynamORM.TypedSql.TypedTableContext<T4>, DynamORM.TypedSql.TypedTableContext<T5>, DynamORM.TypedSql.TypedTableContext<T6>, DynamORM.TypedSql.TypedTableContext<T7>, DynamORM.TypedSql.TypedTableContext<T8>, DynamORM.TypedSql.TypedTableContext<T9>, DynamORM.TypedSql.TypedTableContext<T10>, DynamORM.TypedSql.TypedTableContext<T11>, DynamORM.TypedSql.TypedTableContext<TRight>, DynamORM.TypedSql.TypedSqlPredicate>? OnSqlPredicate { get; private set; }
        /// <summary>
        /// Repeated OnRaw calls overwrite rather than combine. OnRaw("a") then OnRaw("b") leaves
        /// "b", with no AND joining of the two conditions.
        /// </summary>
        internal string? OnRawCondition { get; private set; }

        /// <summary>SQL-callback ON predicate.</summary>
        public TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TRight> OnSql(Func<DynamORM.TypedSql.TypedTableContext<T1>, DynamORM.TypedSql.TypedTableContext<T2>, DynamORM.TypedSql.TypedTableContext<T3>, DynamORM.TypedSql.TypedTableContext<T4>, DynamORM.TypedSql.TypedTableContext<T5>, DynamORM.TypedSql.TypedTableContext<T6>, DynamORM.TypedSql.TypedTableContext<T7>, DynamORM.TypedSql.TypedTableContext<T8>, DynamORM.TypedSql.TypedTableContext<T9>, DynamORM.TypedSql.TypedTableContext<T10>, DynamORM.TypedSql.TypedTableContext<T11>, DynamORM.TypedSql.TypedTableContext<TRight>, DynamORM.TypedSql.TypedSqlPredicate> predicate)
        { if (predicate == null) throw new ArgumentNullException(nameof(predicate)); OnSqlPredicate = predicate; OnRawCondition = null; return this; }
        /// <summary>Raw ON condition (escape hatch).</summary>
        public TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, TRight> OnRaw(string condition)
        { if (string.IsNullOrEmpty(condition)) throw new ArgumentNullException(nameof(condition)); OnRawCondition = condition.Trim(); OnSqlPredicate = null; return this; }
    }

    /// <summary>Join-options builder for a scope entity with 12 params.</summary>
    public sealed class TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TRight> : TypedScopeJoinBuilderBase<TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TRight>>
    {
        /// <summary>
        /// Thirteen inputs: T1 through T12, then TRight. Calling OnSql twice keeps only the second
        /// delegate; earlier callbacks are dropped, not composed.
        /// </summary>
        internal Func<DynamORM.TypedSql.TypedTableContext<T1>, DynamORM.TypedSql.TypedTableContext<T2>, DynamORM.TypedSql.TypedTableContext<T3>, DynamORM.TypedSql.TypedTableContext<T4>, DynamORM.TypedSql.TypedTableContext<T5>, DynamORM.TypedSql.TypedTableContext<T6>, DynamORM.TypedSql.TypedTableContext<T7>, DynamORM.TypedSql.TypedTableContext<T8>, DynamORM.TypedSql.TypedTableContext<T9>, DynamORM.TypedSql.TypedTableContext<T10>, DynamORM.TypedSql.TypedTableContext<T11>, DynamORM.TypedSql.TypedTableContext<T12>, DynamORM.TypedSql.TypedTableContext<TRight>, DynamORM.TypedSql.TypedSqlPredicate>? OnSqlPredicate { get; private set; }
        /// <summary>
        /// Null until OnRaw succeeds, and reset to null by any later successful OnSql. A failed
        /// OnSql, with a null argument, does not clear it.
        /// </summary>
        internal string? OnRawCondition { get; private set; }

        /// <summary>SQL-callback ON predicate.</summary>
        public TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TRight> OnSql(Func<DynamORM.TypedSql.TypedTableContext<T1>, DynamORM.TypedSql.TypedTableContext<T2>, DynamORM.TypedSql.TypedTableContext<T3>, DynamORM.TypedSql.TypedTableContext<T4>, DynamORM.TypedSql.TypedTableContext<T5>, DynamORM.TypedSql.TypedTableContext<T6>, DynamORM.TypedSql.TypedTableContext<T7>, DynamORM.TypedSql.TypedTableContext<T8>, DynamORM.TypedSql.TypedTableContext<T9>, DynamORM.TypedSql.TypedTableContext<T10>, DynamORM.TypedSql.TypedTableContext<T11>, DynamORM.TypedSql.TypedTableContext<T12>, DynamORM.TypedSql.TypedTableContext<TRight>, DynamORM.TypedSql.TypedSqlPredicate> predicate)
        { if (predicate == null) throw new ArgumentNullException(nameof(predicate)); OnSqlPredicate = predicate; OnRawCondition = null; return this; }
        /// <summary>Raw ON condition (escape hatch).</summary>
        public TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, TRight> OnRaw(string condition)
        { if (string.IsNullOrEmpty(condition)) throw new ArgumentNullException(nameof(condition)); OnRawCondition = condition.Trim(); OnSqlPredicate = null; return this; }
    }

    /// <summary>Join-options builder for a scope entity with 13 params.</summary>
    public sealed class TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, TRight> : TypedScopeJoinBuilderBase<TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, TRight>>
    {
        /// <summary>
        /// Fourteen contexts precede the TypedSqlPredicate result. Since TRight always comes last,
        /// a maintainer adding a scope type inserts it just before TRight and keeps T1 first.
        /// </summary>
        internal Func<DynamORM.TypedSql.TypedTableContext<T1>, DynamORM.TypedSql.TypedTableContext<T2>, DynamORM.TypedSql.TypedTableContext<T3>, DynamORM.TypedSql.TypedTableContext<T4>, DynamORM.TypedSql.TypedTableContext<T5>, DynamORM.TypedSql.TypedTableContext<T6>, DynamORM.TypedSql.TypedTableContext<T7>, DynamORM.TypedSql.TypedTableContext<T8>, DynamORM.TypedSql.TypedTableContext<T9>, DynamORM.TypedSql.TypedTableContext<T10>, DynamORM.TypedSql.TypedTableContext<T11>, DynamORM.TypedSql.TypedTableContext<T12>, DynamORM.TypedSql.TypedTableContext<T13>, DynamORM.TypedSql.TypedTableContext<TRight>, DynamORM.TypedSql.TypedSqlPredicate>? OnSqlPredicate { get; private set; }
        /// <summary>
        /// The string and the callback for this thirteen-scope builder are never both non-null
        /// after an ON call, because each setter clears the other in the same statement.
        /// </summary>
        internal string? OnRawCondition { get; private set; }

        /// <summary>SQL-callback ON predicate.</summary>
        public TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, TRight> OnSql(Func<DynamORM.TypedSql.TypedTableContext<T1>, DynamORM.TypedSql.TypedTableContext<T2>, DynamORM.TypedSql.TypedTableContext<T3>, DynamORM.TypedSql.TypedTableContext<T4>, DynamORM.TypedSql.TypedTableContext<T5>, DynamORM.TypedSql.TypedTableContext<T6>, DynamORM.TypedSql.TypedTableContext<T7>, DynamORM.TypedSql.TypedTableContext<T8>, DynamORM.TypedSql.TypedTableContext<T9>, DynamORM.TypedSql.TypedTableContext<T10>, DynamORM.TypedSql.TypedTableContext<T11>, DynamORM.TypedSql.TypedTableContext<T12>, DynamORM.TypedSql.TypedTableContext<T13>, DynamORM.TypedSql.TypedTableContext<TRight>, DynamORM.TypedSql.TypedSqlPredicate> predicate)
        { if (predicate == null) throw new ArgumentNullException(nameof(predicate)); OnSqlPredicate = predicate; OnRawCondition = null; return this; }
        /// <summary>Raw ON condition (escape hatch).</summary>
        public TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, TRight> OnRaw(string condition)
        { if (string.IsNullOrEmpty(condition)) throw new ArgumentNullException(nameof(condition)); OnRawCondition = condition.Trim(); OnSqlPredicate = null; return this; }
    }

    /// <summary>Join-options builder for a scope entity with 14 params.</summary>
    public sealed class TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, TRight> : TypedScopeJoinBuilderBase<TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, TRight>>
    {
        /// <summary>
        /// Fifteen context parameters: fourteen for the scope and one for TRight. The join kind
        /// stored in the base defaults to Join until a modifier changes it, regardless of which ON
        /// form is set.
        /// </summary>
        internal Func<DynamORM.TypedSql.TypedTableContext<T1>, DynamORM.TypedSql.TypedTableContext<T2>, DynamORM.TypedSql.TypedTableContext<T3>, DynamORM.TypedSql.TypedTableContext<T4>, DynamORM.TypedSql.TypedTableContext<T5>, DynamORM.TypedSql.TypedTableContext<T6>, DynamORM.TypedSql.TypedTableContext<T7>, DynamORM.TypedSql.TypedTableContext<T8>, DynamORM.TypedSql.TypedTableContext<T9>, DynamORM.TypedSql.TypedTableContext<T10>, DynamORM.TypedSql.TypedTableContext<T11>, DynamORM.TypedSql.TypedTableContext<T12>, DynamORM.TypedSql.TypedTableContext<T13>, DynamORM.TypedSql.TypedTableContext<T14>, DynamORM.TypedSql.TypedTableContext<TRight>, DynamORM.TypedSql.TypedSqlPredicate>? OnSqlPredicate { get; private set; }
        /// <summary>
        /// Whitespace around the condition is removed. A call such as OnRaw("\tp.Key = q.Key\n")
        /// stores "p.Key = q.Key".
        /// </summary>
        internal string? OnRawCondition { get; private set; }

        /// <summary>SQL-callback ON predicate.</summary>
        public TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, TRight> OnSql(Func<DynamORM.TypedSql.TypedTableContext<T1>, DynamORM.TypedSql.TypedTableContext<T2>, DynamORM.TypedSql.TypedTableContext<T3>, DynamORM.TypedSql.TypedTableContext<T4>, DynamORM.TypedSql.TypedTableContext<T5>, DynamORM.TypedSql.TypedTableContext<T6>, DynamORM.TypedSql.TypedTableContext<T7>, DynamORM.TypedSql.TypedTableContext<T8>, DynamORM.TypedSql.TypedTableContext<T9>, DynamORM.TypedSql.TypedTableContext<T10>, DynamORM.TypedSql.TypedTableContext<T11>, DynamORM.TypedSql.TypedTableContext<T12>, DynamORM.TypedSql.TypedTableContext<T13>, DynamORM.TypedSql.TypedTableContext<T14>, DynamORM.TypedSql.TypedTableContext<TRight>, DynamORM.TypedSql.TypedSqlPredicate> predicate)
        { if (predicate == null) throw new ArgumentNullException(nameof(predicate)); OnSqlPredicate = predicate; OnRawCondition = null; return this; }
        /// <summary>Raw ON condition (escape hatch).</summary>
        public TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, TRight> OnRaw(string condition)
        { if (string.IsNullOrEmpty(condition)) throw new ArgumentNullException(nameof(condition)); OnRawCondition = condition.Trim(); OnSqlPredicate = null; return this; }
    }

    /// <summary>Join-options builder for a scope entity with 15 params.</summary>
    public sealed class TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, TRight> : TypedScopeJoinBuilderBase<TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, TRight>>
    {
        /// <summary>
        /// Fifteen scope contexts plus TRight make sixteen inputs, the largest parameter count
        /// System.Func offers, so this is the widest scope the pattern can carry without a
        /// different delegate type.
        /// </summary>
        internal Func<DynamORM.TypedSql.TypedTableContext<T1>, DynamORM.TypedSql.TypedTableContext<T2>, DynamORM.TypedSql.TypedTableContext<T3>, DynamORM.TypedSql.TypedTableContext<T4>, DynamORM.TypedSql.TypedTableContext<T5>, DynamORM.TypedSql.TypedTableContext<T6>, DynamORM.TypedSql.TypedTableContext<T7>, DynamORM.TypedSql.TypedTableContext<T8>, DynamORM.TypedSql.TypedTableContext<T9>, DynamORM.TypedSql.TypedTableContext<T10>, DynamORM.TypedSql.TypedTableContext<T11>, DynamORM.TypedSql.TypedTableContext<T12>, DynamORM.TypedSql.TypedTableContext<T13>, DynamORM.TypedSql.TypedTableContext<T14>, DynamORM.TypedSql.TypedTableContext<T15>, DynamORM.TypedSql.TypedTableContext<TRight>, DynamORM.TypedSql.TypedSqlPredicate>? OnSqlPredicate { get; private set; }
        /// <summary>
        /// This has the same rules as the smaller arities: it is set only by OnRaw, trimmed,
        /// cleared by OnSql, and null when no ON method has been called on this builder.
        /// </summary>
        internal string? OnRawCondition { get; private set; }

        /// <summary>SQL-callback ON predicate.</summary>
        public TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, TRight> OnSql(Func<DynamORM.TypedSql.TypedTableContext<T1>, DynamORM.TypedSql.TypedTableContext<T2>, DynamORM.TypedSql.TypedTableContext<T3>, DynamORM.TypedSql.TypedTableContext<T4>, DynamORM.TypedSql.TypedTableContext<T5>, DynamORM.TypedSql.TypedTableContext<T6>, DynamORM.TypedSql.TypedTableContext<T7>, DynamORM.TypedSql.TypedTableContext<T8>, DynamORM.TypedSql.TypedTableContext<T9>, DynamORM.TypedSql.TypedTableContext<T10>, DynamORM.TypedSql.TypedTableContext<T11>, DynamORM.TypedSql.TypedTableContext<T12>, DynamORM.TypedSql.TypedTableContext<T13>, DynamORM.TypedSql.TypedTableContext<T14>, DynamORM.TypedSql.TypedTableContext<T15>, DynamORM.TypedSql.TypedTableContext<TRight>, DynamORM.TypedSql.TypedSqlPredicate> predicate)
        { if (predicate == null) throw new ArgumentNullException(nameof(predicate)); OnSqlPredicate = predicate; OnRawCondition = null; return this; }
        /// <summary>Raw ON condition (escape hatch).</summary>
        public TypedScopeJoinBuilder<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15, TRight> OnRaw(string condition)
        { if (string.IsNullOrEmpty(condition)) throw new ArgumentNullException(nameof(condition)); OnRawCondition = condition.Trim(); OnSqlPredicate = null; return this; }
    }
}

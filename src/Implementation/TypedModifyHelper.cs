/*
 * Turns typed model expressions into mapped column names, builder conditions and SQL fragments for
 * modify queries. Every column lookup goes through the model's DynamicMapperCache property map:
 * the exact member name first, then a case-insensitive match, then the member name itself.
 * ApplyWhere walks an expression tree, splits AND nodes and passes each comparison to a callback
 * as column, operator and evaluated value. RenderPredicate and RenderExpression instead wrap the
 * caller's rendering callbacks in a private context, and the typed SQL objects render themselves
 * against it, with ResolveColumn supplying alias-qualified, decorated column names.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using DynamORM.Mapper;
using DynamORM.TypedSql;

namespace DynamORM.Builders.Implementation
{
    /// <summary>Helper class for typed modify operations.</summary>
    internal static class TypedModifyHelper
    {
        /// <summary>Render context implementation for typed modify operations.</summary>
        private sealed class ModifyRenderContext : ITypedSqlRenderContext
        {
            /// <summary>
            /// Takes the decorator as its fourth argument so that ResolveColumn can pass in this
            /// context's own _decorateName, which keeps column names and DecorateName output
            /// decorated the same way.
            /// </summary>
            private readonly Func<Type, string, string, Func<string, string>, string> _resolveColumn;
            private readonly Func<object, string> _renderValue;
            private readonly Func<string, string> _decorateName;
            private readonly Func<IDynamicSelectQueryBuilder, string> _renderSubQuery;

            /// <summary>Initializes a new instance of the <see cref="ModifyRenderContext"/> class.</summary>
            public ModifyRenderContext(
                Func<Type, string, string, Func<string, string>, string> resolveColumn,
                Func<object, string> renderValue,
                Func<string, string> decorateName,
                Func<IDynamicSelectQueryBuilder, string> renderSubQuery)
            {
                // The delegates are stored without null checks, so a null one fails only when the
                // member that uses it is called.
                this._resolveColumn = resolveColumn;
                this._renderValue = renderValue;
                this._decorateName = decorateName;
                this._renderSubQuery = renderSubQuery;
            }

            /// <inheritdoc />
            public string ResolveColumn(Type modelType, string memberName, string alias) => this._resolveColumn(modelType, memberName, alias, this._decorateName);

            /// <inheritdoc />
            public string RenderValue(object? value) => this._renderValue(value);

            /// <inheritdoc />
            public string DecorateName(string name) => this._decorateName(name);

            /// <inheritdoc />
            public string RenderSubQuery(IDynamicSelectQueryBuilder query) => this._renderSubQuery(query);
        }

        /// <summary>Gets the mapped column name for an expression selector.</summary>
        /// <typeparam name="T">Model type.</typeparam>
        /// <typeparam name="TValue">Property type.</typeparam>
        /// <param name="selector">Selector expression.</param>
        /// <returns>Mapped column name.</returns>
        public static string GetMappedColumn<T, TValue>(Expression<Func<T, TValue>> selector)
        {
            if (selector == null)
                throw new ArgumentNullException(nameof(selector));

            // Only the body is inspected, so x => x.Name yields a MemberExpression, and a boxing
            // form such as x => (object)x.Id is unwrapped further down.
            return GetMappedColumn(typeof(T), selector.Body);
        }

        /// <summary>Applies typed where expression to query builder.</summary>
        /// <typeparam name="T">Model type.</typeparam>
        /// <param name="addCondition">Callback to add condition to query builder.</param>
        /// <param name="predicate">Predicate expression.</param>
        public static void ApplyWhere<T>(Action<string, DynamicColumn.CompareOperator, object?> addCondition, Expression<Func<T, bool>> predicate)
        {
            if (addCondition == null)
                throw new ArgumentNullException(nameof(addCondition));
            if (predicate == null)
                throw new ArgumentNullException(nameof(predicate));

            // Only the body is walked. Each left side is read by member name, and each right side
            // is evaluated on its own with no parameter bound.
            ApplyWhereInternal(typeof(T), addCondition, predicate.Body);
        }

        /// <summary>Renders typed predicate to SQL.</summary>
        public static string RenderPredicate<T>(
            Func<TypedTableContext<T>, TypedSqlPredicate> predicate,
            string? alias,
            Func<object?, string> renderValue,
            Func<string, string> decorateName,
            Func<IDynamicSelectQueryBuilder, string> renderSubQuery)
        {
            if (predicate == null)
                throw new ArgumentNullException(nameof(predicate));

            // The static ResolveColumn is bound as a method group, and the context hands it its
            // decorateName on each call.
            var context = new ModifyRenderContext(ResolveColumn, renderValue, decorateName, renderSubQuery);
            // A fresh table context carrying the alias is built on every call, and the predicate
            // object renders itself through the context.
            return predicate(new TypedTableContext<T>(alias)).Render(context);
        }

        /// <summary>Renders typed expression to SQL.</summary>
        public static string RenderExpression<T>(
            Func<TypedTableContext<T>, TypedSqlExpression> expression,
            string? alias,
            Func<object?, string> renderValue,
            Func<string, string> decorateName,
            Func<IDynamicSelectQueryBuilder, string> renderSubQuery)
        {
            if (expression == null)
                throw new ArgumentNullException(nameof(expression));

            var context = new ModifyRenderContext(ResolveColumn, renderValue, decorateName, renderSubQuery);
            return expression(new TypedTableContext<T>(alias)).Render(context);
        }

        /// <summary>Applies typed where expression to query builder recursively.</summary>
        private static void ApplyWhereInternal(Type modelType, Action<string, DynamicColumn.CompareOperator, object?> addCondition, Expression expression)
        {
            // Strips Convert nodes, such as those added for nullable or boxed operands, before the
            // node type is checked.
            expression = UnwrapConvert(expression);
            if (!(expression is BinaryExpression binary))
                throw new NotSupportedException($"Typed where expression is currently limited to AND-composed binary comparisons: {expression}");

            // Plain And is accepted as well as AndAlso, so x.A == 1 & x.B == 2 is also split.
            // OrElse reaches GetMappedColumn with a non-member left side and throws there.
            if (binary.NodeType == ExpressionType.AndAlso || binary.NodeType == ExpressionType.And)
            {
                // Left is handled before right, so a && b && c, parsed as ((a && b) && c), adds
                // its conditions in source order: a, b, c.
                ApplyWhereInternal(modelType, addCondition, binary.Left);
                ApplyWhereInternal(modelType, addCondition, binary.Right);
                return;
            }

            // The column must be on the left side, so 5 == x.Id throws because its left side is a
            // constant.
            var column = GetMappedColumn(modelType, binary.Left);
            // The right side is evaluated now, capturing the current values of closed-over
            // variables. If it refers to the lambda parameter, compiling it fails.
            var value = EvaluateExpression(binary.Right);

            switch (binary.NodeType)
            {
                case ExpressionType.Equal:
                    addCondition(column, DynamicColumn.CompareOperator.Eq, value);
                    return;
                case ExpressionType.NotEqual:
                    // NotEqual maps to the Not operator, not to a separate inequality value.
                    addCondition(column, DynamicColumn.CompareOperator.Not, value);
                    return;
                case ExpressionType.GreaterThan:
                    addCondition(column, DynamicColumn.CompareOperator.Gt, value);
                    return;
                case ExpressionType.GreaterThanOrEqual:
                    addCondition(column, DynamicColumn.CompareOperator.Gte, value);
                    return;
                case ExpressionType.LessThan:
                    addCondition(column, DynamicColumn.CompareOperator.Lt, value);
                    return;
                case ExpressionType.LessThanOrEqual:
                    addCondition(column, DynamicColumn.CompareOperator.Lte, value);
                    return;
                default:
                    throw new NotSupportedException($"Typed where expression is currently limited to AND-composed binary comparisons: {expression}");
            }
        }

        /// <summary>Gets the mapped column name for an expression.</summary>
        private static string GetMappedColumn(Type modelType, Expression expression)
        {
            expression = UnwrapConvert(expression);
            // Only member access is accepted; a method call or a constant on this side throws. The
            // lookup uses just the member's own name against modelType.
            if (!(expression is MemberExpression member))
                throw new NotSupportedException($"Selector must target a mapped property: {expression}");

            var mapper = DynamicMapperCache.GetMapper(modelType);
            if (mapper == null)
                throw new InvalidOperationException($"Cant assign unmapable type as a table ({modelType.FullName}).");

            // A null from the exact lookup falls through to the first case-insensitive key, then
            // to the raw name. For example, member UserId with only the key "userid" mapped to
            // "user_id" returns "user_id", and with no match at all it returns "UserId".
            return mapper.PropertyMap.TryGetValue(member.Member.Name) ??
                mapper.PropertyMap
                    .Where(x => string.Equals(x.Key, member.Member.Name, StringComparison.OrdinalIgnoreCase))
                    .Select(x => x.Value)
                    .FirstOrDefault() ??
                member.Member.Name;
        }

        /// <summary>Resolves column name with optional alias and decoration.</summary>
        private static string ResolveColumn(Type modelType, string memberName, string? alias, Func<string, string> decorateName)
        {
            var columnName = GetMappedColumnByName(modelType, memberName);

            // Only the column is decorated; the alias is inserted as given. For example, alias
            // "u", a bracketing decorator and column "user_id" give u.[user_id].
            if (!string.IsNullOrEmpty(alias))
            {
                return $"{alias}.{decorateName(columnName)}";
            }

            // With a null or empty alias the decorated column stands alone.
            return decorateName(columnName);
        }

        /// <summary>Gets the mapped column name for a member name.</summary>
        internal static string GetMappedColumnByName(Type modelType, string memberName)
        {
            // Resolves names the same way as the expression overload, but from a plain string, so
            // callers that only hold a member name can reuse it.
            var mapper = DynamicMapperCache.GetMapper(modelType);
            if (mapper == null)
                throw new InvalidOperationException($"Cant assign unmapable type as a table ({modelType.FullName}).");

            return mapper.PropertyMap.TryGetValue(memberName) ??
                mapper.PropertyMap
                    .Where(x => string.Equals(x.Key, memberName, StringComparison.OrdinalIgnoreCase))
                    .Select(x => x.Value)
                    .FirstOrDefault() ??
                memberName;
        }

        /// <summary>Unwraps convert expressions.</summary>
        private static Expression UnwrapConvert(Expression expression)
        {
            // Loops so that chained conversions such as (object)(long)x.Id are fully removed.
            while (expression is UnaryExpression unary && (unary.NodeType == ExpressionType.Convert || unary.NodeType == ExpressionType.ConvertChecked))
            {
                expression = unary.Operand;
            }

            return expression;
        }

        /// <summary>Evaluates an expression and returns object result.</summary>
        private static object? EvaluateExpression(Expression expression)
        {
            expression = UnwrapConvert(expression);

            // The added Convert boxes value-type results so that the body fits Func<object?>.
            var lambda = Expression.Lambda<Func<object?>>(Expression.Convert(expression, typeof(object)));
            // A new delegate is compiled on every call, and any exception thrown by the evaluated
            // code reaches the caller.
            return lambda.Compile()();
        }
    }
}

using System.Linq.Expressions;
using DynamORM.TypedSql;

namespace DynamORM.Builders.Implementation
{
    /// <summary>Typed delete query builder over a mapped table.</summary>
    /// <typeparam name="T">Mapped table type.</typeparam>
    internal class DynamicTypedDeleteQueryBuilder<T> : DynamicDeleteQueryBuilder, IDynamicTypedDeleteQueryBuilder<T>
    {
        /// <summary>Initializes a new instance of the <see cref="DynamicTypedDeleteQueryBuilder{T}"/> class.</summary>
        /// <param name="database">Parent database.</param>
        public DynamicTypedDeleteQueryBuilder(DynamicDatabase database)
            : base(database, null, typeof(T))
        {
        }

        /// <inheritdoc />
        public IDynamicTypedDeleteQueryBuilder<T> Where(Expression<Func<T, bool>> predicate)
        {
            TypedModifyHelper.ApplyWhere<T>((column, op, value) => Where(new DynamicColumn(column, op, value)), predicate);
            return this;
        }

        /// <inheritdoc />
        public IDynamicTypedDeleteQueryBuilder<T> WhereSql(Func<TypedTableContext<T>, TypedSqlPredicate> predicate)
        {
            AppendCondition(TypedModifyHelper.RenderPredicate(predicate, null, RenderValue, DecorateName, RenderSubQuery));
            return this;
        }
    }
}

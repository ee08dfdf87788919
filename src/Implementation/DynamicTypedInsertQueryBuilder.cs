using System.Linq.Expressions;
using System.Reflection;
using DynamORM.TypedSql;

namespace DynamORM.Builders.Implementation
{
    /// <summary>Typed insert query builder over a mapped table.</summary>
    /// <typeparam name="T">Mapped table type.</typeparam>
    internal class DynamicTypedInsertQueryBuilder<T> : DynamicInsertQueryBuilder, IDynamicTypedInsertQueryBuilder<T>
    {
        /// <summary>Initializes a new instance of the <see cref="DynamicTypedInsertQueryBuilder{T}"/> class.</summary>
        /// <param name="database">Parent database.</param>
        public DynamicTypedInsertQueryBuilder(DynamicDatabase database)
            : base(database, null, typeof(T))
        {
        }

        /// <inheritdoc />
        public IDynamicTypedInsertQueryBuilder<T> Insert<TValue>(Expression<Func<T, TValue>> selector, dynamic value)
        {
            AddValue(TypedModifyHelper.GetMappedColumn(selector), RenderTypedValue((object)value));
            return this;
        }

        /// <inheritdoc />
        public IDynamicTypedInsertQueryBuilder<T> Insert(T value)
        {
            return InsertMapped(value);
        }

        /// <inheritdoc />
        public IDynamicTypedInsertQueryBuilder<T> InsertSql<TValue>(Expression<Func<T, TValue>> selector, Func<TypedTableContext<T>, TypedSqlExpression> valueFactory)
        {
            AddValue(TypedModifyHelper.GetMappedColumn(selector),
                TypedModifyHelper.RenderExpression(valueFactory, null, RenderValue, DecorateName, RenderSubQuery));
            return this;
        }

        /// <inheritdoc />
        public IDynamicTypedInsertQueryBuilder<T> InsertSql(Func<TypedTableContext<T>, dynamic> values)
        {
            if (values == null)
                throw new ArgumentNullException(nameof(values));

            return InsertMapped((object)values(new TypedTableContext<T>(null)));
        }

        /// <summary>Inserts every mapped writable property of <typeparamref name="T"/> that the object has.</summary>
        private IDynamicTypedInsertQueryBuilder<T> InsertMapped(object values)
        {
            if (values == null)
                throw new ArgumentNullException(nameof(values));

            foreach (var item in GetMapper(typeof(T)).PropertyMap)
            {
                var property = values.GetType().GetProperty(item.Key, BindingFlags.Instance | BindingFlags.Public);
                if (property != null)
                    AddValue(item.Value, RenderTypedValue(property.GetValue(values)));
            }

            return this;
        }

        /// <summary>Renders a typed SQL expression as SQL and any other value as a parameter.</summary>
        private string RenderTypedValue(object value)
        {
            return value is TypedSqlExpression expression
                ? TypedModifyHelper.RenderExpression<T>(_ => expression, null, RenderValue, DecorateName, RenderSubQuery)
                : RenderValue(value);
        }
    }
}

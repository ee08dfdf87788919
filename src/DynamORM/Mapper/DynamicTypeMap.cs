using System.Reflection;
using DynamORM.Mapper.Implementation;

namespace DynamORM.Mapper
{
    /// <summary>Map of a class onto a table: its name, owner and columns.</summary>
    public class DynamicTypeMap
    {
        /// <summary>Initializes a new instance of the <see cref="DynamicTypeMap"/> class.</summary>
        /// <param name="type">Mapped type.</param>
        public DynamicTypeMap(Type type)
        {
            Type = type;

            var table = type.GetCustomAttribute<TableAttribute>(true);
            TableName = string.IsNullOrEmpty(table?.Name) ? type.Name : table.Name;
            Owner = table?.Owner;

            PropertyMap = new Dictionary<string, string>();
            ColumnsMap = new Dictionary<string, DynamicPropertyInvoker>(StringComparer.OrdinalIgnoreCase);

            foreach (var property in type.GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                if (!property.CanRead || !property.CanWrite || property.GetIndexParameters().Length > 0)
                    continue;

                var column = property.GetCustomAttribute<ColumnAttribute>(true);
                var columnName = string.IsNullOrEmpty(column?.Name) ? property.Name : column.Name;

                PropertyMap[property.Name] = columnName;
                ColumnsMap[columnName] = new DynamicPropertyInvoker(property);
            }
        }

        /// <summary>Gets the mapped type.</summary>
        public Type Type { get; private set; }

        /// <summary>Gets the table name.</summary>
        public string TableName { get; private set; }

        /// <summary>Gets the table owner (schema), or null.</summary>
        public string Owner { get; private set; }

        /// <summary>Gets the map of property names to column names.</summary>
        public Dictionary<string, string> PropertyMap { get; private set; }

        /// <summary>Gets the mapped properties by column name (case-insensitive).</summary>
        internal Dictionary<string, DynamicPropertyInvoker> ColumnsMap { get; private set; }

        /// <summary>Creates a new instance of the mapped type.</summary>
        /// <returns>New instance.</returns>
        public object Creator()
        {
            return Activator.CreateInstance(Type);
        }

        /// <summary>Copies values by column name from a row (dictionary or dynamic object) or any object onto the destination.</summary>
        /// <param name="source">Row or object to copy from.</param>
        /// <param name="destination">Object to fill.</param>
        /// <returns>The destination.</returns>
        public object Map(object source, object destination)
        {
            var values = source as IDictionary<string, object> ?? source.GetType()
                .GetProperties(BindingFlags.Instance | BindingFlags.Public)
                .Where(x => x.CanRead && x.GetIndexParameters().Length == 0)
                .ToDictionary(x => x.Name, x => x.GetValue(source));

            foreach (var item in values)
                if (ColumnsMap.TryGetValue(item.Key, out var invoker))
                    invoker.Set(destination, item.Value);

            return destination;
        }
    }
}

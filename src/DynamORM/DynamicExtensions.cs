using System.Data;
using System.Dynamic;
using DynamORM.Mapper;

namespace DynamORM
{
    /// <summary>Extension methods for rows, readers and dictionaries.</summary>
    public static class DynamicExtensions
    {
        /// <summary>Copies a dictionary into a dynamic object.</summary>
        /// <param name="dictionary">Dictionary of member names and values.</param>
        /// <returns>Dynamic object with one member per entry.</returns>
        public static ExpandoObject ToDynamic(this IDictionary<string, object> dictionary)
        {
            var result = new ExpandoObject();
            var members = (IDictionary<string, object>)result;

            foreach (var item in dictionary)
                members[item.Key] = item.Value;

            return result;
        }

        /// <summary>Reads the current result set of a reader into a table.</summary>
        /// <param name="reader">Reader positioned before the first row of a result set.</param>
        /// <param name="name">Table name, or null.</param>
        /// <returns>Table holding the rows of the result set.</returns>
        public static DataTable ToDataTable(this IDataReader reader, string name)
        {
            var table = new DataTable(name);

            // A name that stands twice gets a number, as Id and Id1, since a table holds each name once.
            for (int i = 0; i < reader.FieldCount; i++)
            {
                var column = reader.GetName(i);
                for (var n = 1; table.Columns.Contains(column); n++)
                    column = reader.GetName(i) + n;

                table.Columns.Add(column, reader.GetFieldType(i));
            }

            var values = new object[reader.FieldCount];
            while (reader.Read())
            {
                reader.GetValues(values);
                table.Rows.Add(values);
            }

            return table;
        }

        /// <summary>Enumerates the rows of the current result set as dynamic objects.</summary>
        /// <param name="reader">Reader positioned before the first row of a result set.</param>
        /// <returns>One dynamic object per row.</returns>
        public static IEnumerable<dynamic> EnumerateReader(this IDataReader reader)
        {
            while (reader.Read())
                yield return reader.RowToDynamic();
        }

        /// <summary>
        /// Copies the current row of a reader into a dynamic object; DBNull becomes null, and a name
        /// that stands twice (a joined <c>SELECT *</c>) keeps its first column, from the first table.
        /// </summary>
        /// <param name="reader">Reader positioned on a row.</param>
        /// <returns>Dynamic object with one member per column.</returns>
        public static ExpandoObject RowToDynamic(this IDataReader reader)
        {
            var result = new ExpandoObject();
            var members = (IDictionary<string, object>)result;

            for (int i = 0; i < reader.FieldCount; i++)
                if (!members.ContainsKey(reader.GetName(i)))
                    members[reader.GetName(i)] = reader.IsDBNull(i) ? null : reader.GetValue(i);

            return result;
        }

        /// <summary>Maps a row or object onto a new instance of a type through the type's map.</summary>
        /// <param name="source">Row or object to copy from.</param>
        /// <param name="type">Type to create.</param>
        /// <returns>The new instance.</returns>
        public static object Map(this object source, Type type)
        {
            var mapper = DynamicMapperCache.GetMapper(type);
            if (mapper == null)
                throw new InvalidOperationException($"Cant map onto unmapable type ({type.FullName}).");

            return mapper.Map(source, mapper.Creator());
        }

        /// <summary>Gets the value stored under a key.</summary>
        /// <typeparam name="TKey">Key type.</typeparam>
        /// <typeparam name="TValue">Value type.</typeparam>
        /// <param name="dictionary">Dictionary to read.</param>
        /// <param name="key">Key to look for.</param>
        /// <returns>The value, or the default value when the key is missing.</returns>
        public static TValue TryGetValue<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
        {
            return dictionary.TryGetValue(key, out var value) ? value : default;
        }
    }
}

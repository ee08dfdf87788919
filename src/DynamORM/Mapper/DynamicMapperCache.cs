using System.Collections.Concurrent;

namespace DynamORM.Mapper
{
    /// <summary>Cache of type maps.</summary>
    public static class DynamicMapperCache
    {
        private static readonly ConcurrentDictionary<Type, DynamicTypeMap> _cache = new ConcurrentDictionary<Type, DynamicTypeMap>();

        /// <summary>Gets the map of a type.</summary>
        /// <param name="type">Type to map.</param>
        /// <returns>The type map, or null for a type that cannot be a table (primitives, string, enums, value types).</returns>
        public static DynamicTypeMap GetMapper(Type type)
        {
            if (type == null || type.IsValueType || type == typeof(string))
                return null;

            return _cache.GetOrAdd(type, x => new DynamicTypeMap(x));
        }
    }
}

using System.Globalization;

namespace DynamORM.Helpers
{
    /// <summary>Casts values read from a database onto .NET types.</summary>
    public static class DynamicCast
    {
        /// <summary>Gets the default value of a type.</summary>
        /// <param name="type">The type.</param>
        /// <returns>Null for reference and nullable types, else the zero value.</returns>
        public static object GetDefaultValue(Type type)
        {
            return type.IsValueType ? Activator.CreateInstance(type) : null;
        }

        /// <summary>Casts a value onto a type.</summary>
        /// <param name="type">Target type.</param>
        /// <param name="value">Value to cast; null and DBNull give the default value.</param>
        /// <returns>The cast value.</returns>
        public static object CastObject(Type type, object value)
        {
            if (value == null || value == DBNull.Value)
                return GetDefaultValue(type);

            var target = Nullable.GetUnderlyingType(type) ?? type;
            if (target.IsInstanceOfType(value))
                return value;

            if (target.IsEnum)
                return value is string name ? Enum.Parse(target, name, true) : Enum.ToObject(target, value);

            if (target == typeof(Guid))
                return value is byte[] bytes ? new Guid(bytes) : Guid.Parse(value.ToString());

            return Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
        }
    }
}

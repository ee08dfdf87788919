using System.Reflection;
using DynamORM.Helpers;

namespace DynamORM.Mapper.Implementation
{
    /// <summary>Reads and writes one mapped property.</summary>
    internal class DynamicPropertyInvoker
    {
        /// <summary>Initializes a new instance of the <see cref="DynamicPropertyInvoker"/> class.</summary>
        /// <param name="property">Mapped property.</param>
        /// <param name="column">Column name.</param>
        public DynamicPropertyInvoker(PropertyInfo property, string column)
        {
            Property = property;
            Column = column;
        }

        /// <summary>Gets the mapped property.</summary>
        public PropertyInfo Property { get; private set; }

        /// <summary>Gets the column name.</summary>
        public string Column { get; private set; }

        /// <summary>Gets the property value of an object.</summary>
        /// <param name="instance">Object to read.</param>
        /// <returns>Property value.</returns>
        public object Get(object instance)
        {
            return Property.GetValue(instance);
        }

        /// <summary>Sets the property value of an object, cast to the property type.</summary>
        /// <param name="instance">Object to write.</param>
        /// <param name="value">New value.</param>
        public void Set(object instance, object value)
        {
            Property.SetValue(instance, DynamicCast.CastObject(Property.PropertyType, value));
        }
    }
}

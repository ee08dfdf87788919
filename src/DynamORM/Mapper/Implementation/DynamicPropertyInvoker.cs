using System.Reflection;
using DynamORM.Helpers;

namespace DynamORM.Mapper.Implementation
{
    /// <summary>Writes one mapped property.</summary>
    internal class DynamicPropertyInvoker
    {
        /// <summary>Initializes a new instance of the <see cref="DynamicPropertyInvoker"/> class.</summary>
        /// <param name="property">Mapped property.</param>
        public DynamicPropertyInvoker(PropertyInfo property)
        {
            Property = property;
        }

        /// <summary>Gets the mapped property.</summary>
        public PropertyInfo Property { get; private set; }

        /// <summary>Sets the property value of an object, cast to the property type.</summary>
        /// <param name="instance">Object to write.</param>
        /// <param name="value">New value.</param>
        public void Set(object instance, object value)
        {
            Property.SetValue(instance, DynamicCast.CastObject(Property.PropertyType, value));
        }
    }
}

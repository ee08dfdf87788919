using System.Data;

namespace DynamORM.Mapper
{
    /// <summary>Sets the direction and name of a stored procedure parameter.</summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class ProcedureParameterAttribute : Attribute
    {
        /// <summary>Initializes a new instance of the <see cref="ProcedureParameterAttribute"/> class.</summary>
        /// <param name="direction">Parameter direction.</param>
        public ProcedureParameterAttribute(ParameterDirection direction)
        {
            Direction = direction;
        }

        /// <summary>Gets the parameter direction.</summary>
        public ParameterDirection Direction { get; private set; }

        /// <summary>Gets or sets the parameter name; the property name when not set.</summary>
        public string Name { get; set; }
    }
}

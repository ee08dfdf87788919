using System.Data;

namespace DynamORM.Objects
{
    /// <summary>Marks an object whose properties are the parameters of a stored procedure.</summary>
    public interface IProcedureParameters
    {
    }

    /// <summary>Marks procedure parameters whose call returns a <typeparamref name="T"/>.</summary>
    /// <typeparam name="T">Result type of the procedure call.</typeparam>
    public interface IProcedureParameters<T> : IProcedureParameters
    {
    }

    /// <summary>A procedure result type that reads the result sets itself.</summary>
    public interface IProcedureResultReader
    {
        /// <summary>Reads the result sets of the procedure.</summary>
        /// <param name="reader">Reader over the result sets.</param>
        void ReadResults(IDataReader reader);
    }
}

using System.Data;
using DynamORM.Helpers;

namespace DynamORM.Builders
{
    /// <summary>Base interface of the query builders.</summary>
    public interface IDynamicQueryBuilder : IExtendedDisposable
    {
        /// <summary>Gets parent database.</summary>
        DynamicDatabase Database { get; }

        /// <summary>Gets list affected tables.</summary>
        IList<ITableInfo> Tables { get; }

        /// <summary>Gets list of query parameters.</summary>
        IDictionary<string, IParameter> Parameters { get; }

        /// <summary>Gets or sets value indicating that builder should works in virtual test mode.</summary>
        bool VirtualMode { get; set; }

        /// <summary>Gets indicator that underlying database type supports schemas.</summary>
        bool SupportSchema { get; }

        /// <summary>Gets or sets the functions run for each parameter as it is created.</summary>
        List<Action<IParameter>> OnCreateTemporaryParameter { get; set; }

        /// <summary>Gets or sets the functions run for each command parameter as it is added to a command.</summary>
        List<Action<IParameter, IDbDataParameter>> OnCreateParameter { get; set; }

        /// <summary>Fills parameters and text for command provided by argument.</summary>
        /// <param name="command">Command to fill.</param>
        /// <returns>Returns filled command.</returns>
        IDbCommand FillCommand(IDbCommand command);

        /// <summary>Gets string representation of the SQL query.</summary>
        /// <returns>The SQL query.</returns>
        string CommandText();
    }
}

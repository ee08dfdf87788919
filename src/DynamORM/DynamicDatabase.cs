using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Reflection;
using DynamORM.Builders;
using DynamORM.Builders.Implementation;
using DynamORM.Helpers;
using DynamORM.Mapper;

namespace DynamORM
{
    /// <summary>Database over an ADO.NET provider: the start of every query.</summary>
    public class DynamicDatabase : IExtendedDisposable
    {
        private readonly DbProviderFactory _provider;
        private readonly string _connectionString;
        private IDbConnection _connection;

        /// <summary>Initializes a new instance of the <see cref="DynamicDatabase"/> class.</summary>
        /// <param name="provider">ADO.NET provider factory.</param>
        /// <param name="connectionString">Connection string.</param>
        /// <param name="options">Database options.</param>
        public DynamicDatabase(DbProviderFactory provider, string connectionString, DynamicDatabaseOptions options)
        {
            _provider = provider ?? throw new ArgumentNullException(nameof(provider));
            Options = options;
            LeftDecorator = RightDecorator = "\"";

            var builder = provider.CreateConnectionStringBuilder();
            if (builder != null)
            {
                builder.ConnectionString = connectionString;
                builder["Pooling"] = (options & DynamicDatabaseOptions.ConnectionPooling) != 0;
                connectionString = builder.ConnectionString;
            }

            _connectionString = connectionString;
        }

        /// <summary>Gets the database options.</summary>
        public DynamicDatabaseOptions Options { get; private set; }

        /// <summary>Gets or sets the text put before a decorated name.</summary>
        public string LeftDecorator { get; set; }

        /// <summary>Gets or sets the text put after a decorated name.</summary>
        public string RightDecorator { get; set; }

        /// <summary>Gets a value indicating whether this instance has been disposed.</summary>
        public bool IsDisposed { get; private set; }

        /// <summary>Decorates a table, column or alias name; <c>*</c> is never decorated.</summary>
        /// <param name="name">Name to decorate.</param>
        /// <returns>Decorated name.</returns>
        public string DecorateName(string name)
        {
            return name == "*" ? name : LeftDecorator + name + RightDecorator;
        }

        /// <summary>Starts a select query.</summary>
        /// <param name="fn">The first table to select from.</param>
        /// <param name="func">Optional additional tables to select from.</param>
        /// <returns>The select query builder.</returns>
        public IDynamicSelectQueryBuilder From(Func<dynamic, dynamic> fn, params Func<dynamic, dynamic>[] func)
        {
            return new DynamicSelectQueryBuilder(this).From(fn, func);
        }

        /// <summary>Starts a typed select query.</summary>
        /// <typeparam name="T">Mapped table type.</typeparam>
        /// <param name="alias">Table alias.</param>
        /// <param name="noLock">Place nolock hint.</param>
        /// <returns>The typed select query builder.</returns>
        public IDynamicTypedSelectQueryBuilder<T> From<T>(string alias = null, bool noLock = false)
        {
            return new DynamicTypedSelectQueryBuilder<T>(this, alias, noLock);
        }

        /// <summary>Starts a typed scope select query, whose joins widen the scope.</summary>
        /// <typeparam name="T">Mapped table type.</typeparam>
        /// <param name="alias">Table alias.</param>
        /// <param name="noLock">Place nolock hint.</param>
        /// <returns>The typed scope select query builder.</returns>
        public IDynamicTypedSelectScopeQueryBuilder<T> FromScope<T>(string alias = "t1", bool noLock = false)
        {
            return new DynamicTypedSelectScopeQueryBuilder<T>(new DynamicTypedSelectQueryBuilder<T>(this, alias, noLock), alias);
        }

        /// <summary>Starts an insert query.</summary>
        /// <param name="table">Table name, may be <c>owner.table</c>.</param>
        /// <returns>The insert query builder.</returns>
        public IDynamicInsertQueryBuilder Insert(string table)
        {
            return new DynamicInsertQueryBuilder(this, table, null);
        }

        /// <summary>Starts a typed insert query.</summary>
        /// <typeparam name="T">Mapped table type.</typeparam>
        /// <returns>The typed insert query builder.</returns>
        public IDynamicTypedInsertQueryBuilder<T> Insert<T>()
        {
            return new DynamicTypedInsertQueryBuilder<T>(this);
        }

        /// <summary>Starts a delete query.</summary>
        /// <param name="table">Table name, may be <c>owner.table</c>.</param>
        /// <returns>The delete query builder.</returns>
        public IDynamicDeleteQueryBuilder Delete(string table)
        {
            return new DynamicDeleteQueryBuilder(this, table, null);
        }

        /// <summary>Starts a typed delete query.</summary>
        /// <typeparam name="T">Mapped table type.</typeparam>
        /// <returns>The typed delete query builder.</returns>
        public IDynamicTypedDeleteQueryBuilder<T> Delete<T>()
        {
            return new DynamicTypedDeleteQueryBuilder<T>(this);
        }

        /// <summary>Calls a stored procedure.</summary>
        /// <param name="name">Procedure name.</param>
        /// <param name="args">Object whose public readable properties are the parameters.</param>
        /// <returns>
        /// The bound result where <paramref name="args"/> declares a result type, else the main
        /// result, or a dynamic object of the output values where there are any.
        /// </returns>
        public object Procedure(string name, object args = null)
        {
            if ((Options & DynamicDatabaseOptions.SupportStoredProcedures) == 0)
                throw new NotSupportedException("Database does not support stored procedures.");

            var resultType = args != null && DynamicProcedureResultBinder.IsProcedureContract(args)
                ? DynamicProcedureResultBinder.GetDeclaredResultType(args) : null;
            var readResults = (Options & DynamicDatabaseOptions.SupportStoredProceduresResult) != 0;
            var bindResults = DynamicProcedureResultBinder.HasDeclaredResultBinding(resultType);

            if (!readResults && bindResults)
                throw new NotSupportedException("Database does not support reading stored procedure results.");

            object mainResult = null;
            object existing = null;
            var outputs = new Dictionary<string, object>();

            Execute(command => FillProcedure(command, name, args), command =>
            {
                if (!readResults)
                    mainResult = command.ExecuteNonQuery();
                else if (bindResults)
                {
                    using (var reader = command.ExecuteReader())
                        existing = DynamicProcedureResultBinder.ReadDeclaredResult(resultType, reader);
                }
                else
                    mainResult = command.ExecuteScalar();

                foreach (IDbDataParameter parameter in command.Parameters)
                    if (parameter.Direction != ParameterDirection.Input)
                        outputs[parameter.ParameterName] = parameter.Value;

                return 0;
            });

            if (resultType == null && outputs.Count == 0)
                return mainResult;

            return DynamicProcedureResultBinder.BindPayload(resultType, name, mainResult, outputs, existing);
        }

        /// <summary>Closes the shared connection.</summary>
        public void Dispose()
        {
            _connection?.Dispose();
            _connection = null;
            IsDisposed = true;
        }

        /// <summary>Runs a command filled by a query builder.</summary>
        internal TResult Execute<TResult>(IDynamicQueryBuilder builder, Func<IDbCommand, TResult> run)
        {
            return Execute(command => builder.FillCommand(command), run);
        }

        /// <summary>Runs a command on the shared connection, or on one of its own.</summary>
        internal TResult Execute<TResult>(Action<IDbCommand> fill, Func<IDbCommand, TResult> run)
        {
            var connection = Open();
            try
            {
                using (var command = connection.CreateCommand())
                {
                    fill(command);

                    if ((Options & DynamicDatabaseOptions.DumpCommands) != 0)
                    {
                        // Trace writes to the same listeners as Debug, and is not compiled out of a release build.
                        Trace.WriteLine(command.CommandText);
                        foreach (IDbDataParameter parameter in command.Parameters)
                            Trace.WriteLine($"  {parameter.ParameterName} = {parameter.Value}");
                    }

                    return run(command);
                }
            }
            finally
            {
                if (connection != _connection)
                    connection.Dispose();
            }
        }

        private IDbConnection Open()
        {
            if (_connection != null)
                return _connection;

            var connection = _provider.CreateConnection();
            connection.ConnectionString = _connectionString;
            connection.Open();

            if ((Options & DynamicDatabaseOptions.SingleConnection) != 0)
                _connection = connection;

            return connection;
        }

        private static void FillProcedure(IDbCommand command, string name, object args)
        {
            command.CommandType = CommandType.StoredProcedure;
            command.CommandText = name;

            if (args == null)
                return;

            foreach (var property in args.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                if (!property.CanRead || property.GetIndexParameters().Length > 0)
                    continue;

                var attribute = property.GetCustomAttribute<ProcedureParameterAttribute>(true);
                var parameter = command.CreateParameter();
                parameter.ParameterName = attribute?.Name ?? property.Name;
                parameter.Direction = attribute?.Direction ?? ParameterDirection.Input;
                parameter.Value = property.GetValue(args) ?? DBNull.Value;
                command.Parameters.Add(parameter);
            }
        }
    }
}

/*
 * Calls stored procedures through MySqlConnector and checks how their results come back. Result
 * classes bind result sets by index with ProcedureResult, output parameters fill members of the
 * same name, and a reader class can read the results itself. Untyped calls return either the first
 * value or the outputs. The lazy Connection creates the schema, seed rows and procedures once, the
 * first time a test opens a database.
 */
using System.Data;
using DynamORM;
using DynamORM.Mapper;
using DynamORM.Objects;
using MySqlConnector;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>
    /// Filled from sp_report: set 0 maps rows to User, set 1 takes its first column as an array,
    /// set 2 gives one value chosen by column name, set 3 becomes a DataTable and set 4 a byte
    /// array.
    /// </summary>
    public class ReportResult
    {
        [ProcedureResult(0)]
        public List<User> Users { get; set; }

        [ProcedureResult(1)]
        public double[] Totals { get; set; }

        /// <summary>
        /// ColumnName picks top and skips the first column, other.
        /// </summary>
        [ProcedureResult(2, ColumnName = "top")]
        public double Top { get; set; }

        /// <summary>
        /// Name becomes the DataTable's TableName.
        /// </summary>
        [ProcedureResult(3, Name = "orders")]
        public DataTable Orders { get; set; }

        [ProcedureResult(4)]
        public byte[] Data { get; set; }

        /// <summary>
        /// Has no attribute and is filled from the output parameter UserCount.
        /// </summary>
        public int UserCount { get; set; }
    }

    public class ReportArgs : IProcedureParameters<ReportResult>
    {
        public double MinTotal { get; set; }

        /// <summary>
        /// An output: after the call its value lands on ReportResult.UserCount.
        /// </summary>
        [ProcedureParameter(ParameterDirection.Output)]
        public int UserCount { get; set; }
    }

    public class CountResult
    {
        /// <summary>
        /// Index -1 receives the procedure's scalar: the count of orders above MinTotal 10, which
        /// is 2 (15 and 30).
        /// </summary>
        [ProcedureResult(-1)]
        public long Count { get; set; }

        public double MaxTotal { get; set; }
    }

    public class CountArgs : IProcedureParameters<CountResult>
    {
        public double MinTotal { get; set; }

        /// <summary>
        /// Name binds this member to the OUT parameter MaxTotal, whose value then fills
        /// CountResult.MaxTotal.
        /// </summary>
        [ProcedureParameter(ParameterDirection.Output, Name = "MaxTotal")]
        public double Highest { get; set; }
    }

    public class NamesReader : IProcedureResultReader
    {
        public List<string> Names { get; } = new List<string>();

        /// <summary>
        /// Gets the reader and advances it itself, reading only column 0.
        /// </summary>
        public void ReadResults(IDataReader reader)
        {
            while (reader.Read())
                Names.Add(reader.GetString(0));
        }
    }

    public class NamesArgs : IProcedureParameters<NamesReader>
    {
    }

    /// <summary>
    /// Binds two members to result 0, which the call rejects with InvalidOperationException.
    /// </summary>
    public class TwiceBound
    {
        [ProcedureResult(0)]
        public List<User> First { get; set; }

        [ProcedureResult(0)]
        public List<User> Second { get; set; }
    }

    public class TwiceBoundArgs : IProcedureParameters<TwiceBound>
    {
    }

    /// <summary>Stored procedures on the local MariaDB server that test.sh starts.</summary>
    public class ProcedureTests
    {
        /// <summary>
        /// Both flags are needed for calls that return result sets.
        /// </summary>
        private const DynamicDatabaseOptions Procedures = DynamicDatabaseOptions.SupportStoredProcedures | DynamicDatabaseOptions.SupportStoredProceduresResult;

        /// <summary>
        /// Runs once, on first use. It requires MARIADB_TEST_CONNECTION, then drops and recreates
        /// the tables and procedures so each run starts from the same rows.
        /// </summary>
        private static readonly Lazy<string> Connection = new Lazy<string>(() =>
        {
            var connectionString = Environment.GetEnvironmentVariable("MARIADB_TEST_CONNECTION") ??
                throw new InvalidOperationException("MARIADB_TEST_CONNECTION is not set: run the tests with bash test.sh.");

            using var connection = new MySqlConnection(connectionString);
            connection.Open();
            using var command = connection.CreateCommand();
            // Seed totals are 5, 15 and 30, so MinTotal 10 keeps 15 and 30, and the maximum is 30.
            command.CommandText = @"
                DROP TABLE IF EXISTS Users; DROP TABLE IF EXISTS Orders;
                CREATE TABLE Users (Id INT PRIMARY KEY, Name VARCHAR(20));
                CREATE TABLE Orders (Id INT PRIMARY KEY, UserId INT, Total DOUBLE);
                INSERT INTO Users VALUES (1, 'Ann'), (2, 'Bob'), (3, 'Cid');
                INSERT INTO Orders VALUES (1, 1, 5), (2, 1, 15), (3, 2, 30);
                DROP PROCEDURE IF EXISTS sp_report; DROP PROCEDURE IF EXISTS sp_count; DROP PROCEDURE IF EXISTS sp_names;
                CREATE PROCEDURE sp_report(IN MinTotal DOUBLE, OUT UserCount INT)
                BEGIN
                    SELECT Id, Name FROM Users ORDER BY Id;
                    SELECT Total FROM Orders WHERE Total > MinTotal ORDER BY Total;
                    SELECT 'x' AS other, MAX(Total) AS top FROM Orders;
                    SELECT Id, Total, UserId AS Id FROM Orders ORDER BY Orders.Id;
                    SELECT UNHEX('0102') AS data;
                    SELECT COUNT(*) INTO UserCount FROM Users;
                END;
                CREATE PROCEDURE sp_count(IN MinTotal DOUBLE, OUT MaxTotal DOUBLE)
                BEGIN
                    SELECT MAX(Total) INTO MaxTotal FROM Orders;
                    SELECT COUNT(*) FROM Orders WHERE Total > MinTotal;
                END;
                CREATE PROCEDURE sp_names() SELECT Name FROM Users ORDER BY Id;";
            command.ExecuteNonQuery();
            return connectionString;
        });

        /// <summary>
        /// Backticks quote names in MariaDB.
        /// </summary>
        private static DynamicDatabase Open(DynamicDatabaseOptions options = Procedures) =>
            new DynamicDatabase(MySqlConnectorFactory.Instance, Connection.Value, options) { LeftDecorator = "`", RightDecorator = "`" };

        [Fact]
        public void ResultSetsAndOutputParameterFillTheResult()
        {
            using var db = Open();

            var result = (ReportResult)db.Procedure("sp_report", new ReportArgs { MinTotal = 10 });

            Assert.Equal(new[] { "Ann", "Bob", "Cid" }, result.Users.Select(x => x.UserName));
            Assert.Equal(new[] { 15.0, 30.0 }, result.Totals);
            Assert.Equal(30.0, result.Top);
            Assert.Equal("orders", result.Orders.TableName);
            // The third column is also named Id and becomes Id1.
            Assert.Equal(new[] { "Id", "Total", "Id1" }, result.Orders.Columns.Cast<DataColumn>().Select(x => x.ColumnName));
            Assert.Equal(new object[] { 1, 5.0, 1, 2, 15.0, 1, 3, 30.0, 2 }, result.Orders.Rows.Cast<DataRow>().SelectMany(x => x.ItemArray));
            Assert.Equal(new byte[] { 1, 2 }, result.Data);
            // The OUT parameter counts three users.
            Assert.Equal(3, result.UserCount);
        }

        [Fact]
        public void ScalarLandsOnTheMainResultMemberBesideTheOutput()
        {
            using var db = Open();

            var result = (CountResult)db.Procedure("sp_count", new CountArgs { MinTotal = 10 });

            Assert.Equal(2, result.Count);
            Assert.Equal(30.0, result.MaxTotal);
        }

        [Fact]
        public void ResultReaderReadsTheResultsItself()
        {
            using var db = Open();

            var result = (NamesReader)db.Procedure("sp_names", new NamesArgs());

            Assert.Equal(new[] { "Ann", "Bob", "Cid" }, result.Names);
        }

        [Fact]
        public void TwoBindingsOnOneIndexThrow()
        {
            using var db = Open();

            Assert.Throws<InvalidOperationException>(() => db.Procedure("sp_names", new TwiceBoundArgs()));
        }

        [Fact]
        public void UntypedCallsReturnTheMainResultOrTheOutputs()
        {
            using var db = Open();

            // With no argument object, the first value of the first result comes back: Ann.
            Assert.Equal("Ann", db.Procedure("sp_names"));

            // UntypedCountArgs does not implement IProcedureParameters, so the outputs come back
            // as a dynamic object.
            dynamic outputs = db.Procedure("sp_count", new UntypedCountArgs { MinTotal = 20 });
            Assert.Equal(30.0, (double)outputs.MaxTotal);
        }

        [Fact]
        public void OptionsGateTheCallAndItsResults()
        {
            using var none = Open(DynamicDatabaseOptions.None);
            // Without SupportStoredProcedures every call throws.
            Assert.Throws<NotSupportedException>(() => none.Procedure("sp_names"));

            using var noResults = Open(DynamicDatabaseOptions.SupportStoredProcedures);
            // Without the results option sp_report is refused, while sp_count still returns its
            // output MaxTotal.
            Assert.Throws<NotSupportedException>(() => noResults.Procedure("sp_report", new ReportArgs()));
            Assert.Equal(30.0, ((CountResult)noResults.Procedure("sp_count", new CountArgs { MinTotal = 10 })).MaxTotal);
        }
    }

    public class UntypedCountArgs
    {
        public double MinTotal { get; set; }

        [ProcedureParameter(ParameterDirection.Output)]
        public double MaxTotal { get; set; }
    }
}

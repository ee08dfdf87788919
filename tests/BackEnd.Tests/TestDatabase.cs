/*
 * Creates a new SQLite database file on each call under a unique temporary name, fills it by
 * running a schema script, and returns a DynamicDatabase on the same connection string, so tests
 * never share rows. The default script gives four users, one of them with a null name, and five
 * orders: user 1 has totals 5, 15 and 25, user 2 has 30, and user 3 has 12.
 */
using DynamORM;
using DynamORM.Mapper;
using Microsoft.Data.Sqlite;

namespace BackEnd.Tests
{
    [Table("Users")]
    public class User
    {
        public long Id { get; set; }

        /// <summary>
        /// Maps UserName to the Name column, so raw dynamic rows expose Name while
        /// Execute&lt;User&gt; fills UserName.
        /// </summary>
        [Column("Name")]
        public string UserName { get; set; }
    }

    [Table("Orders")]
    public class Order
    {
        public long Id { get; set; }

        public long UserId { get; set; }

        public double Total { get; set; }
    }

    /// <summary>A new SQLite database file with users and orders.</summary>
    public static class TestDatabase
    {
        public const string Schema = @"
            CREATE TABLE Users (Id INTEGER PRIMARY KEY, Name TEXT);
            CREATE TABLE Orders (Id INTEGER PRIMARY KEY, UserId INTEGER, Total REAL);
            INSERT INTO Users VALUES (1, 'Ann'), (2, 'Bob'), (3, 'Cid'), (4, NULL);
            INSERT INTO Orders VALUES (1, 1, 5), (2, 1, 15), (3, 1, 25), (4, 2, 30), (5, 3, 12);";

        /// <summary>
        /// The defaults enable only LIMIT/OFFSET, so a caller that wants WITH(NOLOCK) rendered must
        /// also pass SupportNoLock. A schema argument replaces the whole default script, table
        /// creation included.
        /// </summary>
        public static DynamicDatabase Open(DynamicDatabaseOptions options = DynamicDatabaseOptions.SupportLimitOffset, string schema = Schema)
        {
            var connectionString = "Data Source=" + Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
            // The script runs on its own connection, which is closed before the DynamicDatabase is
            // created.
            using (var connection = new SqliteConnection(connectionString))
            {
                connection.Open();
                using var command = connection.CreateCommand();
                command.CommandText = schema;
                command.ExecuteNonQuery();
            }

            return new DynamicDatabase(SqliteFactory.Instance, connectionString, options);
        }
    }
}

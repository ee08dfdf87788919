/*
 * Creates a fresh SQLite database file, makes two tables with plain ADO.NET, then fills and
 * queries them through DynamicDatabase. Typed inserts map the Customer and Order classes onto
 * those tables. A joined select and a grouped scope select read the rows back, and a delete
 * removes the small orders before a last listing. The tables must exist before the first insert.
 */
using DynamORM;
using DynamORM.Mapper;
using Microsoft.Data.Sqlite;

namespace BackEnd.Example
{
    [Table("Customers")]
    public class Customer
    {
        public long Id { get; set; }

        /// <summary>
        /// Maps Name onto the FullName column that the CREATE TABLE below declares, so the two
        /// names must match.
        /// </summary>
        [Column("FullName")]
        public string Name { get; set; }
    }

    [Table("Orders")]
    public class Order
    {
        public long Id { get; set; }

        public long CustomerId { get; set; }

        public double Total { get; set; }
    }

    /// <summary>Creates an SQLite database file, fills it through the library and prints what it reads back.</summary>
    public static class Program
    {
        public static void Main()
        {
            var file = Path.Combine(Path.GetTempPath(), "backend-example.db");
            // Removing an earlier file lets CREATE TABLE and the fixed Ids succeed on every run.
            File.Delete(file);
            var connectionString = "Data Source=" + file;

            using (var connection = new SqliteConnection(connectionString))
            {
                connection.Open();
                using var command = connection.CreateCommand();
                command.CommandText = "CREATE TABLE Customers (Id INTEGER PRIMARY KEY, FullName TEXT);" +
                    "CREATE TABLE Orders (Id INTEGER PRIMARY KEY, CustomerId INTEGER, Total REAL);";
                command.ExecuteNonQuery();
            }

            // SingleConnection is not set, so each query opens and disposes a connection of its
            // own.
            using var db = new DynamicDatabase(SqliteFactory.Instance, connectionString, DynamicDatabaseOptions.SupportLimitOffset);

            db.Insert<Customer>().Insert(new Customer { Id = 1, Name = "Ann" }).Execute();
            db.Insert<Customer>().Insert(new Customer { Id = 2, Name = "Bob" }).Execute();
            db.Insert<Order>().Insert(new Order { Id = 1, CustomerId = 1, Total = 12.5 }).Execute();
            db.Insert<Order>().Insert(new Order { Id = 2, CustomerId = 2, Total = 40 }).Execute();
            db.Insert<Order>().Insert(new Order { Id = 3, CustomerId = 2, Total = 7 }).Execute();

            Console.WriteLine("Customers with an order over 10:");
            // Of the three orders, Ann's 12.5 and Bob's 40 pass the Total filter and Bob's 7 does
            // not, so each customer joins one matching row.
            foreach (var customer in db.From<Customer>("c")
                .Join<Order>((c, o) => o.CustomerId == c.Id, "o")
                .Where(c => c.Name != null)
                .WhereSql<Order>((c, o) => o.Col(x => x.Total).Gt(10))
                .OrderBy(c => c.Id)
                .Execute<Customer>())
                Console.WriteLine($"  {customer.Id} {customer.Name}");

            Console.WriteLine("Order totals per customer:");
            // Grouping by name sums each customer's totals, so Ann has 12.5 and Bob has 40 + 7 =
            // 47. The As aliases become the row members read below.
            foreach (dynamic row in db.FromScope<Customer>()
                .Join<Order>(j => j.Left().OnSql((c, o) => o.Col(x => x.CustomerId).Eq(c.Col(x => x.Id))))
                .SelectSql((c, o) => c.Col(x => x.Name).As("name"), (c, o) => o.Col(x => x.Total).Sum().As("total"))
                .GroupBySql((c, o) => c.Col(x => x.Name))
                .OrderBySql((c, o) => c.Col(x => x.Name))
                .Execute())
                Console.WriteLine($"  {row.name} {row.total}");

            // Only order 3, whose total is 7, is under 10.
            var deleted = db.Delete<Order>().Where(o => o.Total < 10).Execute();
            Console.WriteLine($"Deleted {deleted} order under 10; orders left:");
            foreach (var order in db.From<Order>().OrderBy(o => o.Id).Execute<Order>())
                Console.WriteLine($"  {order.Id} customer {order.CustomerId} total {order.Total}");
        }
    }
}

/*
 * Exercises the untyped select builder against TestDatabase. It covers a joined, filtered, grouped
 * and limited query read through every execution path, scalar conversion with defaults, each form
 * Where accepts, and how select lists render. It also checks how database options change the SQL
 * for TOP, FIRST/SKIP, schemas and NOLOCK or reject what is unsupported. The remaining tests cover
 * parameter hooks, virtual mode, connection sharing and command dumping. Expected values rest on
 * the seeded users Ann, Bob, Cid and one with a null name, with Ids 1 to 4.
 */
using System.Data;
using System.Diagnostics;
using DynamORM;
using DynamORM.Builders;
using DynamORM.Mapper;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>
    /// Read target for Execute&lt;NameTotal&gt;. The test expects the aliased sum column total to
    /// fill Total, so member matching here does not depend on letter case.
    /// </summary>
    public class NameTotal
    {
        public string Name { get; set; }

        public double Total { get; set; }
    }

    /// <summary>
    /// The Column attribute maps UserName to the Name column, which is how the Where call with a
    /// NameFilter and true finds Bob.
    /// </summary>
    public class NameFilter
    {
        [Column("Name")]
        public string UserName { get; set; }
    }

    public class DynamicSelectTests
    {
        private static IDynamicSelectQueryBuilder TotalsQuery(DynamicDatabase db) => db.From(x => x.Users.As(x.u))
            .Join(x => x.Orders.As(x.o).Left().On(x.o.UserId == x.u.Id))
            .Where(x => x.u.Name != null && x.o.Total > 10)
            .Select(x => x.u.Name, x => x.Sum(x.o.Total).As(x.total))
            .GroupBy(x => x.u.Name)
            .Having(x => x.Sum(x.o.Total) > 20)
            .OrderBy(x => x.u.Name.Desc())
            .Limit(2);

        [Fact]
        public void JoinedGroupedQueryReturnsTheRightRows()
        {
            using var db = TestDatabase.Open();
            // One query object is run several times below, and every run is expected to give the
            // same two rows, Bob then Ann, from the descending name order.
            var query = TotalsQuery(db);

            var rows = query.Execute().Cast<dynamic>().Select(x => $"{x.Name}:{x.total}").ToList();
            Assert.Equal(new[] { "Bob:30", "Ann:40" }, rows);
            // Scalar yields the first column of the first row, which is Bob's name because of the
            // descending order.
            Assert.Equal("Bob", query.Scalar());
            Assert.Equal(new[] { "Bob", "Ann" }, query.Execute<NameTotal>().Select(x => x.Name));
            Assert.Equal(new[] { 30.0, 40.0 }, query.Execute<NameTotal>().Select(x => x.Total));

            var read = new List<string>();
            // The callback receives the reader and must advance it itself; column 0 is the name.
            query.ExecuteDataReader(reader => { while (reader.Read()) read.Add(reader.GetString(0)); });
            Assert.Equal(new[] { "Bob", "Ann" }, read);
            Assert.Matches(@"> @p0\).* > @p1 .*LIMIT @p2$", query.CommandText());
        }

        [Fact]
        public void ScalarAsCastsOrGivesTheDefault()
        {
            using var db = TestDatabase.Open();

            Assert.Equal(4, db.From(x => x.Users).Select(x => x.Count(x.Id)).ScalarAs<int>());
            // User 4's name is null, so ScalarAs returns the supplied default -1.
            Assert.Equal(-1, db.From(x => x.Users).Select(x => x.Name).Where(x => x.Id == 4).ScalarAs(-1));
            // Ann cannot be converted to int, so the default -2 comes back instead of an
            // exception.
            Assert.Equal(-2, db.From(x => x.Users).Select(x => x.Name).Where(x => x.Id == 1).ScalarAs(-2));
        }

        [Fact]
        public void WhereFormsFilterRows()
        {
            using var db = TestDatabase.Open();
            // Selects Id in ascending order, so the helper returns the smallest matching Id as a
            // long.
            long Id(IDynamicSelectQueryBuilder query) => query.Select(x => x.Id).OrderBy(x => x.Id).ScalarAs<long>();

            Assert.Equal(2, Id(db.From(x => x.Users).Where(new DynamicColumn("Users.Name", DynamicColumn.CompareOperator.Eq, "Bob"))));
            // Only 3 and 4 pass Id >= 3, and Not with null drops 4, whose name is null.
            Assert.Equal(3, Id(db.From(x => x.Users).Where("Id", DynamicColumn.CompareOperator.Gte, 3).Where("Name", DynamicColumn.CompareOperator.Not, null)));
            Assert.Equal(4, Id(db.From(x => x.Users).Where("Name", null)));
            Assert.Equal(4, Id(db.From(x => x.Users).Where(x => x.Name == null)));
            // Matches Ann (Id 1) and, through the negated comparison, Id 4; the helper keeps 1.
            Assert.Equal(1, Id(db.From(x => x.Users).Where(x => x.Name == "Ann" || !(x.Id <= 3))));
            // For Id 3, (3 + 1) * 2 / 4 - 1 = 1 and the name Cid differs from Bob, so 3 is
            // returned; here & is read as a logical AND.
            Assert.Equal(3, Id(db.From(x => x.Users).Where(x => (x.Id + 1) * 2 / 4 - 1 == 1 & x.Name != "Bob")));
            Assert.Equal(3, Id(db.From(x => x.Users).Where(new { Name = "Cid" })));
            Assert.Equal(2, Id(db.From(x => x.Users).Where(new NameFilter { UserName = "Bob" }, true)));
            Assert.Equal(2, Id(db.From(x => x.dbo.Users.As("u")).Where("u.Id", 2)));
            // Having is called before GroupBy and still applies: Id 1 is the only group below 2.
            Assert.Equal(1, Id(db.From(x => x.Users).Having(x => x.Id < 2).GroupBy(x => x.Id)));
        }

        [Fact]
        public void SelectListsRenderColumnsOnce()
        {
            using var db = TestDatabase.Open();

            // The repeated u.Name is rendered once, while u.*, *, the added u.Id and the aliased
            // u.Name stay as separate items.
            var sql = db.From(x => x.Users.As(x.u)).Select(x => x.u.Name, x => x.u.Name, x => x.u.All(), x => x.All())
                .SelectColumn("u.Id").SelectColumn(new DynamicColumn("u.Name") { Alias = "n" }).Distinct().CommandText();
            Assert.Equal("SELECT DISTINCT \"u\".\"Name\", \"u\".*, *, \"u\".\"Id\", \"u\".\"Name\" AS \"n\" FROM \"Users\" AS \"u\"", sql);

            // Groups sort Cid, Bob, Ann and then the null name. Offset(1) drops Cid and Limit(2)
            // keeps Bob and Ann, which are read back through the alias n.
            var names = db.From(x => x.Users).SelectColumn(new DynamicColumn("Name") { Alias = "n" })
                .GroupByColumn("Name").OrderByColumn(new DynamicColumn("Name") { Descending = true }).Limit(2).Offset(1)
                .Execute().Select(x => (string)((dynamic)x).n);
            Assert.Equal(new[] { "Bob", "Ann" }, names);
            // With no select items the list renders as *.
            Assert.Equal("SELECT * FROM \"Users\"", db.From(x => x.Users).CommandText());
        }

        [Fact]
        public void OptionsDecideTopSkipOwnerAndNoLock()
        {
            using var top = TestDatabase.Open(DynamicDatabaseOptions.SupportTop | DynamicDatabaseOptions.SupportSchema | DynamicDatabaseOptions.SupportNoLock);
            // DISTINCT is placed before TOP, the dbo schema is kept, and every NoLock table gets
            // WITH(NOLOCK).
            Assert.Equal("SELECT DISTINCT TOP (@p0) * FROM \"dbo\".\"Users\" AS \"u\" WITH(NOLOCK) INNER JOIN \"Orders\" WITH(NOLOCK) ON \"Orders\".\"UserId\" = \"u\".\"Id\"",
                top.From(x => x.dbo.Users.As(x.u).NoLock()).Join(x => x.Orders.NoLock().Inner().On(x.Orders.UserId == x.u.Id)).Top(1).Distinct().CommandText());
            // These options give TOP but no offset, so Offset throws at once rather than when the
            // query runs.
            Assert.Throws<NotSupportedException>(() => top.From(x => x.Users).Offset(1));

            using var firstSkip = TestDatabase.Open(DynamicDatabaseOptions.SupportFirstSkip);
            // FIRST and SKIP come before DISTINCT. Without the schema and NoLock options, dbo and
            // NOLOCK are left out, and Type writes its join text as given.
            Assert.Equal("SELECT FIRST @p0 SKIP @p1 DISTINCT * FROM \"Users\" AS \"u\" FULL OUTER JOIN \"Orders\" ON \"Orders\".\"UserId\" = \"u\".\"Id\"",
                firstSkip.From(x => x.dbo.Users.As(x.u).NoLock()).Join(x => x.Orders.Type("FULL OUTER JOIN").On(x.Orders.UserId == x.u.Id)).Limit(1).Offset(2).Distinct().CommandText());

            using var none = TestDatabase.Open(DynamicDatabaseOptions.None);
            Assert.Throws<NotSupportedException>(() => none.From(x => x.Users).Limit(1));
            // With no options Limit is refused, and an unknown table method throws while the From
            // lambda is read.
            Assert.Throws<NotSupportedException>(() => none.From(x => x.Users.Unknown()));
        }

        [Fact]
        public void ParameterHooksRunAsParametersAreMadeAndAdded()
        {
            using var db = TestDatabase.Open();
            var made = new List<string>();
            var added = new List<string>();
            var query = db.From(x => x.Users);
            // The temporary-parameter hook fires while Where builds the query; OnCreateParameter
            // fires only when a command is made, and can change the DbParameter.
            query.OnCreateTemporaryParameter.Add(p => made.Add(p.Name + "=" + p.Value));
            query.OnCreateParameter.Add((p, dbParameter) => { added.Add(p.Name); dbParameter.DbType = DbType.String; });

            query.Where(x => x.Name == "Ann" || x.Name == "Bob");
            Assert.Equal(new[] { "@p0=Ann", "@p1=Bob" }, made);
            Assert.Empty(added);

            // Ann and Bob match, so two rows; only now are the command parameters created and the
            // second hook called.
            Assert.Equal(2, query.Execute().Count());
            Assert.Equal(new[] { "@p0", "@p1" }, added);
            // Parameters are keyed by name in the order they were made.
            Assert.Equal(new[] { "@p0", "@p1" }, query.Parameters.Keys);
            Assert.Equal("Users", query.Tables.Single().Name);
        }

        [Fact]
        public void VirtualModeSendsNothing()
        {
            using var db = TestDatabase.Open();
            var query = db.From(x => x.Missing).Where(x => x.Id == 1);
            // In virtual mode nothing is sent, so the Missing table is never queried.
            query.VirtualMode = true;

            Assert.Empty(query.Execute());
            Assert.Null(query.Scalar());
            Assert.Equal(7, query.ScalarAs(7));
            // The reader callback is not invoked, since it would throw if it were.
            query.ExecuteDataReader(reader => throw new InvalidOperationException());
            Assert.Equal("SELECT * FROM \"Missing\" WHERE \"Id\" = @p0", query.CommandText());
        }

        [Fact]
        public void SingleConnectionAndPoolingReuseTheConnection()
        {
            using var shared = TestDatabase.Open(DynamicDatabaseOptions.SingleConnection);
            shared.Insert("Users").Insert("Name", "Dan").Execute();
            // The new row gets Id 5 after the four seeded ones, and last_insert_rowid sees it
            // because both commands share one connection.
            Assert.Equal(5L, shared.From(x => x.Users).Select(x => x.last_insert_rowid()).Scalar());

            using var pooled = TestDatabase.Open(DynamicDatabaseOptions.ConnectionPooling);
            pooled.Insert("Users").Insert("Name", "Dan").Execute();
            Assert.Equal(5L, pooled.From(x => x.Users).Select(x => x.last_insert_rowid()).Scalar());

            using var own = TestDatabase.Open(DynamicDatabaseOptions.None);
            own.Insert("Users").Insert("Name", "Dan").Execute();
            // Here each command uses its own connection, so last_insert_rowid on the fresh one is
            // 0.
            Assert.Equal(0L, own.From(x => x.Users).Select(x => x.last_insert_rowid()).Scalar());
        }

        [Fact]
        public void DumpCommandsWritesTextAndValues()
        {
            using var db = TestDatabase.Open(DynamicDatabaseOptions.DumpCommands);
            using var writer = new StringWriter();
            var listener = new TextWriterTraceListener(writer);
            Trace.Listeners.Add(listener);
            try
            {
                db.From(x => x.Users).Where(x => x.Name == "Ann").Execute();
            }
            finally
            {
                // Removed in finally so the listener does not outlive the test even if Execute
                // fails.
                Trace.Listeners.Remove(listener);
            }

            // Flushed before the written text is read.
            listener.Flush();
            Assert.Contains("SELECT * FROM \"Users\" WHERE \"Name\" = @p0", writer.ToString());
            Assert.Contains("@p0 = Ann", writer.ToString());
        }
    }
}

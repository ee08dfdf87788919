/*
 * Checks the scope-style select builder, where each Join adds one typed table context. Every later
 * WhereSql, SelectSql, GroupBySql, HavingSql and OrderBySql lambda receives all tables joined so
 * far in join order, with the newest last. One test chains sixteen self-joins of a numbered table.
 * Others group and order a three-table join of users and orders, pass ordinary select-builder
 * calls through the scope, and reject a missing or null join specification. Each test opens its
 * own fresh database from TestDatabase, and every expected value is worked out from that
 * database's fixed rows.
 */
using DynamORM;
using DynamORM.Mapper;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>
    /// Maps rows of Steps, where every Id k has Next = k + 1, so following Next from one row
    /// reaches the row with the next Id.
    /// </summary>
    [Table("Steps")]
    public class Step
    {
        public long Id { get; set; }

        public long Next { get; set; }
    }

    public class ScopeSelectTests
    {
        /// <summary>
        /// The recursive CTE counts i from 1 while i is below 20, so Steps holds Ids 1 to 20 with
        /// Next = Id + 1, for example (16, 17).
        /// </summary>
        private const string Steps = @"
            CREATE TABLE Steps (Id INTEGER PRIMARY KEY, Next INTEGER);
            WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < 20) INSERT INTO Steps SELECT i, i + 1 FROM n;";

        /// <summary>
        /// Table k of the chain, aliased tk by default, keeps only Id &lt;= k and is joined on
        /// tk.Id = t(k-1).Next. So t1 can only be row 1, t2 row 2, and so on up to t16 = row 16.
        /// Grouping by every Id leaves one joined row per group, so each Count() = 1 holds. The one
        /// surviving row selects c1..c16 = 1..16 and next = t16.Next = 17.
        /// </summary>
        [Fact]
        public void SixteenTableChainReturnsTheRowOfTheLastTable()
        {
            using var db = TestDatabase.Open(schema: Steps);

            // Each stage's lambdas take one more context than the stage before. The discards stand
            // for earlier tables, n for the newest table, and p for the table just before it in
            // the ON clause. The closing WhereSql and SelectSql name all sixteen contexts and add
            // to the per-table clauses.
            var query = db.FromScope<Step>()
                .WhereSql((n) => n.Col(x => x.Id).Lte(1)).SelectSql((n) => n.Col(x => x.Id).As("c1")).GroupBySql((n) => n.Col(x => x.Id))
                .HavingSql((n) => n.Col(x => x.Id).Count().Eq(1)).OrderBySql((n) => n.Col(x => x.Id).Desc())
                .Join<Step>(j => j.OnSql((p, n) => n.Col(x => x.Id).Eq(p.Col(x => x.Next))))
                .WhereSql((_, n) => n.Col(x => x.Id).Lte(2)).SelectSql((_, n) => n.Col(x => x.Id).As("c2")).GroupBySql((_, n) => n.Col(x => x.Id))
                .HavingSql((_, n) => n.Col(x => x.Id).Count().Eq(1)).OrderBySql((_, n) => n.Col(x => x.Id).Desc())
                .Join<Step>(j => j.OnSql((_, p, n) => n.Col(x => x.Id).Eq(p.Col(x => x.Next))))
                .WhereSql((_, _, n) => n.Col(x => x.Id).Lte(3)).SelectSql((_, _, n) => n.Col(x => x.Id).As("c3")).GroupBySql((_, _, n) => n.Col(x => x.Id))
                .HavingSql((_, _, n) => n.Col(x => x.Id).Count().Eq(1)).OrderBySql((_, _, n) => n.Col(x => x.Id).Desc())
                .Join<Step>(j => j.OnSql((_, _, p, n) => n.Col(x => x.Id).Eq(p.Col(x => x.Next))))
                .WhereSql((_, _, _, n) => n.Col(x => x.Id).Lte(4)).SelectSql((_, _, _, n) => n.Col(x => x.Id).As("c4")).GroupBySql((_, _, _, n) => n.Col(x => x.Id))
                .HavingSql((_, _, _, n) => n.Col(x => x.Id).Count().Eq(1)).OrderBySql((_, _, _, n) => n.Col(x => x.Id).Desc())
                .Join<Step>(j => j.OnSql((_, _, _, p, n) => n.Col(x => x.Id).Eq(p.Col(x => x.Next))))
                .WhereSql((_, _, _, _, n) => n.Col(x => x.Id).Lte(5)).SelectSql((_, _, _, _, n) => n.Col(x => x.Id).As("c5")).GroupBySql((_, _, _, _, n) => n.Col(x => x.Id))
                .HavingSql((_, _, _, _, n) => n.Col(x => x.Id).Count().Eq(1)).OrderBySql((_, _, _, _, n) => n.Col(x => x.Id).Desc())
                .Join<Step>(j => j.OnSql((_, _, _, _, p, n) => n.Col(x => x.Id).Eq(p.Col(x => x.Next))))
                .WhereSql((_, _, _, _, _, n) => n.Col(x => x.Id).Lte(6)).SelectSql((_, _, _, _, _, n) => n.Col(x => x.Id).As("c6")).GroupBySql((_, _, _, _, _, n) => n.Col(x => x.Id))
                .HavingSql((_, _, _, _, _, n) => n.Col(x => x.Id).Count().Eq(1)).OrderBySql((_, _, _, _, _, n) => n.Col(x => x.Id).Desc())
                .Join<Step>(j => j.OnSql((_, _, _, _, _, p, n) => n.Col(x => x.Id).Eq(p.Col(x => x.Next))))
                .WhereSql((_, _, _, _, _, _, n) => n.Col(x => x.Id).Lte(7)).SelectSql((_, _, _, _, _, _, n) => n.Col(x => x.Id).As("c7")).GroupBySql((_, _, _, _, _, _, n) => n.Col(x => x.Id))
                .HavingSql((_, _, _, _, _, _, n) => n.Col(x => x.Id).Count().Eq(1)).OrderBySql((_, _, _, _, _, _, n) => n.Col(x => x.Id).Desc())
                .Join<Step>(j => j.OnSql((_, _, _, _, _, _, p, n) => n.Col(x => x.Id).Eq(p.Col(x => x.Next))))
                .WhereSql((_, _, _, _, _, _, _, n) => n.Col(x => x.Id).Lte(8)).SelectSql((_, _, _, _, _, _, _, n) => n.Col(x => x.Id).As("c8")).GroupBySql((_, _, _, _, _, _, _, n) => n.Col(x => x.Id))
                .HavingSql((_, _, _, _, _, _, _, n) => n.Col(x => x.Id).Count().Eq(1)).OrderBySql((_, _, _, _, _, _, _, n) => n.Col(x => x.Id).Desc())
                .Join<Step>(j => j.OnSql((_, _, _, _, _, _, _, p, n) => n.Col(x => x.Id).Eq(p.Col(x => x.Next))))
                .WhereSql((_, _, _, _, _, _, _, _, n) => n.Col(x => x.Id).Lte(9)).SelectSql((_, _, _, _, _, _, _, _, n) => n.Col(x => x.Id).As("c9")).GroupBySql((_, _, _, _, _, _, _, _, n) => n.Col(x => x.Id))
                .HavingSql((_, _, _, _, _, _, _, _, n) => n.Col(x => x.Id).Count().Eq(1)).OrderBySql((_, _, _, _, _, _, _, _, n) => n.Col(x => x.Id).Desc())
                .Join<Step>(j => j.OnSql((_, _, _, _, _, _, _, _, p, n) => n.Col(x => x.Id).Eq(p.Col(x => x.Next))))
                .WhereSql((_, _, _, _, _, _, _, _, _, n) => n.Col(x => x.Id).Lte(10)).SelectSql((_, _, _, _, _, _, _, _, _, n) => n.Col(x => x.Id).As("c10")).GroupBySql((_, _, _, _, _, _, _, _, _, n) => n.Col(x => x.Id))
                .HavingSql((_, _, _, _, _, _, _, _, _, n) => n.Col(x => x.Id).Count().Eq(1)).OrderBySql((_, _, _, _, _, _, _, _, _, n) => n.Col(x => x.Id).Desc())
                .Join<Step>(j => j.OnSql((_, _, _, _, _, _, _, _, _, p, n) => n.Col(x => x.Id).Eq(p.Col(x => x.Next))))
                .WhereSql((_, _, _, _, _, _, _, _, _, _, n) => n.Col(x => x.Id).Lte(11)).SelectSql((_, _, _, _, _, _, _, _, _, _, n) => n.Col(x => x.Id).As("c11")).GroupBySql((_, _, _, _, _, _, _, _, _, _, n) => n.Col(x => x.Id))
                .HavingSql((_, _, _, _, _, _, _, _, _, _, n) => n.Col(x => x.Id).Count().Eq(1)).OrderBySql((_, _, _, _, _, _, _, _, _, _, n) => n.Col(x => x.Id).Desc())
                .Join<Step>(j => j.OnSql((_, _, _, _, _, _, _, _, _, _, p, n) => n.Col(x => x.Id).Eq(p.Col(x => x.Next))))
                .WhereSql((_, _, _, _, _, _, _, _, _, _, _, n) => n.Col(x => x.Id).Lte(12)).SelectSql((_, _, _, _, _, _, _, _, _, _, _, n) => n.Col(x => x.Id).As("c12")).GroupBySql((_, _, _, _, _, _, _, _, _, _, _, n) => n.Col(x => x.Id))
                .HavingSql((_, _, _, _, _, _, _, _, _, _, _, n) => n.Col(x => x.Id).Count().Eq(1)).OrderBySql((_, _, _, _, _, _, _, _, _, _, _, n) => n.Col(x => x.Id).Desc())
                .Join<Step>(j => j.OnSql((_, _, _, _, _, _, _, _, _, _, _, p, n) => n.Col(x => x.Id).Eq(p.Col(x => x.Next))))
                .WhereSql((_, _, _, _, _, _, _, _, _, _, _, _, n) => n.Col(x => x.Id).Lte(13)).SelectSql((_, _, _, _, _, _, _, _, _, _, _, _, n) => n.Col(x => x.Id).As("c13")).GroupBySql((_, _, _, _, _, _, _, _, _, _, _, _, n) => n.Col(x => x.Id))
                .HavingSql((_, _, _, _, _, _, _, _, _, _, _, _, n) => n.Col(x => x.Id).Count().Eq(1)).OrderBySql((_, _, _, _, _, _, _, _, _, _, _, _, n) => n.Col(x => x.Id).Desc())
                .Join<Step>(j => j.OnSql((_, _, _, _, _, _, _, _, _, _, _, _, p, n) => n.Col(x => x.Id).Eq(p.Col(x => x.Next))))
                .WhereSql((_, _, _, _, _, _, _, _, _, _, _, _, _, n) => n.Col(x => x.Id).Lte(14)).SelectSql((_, _, _, _, _, _, _, _, _, _, _, _, _, n) => n.Col(x => x.Id).As("c14")).GroupBySql((_, _, _, _, _, _, _, _, _, _, _, _, _, n) => n.Col(x => x.Id))
                .HavingSql((_, _, _, _, _, _, _, _, _, _, _, _, _, n) => n.Col(x => x.Id).Count().Eq(1)).OrderBySql((_, _, _, _, _, _, _, _, _, _, _, _, _, n) => n.Col(x => x.Id).Desc())
                .Join<Step>(j => j.OnSql((_, _, _, _, _, _, _, _, _, _, _, _, _, p, n) => n.Col(x => x.Id).Eq(p.Col(x => x.Next))))
                .WhereSql((_, _, _, _, _, _, _, _, _, _, _, _, _, _, n) => n.Col(x => x.Id).Lte(15)).SelectSql((_, _, _, _, _, _, _, _, _, _, _, _, _, _, n) => n.Col(x => x.Id).As("c15")).GroupBySql((_, _, _, _, _, _, _, _, _, _, _, _, _, _, n) => n.Col(x => x.Id))
                .HavingSql((_, _, _, _, _, _, _, _, _, _, _, _, _, _, n) => n.Col(x => x.Id).Count().Eq(1)).OrderBySql((_, _, _, _, _, _, _, _, _, _, _, _, _, _, n) => n.Col(x => x.Id).Desc())
                .Join<Step>(j => j.OnSql((_, _, _, _, _, _, _, _, _, _, _, _, _, _, p, n) => n.Col(x => x.Id).Eq(p.Col(x => x.Next))))
                .WhereSql((_, _, _, _, _, _, _, _, _, _, _, _, _, _, _, n) => n.Col(x => x.Id).Lte(16)).SelectSql((_, _, _, _, _, _, _, _, _, _, _, _, _, _, _, n) => n.Col(x => x.Id).As("c16")).GroupBySql((_, _, _, _, _, _, _, _, _, _, _, _, _, _, _, n) => n.Col(x => x.Id))
                .HavingSql((_, _, _, _, _, _, _, _, _, _, _, _, _, _, _, n) => n.Col(x => x.Id).Count().Eq(1)).OrderBySql((_, _, _, _, _, _, _, _, _, _, _, _, _, _, _, n) => n.Col(x => x.Id).Desc())
                .WhereSql((t1, t2, t3, t4, t5, t6, t7, t8, t9, t10, t11, t12, t13, t14, t15, t16) => t1.Col(x => x.Id).Gte(1) & t16.Col(x => x.Id).Gte(16))
                .SelectSql((_, _, _, _, _, _, _, _, _, _, _, _, _, _, _, last) => last.Col(x => x.Next).As("next"));

            // Single fails unless exactly one row comes back, and the dynamic row is read as a
            // dictionary so its values can be compared in column order.
            var row = (IDictionary<string, object>)query.Execute().Single();
            // Values are compared as boxed longs in select order: c1 to c16 hold 1 to 16, then
            // next holds 17.
            Assert.Equal(Enumerable.Range(1, 16).Select(x => (object)(long)x).Append(17L), row.Values);
            // Default aliases run t1 to t16 in join order, and the expected ON text quotes the
            // column but not the alias.
            Assert.Contains(" JOIN \"Steps\" AS \"t16\" ON t16.\"Id\" = t15.\"Next\"", query.CommandText());
        }

        /// <summary>
        /// Ann's orders total 5 + 15 + 25 = 45 and Bob's total 30, so both pass Sum &gt; 20. Cid's
        /// 12 fails, and user 4 has no orders, so its sum is null. The big join matches only orders
        /// over 20, which are order 3 for Ann and order 4 for Bob, so each count is 1. The
        /// descending sum puts Ann first.
        /// </summary>
        [Fact]
        public void ThreeTableChainGroupsFiltersAndOrders()
        {
            using var db = TestDatabase.Open();

            // The second join spells out its type through Type and puts the Total > 20 filter in
            // its raw ON text, so unmatched orders keep their o row and only add a null big.Id,
            // which Count skips. The result rows are read by column name, so they expose Name, the
            // mapped column, rather than UserName.
            var rows = db.FromScope<User>("u")
                .Join<Order>(j => j.As("o").Left().OnRaw("o.UserId = u.Id"))
                .Join<Order>(j => j.As("big").Type(" LEFT OUTER JOIN ").OnRaw("big.Id = o.Id AND big.Total > 20"))
                .SelectSql((u, o, big) => u.Col(x => x.UserName), (u, o, big) => big.Col(x => x.Id).Count().As("big"))
                .GroupBySql((u, o, big) => u.Col(x => x.UserName))
                .HavingSql((u, o, big) => o.Col(x => x.Total).Sum().Gt(20))
                .OrderBySql((u, o, big) => o.Col(x => x.Total).Sum().Desc())
                .Execute()
                .Select(x => (dynamic)x)
                .Select(x => $"{x.Name}:{x.big}");

            Assert.Equal(new[] { "Ann:1", "Bob:1" }, rows);
        }

        /// <summary>
        /// Orders over 10 leave Ann (15, 25), Bob (30) and Cid (12). Name &lt;&gt; 'Cid' drops Cid,
        /// Distinct folds Ann's two rows into one, and ordering by Id with Limit 1 keeps Ann, so
        /// Scalar reads her Id, 1.
        /// </summary>
        [Fact]
        public void ScopeForwardsTheSelectBuilderMembers()
        {
            using var db = TestDatabase.Open();

            // NoLock is requested, but the expected text holds no WITH(NOLOCK), because
            // TestDatabase.Open by default enables only SupportLimitOffset, which is also what
            // lets LIMIT render.
            var scope = db.FromScope<User>().Join<Order>(j => j.Inner().NoLock().OnSql((u, o) => o.Col(x => x.UserId).Eq(u.Col(x => x.Id))));
            // The returned builders are discarded, so these calls must change the scope itself for
            // the later Execute, Scalar and CommandText to see them. The three values become @p0
            // to @p2 in call order, and CompareOperator.Not renders as <>.
            scope.Where(x => x.t2.Total > 10).Where("t1.Name", DynamicColumn.CompareOperator.Not, "Cid").Select(x => x.t1.All()).Distinct().OrderBy(x => x.t1.Id).Limit(1);

            Assert.Equal("Ann", scope.Execute<User>().Single().UserName);
            Assert.Equal(1L, scope.Scalar());
            Assert.Equal("SELECT DISTINCT \"t1\".* FROM \"Users\" AS \"t1\" INNER JOIN \"Orders\" AS \"t2\" ON t2.\"UserId\" = t1.\"Id\"" +
                " WHERE \"t2\".\"Total\" > @p0 AND \"t1\".\"Name\" <> @p1 ORDER BY \"t1\".\"Id\" LIMIT @p2", scope.CommandText());

            // Disposing the scope is checked separately from the database, which its own using
            // statement disposes.
            scope.Dispose();
            Assert.True(scope.IsDisposed);
        }

        /// <summary>
        /// A null specification throws ArgumentNullException, and one that returns null throws
        /// ArgumentException, both on the first Join and on a Join after it.
        /// </summary>
        [Fact]
        public void JoinSpecificationMustBeGivenAndReturned()
        {
            using var db = TestDatabase.Open();

            Assert.Throws<ArgumentNullException>(() => db.FromScope<User>().Join<Order>(null));
            Assert.Throws<ArgumentException>(() => db.FromScope<User>().Join<Order>(j => null));
            Assert.Throws<ArgumentException>(() => db.FromScope<User>().Join<Order>(j => j).Join<Order>(j => null));
        }
    }
}

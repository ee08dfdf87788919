/*
 * Checks the typed select builder. Lambdas over mapped classes render as quoted columns and
 * numbered parameters, and joins come in expression, builder and string-typed forms. The *Sql
 * variants receive column contexts for the root table and for each joined table. Tests compare
 * rendered command text with expected SQL and work out expected results from the TestDatabase
 * rows.
 */
using DynamORM;
using DynamORM.Builders;
using DynamORM.TypedSql;
using Xunit;

namespace BackEnd.Tests
{
    public class TypedSelectTests
    {
        /// <summary>
        /// The inner join keeps only users with orders, and Having keeps sums over 20 (Ann 45, Bob
        /// 30, but not Cid 12). UserName descending puts Bob before Ann, and Execute&lt;User&gt;
        /// maps Name back to UserName.
        /// </summary>
        [Fact]
        public void JoinedTypedQueryReturnsMappedObjects()
        {
            using var db = TestDatabase.Open();

            var users = db.From<User>("u")
                .Join<Order>((u, o) => o.UserId == u.Id, "o")
                .Where(u => u.UserName != null)
                .Select<object>(u => u.Id, u => u.UserName)
                .GroupBy<object>(u => u.Id, u => u.UserName)
                .HavingSql<Order>((u, o) => o.Col(x => x.Total).Sum().Gt(20))
                .OrderBySql(u => u.Col(x => x.UserName).Desc())
                .Execute<User>()
                .ToList();

            Assert.Equal(new[] { "2:Bob", "1:Ann" }, users.Select(x => $"{x.Id}:{x.UserName}"));

            // Bob has exactly one order, so the joined result for Id 2 is a single row.
            var bob = db.From<User>("u").Join<Order>((u, o) => o.UserId == u.Id, "o").Where(u => u.Id == 2).Execute<User>().Single();
            Assert.Equal("2:Bob", $"{bob.Id}:{bob.UserName}");
        }

        [Fact]
        public void ExpressionsRenderColumnsAndParameters()
        {
            using var db = TestDatabase.Open();
            // The captured local becomes parameter @p0 rather than inlined text, and the constant
            // 3 becomes @p1 as a long, matching the long Id.
            var name = "Ann";

            // Ann matches by name, Cid passes NOT (Id < 3), Bob fails both, and user 4 is dropped
            // by IS NOT NULL, so Id descending gives Cid then Ann. The comparison with null
            // renders IS NOT NULL without a parameter, so only two values are bound.
            var query = db.From<User>()
                .Where(u => (u.UserName == name || !(u.Id < 3)) && u.UserName != null)
                .Select<object>(u => u.UserName.As("n"), u => u.Id)
                .OrderBy<object>(u => u.Id.Desc(), u => u.UserName.Asc());
            Assert.Equal("SELECT \"Users\".\"Name\" AS \"n\", \"Users\".\"Id\" FROM \"Users\" WHERE ((\"Users\".\"Name\" = @p0 OR NOT (\"Users\".\"Id\" < @p1)) AND \"Users\".\"Name\" IS NOT NULL)" +
                " ORDER BY \"Users\".\"Id\" DESC, \"Users\".\"Name\" ASC", query.CommandText());
            Assert.Equal(new object[] { "Ann", 3L }, query.Parameters.Values.Select(x => x.Value));
            Assert.Equal(new[] { "Cid", "Ann" }, query.Execute().Select(x => (string)((dynamic)x).n));

            // Null on either side of == renders IS NULL, which finds user 4.
            Assert.Equal(4L, db.From<User>().Where(u => u.UserName == null).Select(u => u.Id).Scalar());
            Assert.Equal(4L, db.From<User>().Where(u => null == u.UserName).Select(u => u.Id).Scalar());
            // Calling Having before GroupBy still gives 1, because only group 1 has Id < 2.
            Assert.Equal(1L, db.From<User>().Having(u => u.Id < 2).GroupBy(u => u.Id).Select(u => u.Id).Scalar());
            // A method call in the predicate throws NotSupportedException as soon as Where is
            // called, before any execution.
            Assert.Throws<NotSupportedException>(() => db.From<User>().Where(u => u.UserName.StartsWith("A")));
        }

        [Fact]
        public void JoinOverloadsRenderTheirKindAliasHintAndCondition()
        {
            // SupportNoLock is enabled here so the WITH(NOLOCK) hints render.
            using var db = TestDatabase.Open(DynamicDatabaseOptions.SupportLimitOffset | DynamicDatabaseOptions.SupportNoLock);
            // Strips the shared SELECT prefix so that only the join text is compared.
            string Join(Func<IDynamicTypedSelectQueryBuilder<User>, IDynamicTypedSelectQueryBuilder<User>> join) =>
                join(db.From<User>("u")).CommandText().Substring("SELECT * FROM \"Users\" AS \"u\" ".Length);

            Assert.Equal("LEFT JOIN \"Orders\" AS \"o\" WITH(NOLOCK) ON o.\"UserId\" = u.\"Id\"",
                Join(q => q.Join<Order>((u, o) => o.UserId == u.Id, "o", DynamicJoinType.Left, true)));
            // With a null alias, the joined columns are qualified by the quoted table name, and
            // the string type is written as given.
            Assert.Equal("STRAIGHT_JOIN \"Orders\" ON \"Orders\".\"UserId\" = u.\"Id\"", Join(q => q.Join<Order>((u, o) => o.UserId == u.Id, null, "STRAIGHT_JOIN")));
            Assert.Equal("RIGHT OUTER JOIN \"Orders\" AS \"o\" WITH(NOLOCK) ON o.\"UserId\" = u.\"Id\"",
                Join(q => q.Join<Order>(j => j.As("o").RightOuter().NoLock().On((u, o) => o.UserId == u.Id))));
            // Type overrides the earlier Left, and the raw condition is trimmed.
            Assert.Equal("NATURAL JOIN \"Orders\" AS \"o\" ON o.Id = u.Id",
                Join(q => q.Join<Order>(j => j.As("o").Left().Type(" NATURAL JOIN ").OnRaw(" o.Id = u.Id "))));
            Assert.Equal("FULL JOIN \"Orders\" AS \"o\" ON o.\"UserId\" = u.\"Id\"",
                Join(q => q.Join<Order>(j => j.As("o").Full().OnSql((u, o) => o.Col(x => x.UserId).Eq(u.Col(x => x.Id))))));
            // With no condition, no ON clause is written.
            Assert.Equal("JOIN \"Orders\"", Join(q => q.Join<Order>(j => j)));

            // String join types are trimmed, upper-cased and given JOIN when it is missing: " left
            // outer " becomes LEFT OUTER JOIN, while "LEFT  JOIN" keeps its double space.
            Assert.Equal("LEFT OUTER JOIN \"Orders\" AS \"o\" ON o.\"UserId\" = u.\"Id\"",
                Join(q => q.JoinTyped<User, Order>("o", (u, o) => o.UserId == u.Id, " left outer ")));
            Assert.Equal("JOIN \"Orders\" AS \"o\" ON o.\"UserId\" = u.\"Id\"", Join(q => q.JoinTyped<User, Order>("o", (u, o) => o.UserId == u.Id, "join")));
            Assert.Equal("LEFT  JOIN \"Orders\" AS \"o\" ON o.\"UserId\" = u.\"Id\"", Join(q => q.JoinTyped<User, Order>("o", (u, o) => o.UserId == u.Id, "LEFT  JOIN")));
            Assert.Equal("INNER JOIN \"Orders\" AS \"o\" ON o.\"UserId\" = u.\"Id\"", Join(q => q.InnerJoinTyped<User, Order>((u, o) => o.UserId == u.Id, "o")));
            Assert.Equal("LEFT JOIN \"Orders\" AS \"o\" ON o.\"UserId\" = u.\"Id\"", Join(q => q.LeftJoinTyped<User, Order>((u, o) => o.UserId == u.Id, "o")));
            Assert.Equal("RIGHT JOIN \"Orders\" AS \"o\" ON o.\"UserId\" = u.\"Id\"", Join(q => q.RightJoinTyped<User, Order>((u, o) => o.UserId == u.Id, "o")));
            Assert.Equal("FULL JOIN \"Orders\" AS \"o\" ON o.\"UserId\" = u.\"Id\"", Join(q => q.FullJoinTyped<User, Order>((u, o) => o.UserId == u.Id, "o")));

            // The cast selects the specification overload, which throws ArgumentNullException for
            // null and ArgumentException when the specification returns null.
            Assert.Throws<ArgumentNullException>(() => db.From<User>().Join<Order>((Func<TypedJoinBuilder<User, Order>, TypedJoinBuilder<User, Order>>)null));
            Assert.Throws<ArgumentException>(() => db.From<User>().Join<Order>(j => null));
        }

        /// <summary>
        /// Each generic argument list names the joined types in join order, and the lambda gets the
        /// root context followed by that many joined contexts, so WhereSql&lt;Order, User&gt; sees
        /// u, o and u2. The expected text maps Customer to the Users table.
        /// </summary>
        [Fact]
        public void SqlMethodsGetTheContextsOfTheJoinedTables()
        {
            using var db = TestDatabase.Open();
            var query = db.From<User>("u")
                .Join<Order>((u, o) => o.UserId == u.Id, "o")
                .Join<User>((u, u2) => u2.Id == u.Id, "u2")
                .Join<Order>((u, o2) => o2.Id == u.Id, "o2")
                .Join<Customer>((u, c) => c.Id == u.Id, "c");

            // NotEq(null) and Eq(null) render IS NOT NULL and IS NULL, Raw inlines 10 without a
            // parameter, ! wraps NOT (...), and | and & render parenthesized OR and AND. As a
            // result, only 5, 0, 1 and 1 become @p0 to @p3.
            query.SelectSql<Order, User, Order, Customer>((u, o, u2, o2, c) => c.All(), (u, o, u2, o2, c) => o2.Col(x => x.Total).As("t"))
                .WhereSql<Order>((u, o) => o.Col(x => x.Total).Gte(5))
                .WhereSql<Order, User>((u, o, u2) => u2.Col(x => x.UserName).NotEq(null))
                .WhereSql<Order, User, Order>((u, o, u2, o2) => o2.Col(x => x.Id).Lt(TypedSqlExpression.Raw("10")))
                .WhereSql<Order, User, Order, Customer>((u, o, u2, o2, c) => !c.Col(x => x.Id).Eq(null) | c.Col(x => x.Id).Lte(0))
                .GroupBySql<Order>((u, o) => o.Col(x => x.Id))
                .HavingSql<Order, User, Order, Customer>((u, o, u2, o2, c) => o.Col(x => x.Total).Max().Gt(1) & o.Col(x => x.Total).Avg().Gt(1));
            Assert.Equal("SELECT c.*, o2.\"Total\" AS \"t\" FROM \"Users\" AS \"u\" INNER JOIN \"Orders\" AS \"o\" ON o.\"UserId\" = u.\"Id\"" +
                " INNER JOIN \"Users\" AS \"u2\" ON u2.\"Id\" = u.\"Id\" INNER JOIN \"Orders\" AS \"o2\" ON o2.\"Id\" = u.\"Id\" INNER JOIN \"Users\" AS \"c\" ON c.\"Id\" = u.\"Id\"" +
                " WHERE o.\"Total\" >= @p0 AND u2.\"Name\" IS NOT NULL AND o2.\"Id\" < 10 AND (NOT (c.\"Id\" IS NULL) OR c.\"Id\" <= @p1)" +
                " GROUP BY o.\"Id\" HAVING (MAX(o.\"Total\") > @p2 AND AVG(o.\"Total\") > @p3)", query.CommandText());

            // Asking for a joined context on a query with no joins throws
            // InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => db.From<User>().WhereSql<Order>((u, o) => o.Col(x => x.Id).Eq(1)));
        }

        [Fact]
        public void SubqueryParametersJoinTheOuterQuery()
        {
            using var db = TestDatabase.Open();
            // Orders over 20 are order 3 of user 1 and order 4 of user 2, so the subquery yields
            // user Ids 1 and 2. The outer command has to carry the subquery's Total > 20 parameter
            // alongside its own parameters.
            var big = db.From<Order>().Select(o => o.UserId).Where(o => o.Total > 20);

            var users = db.From<User>()
                .WhereSql(u => u.Col(x => x.UserName).NotEq("Cid"))
                .WhereSql(u => u.Col(x => x.Id).In(big))
                .SelectSql(u => u.Col(x => x.UserName), u => TypedSqlExpression.Value(1).As("one"))
                .OrderBySql(u => u.Col(x => x.Id))
                .Execute<User>();

            Assert.Equal(new[] { "Ann", "Bob" }, users.Select(x => x.UserName));
            // User 1 has 3 orders and users 2 and 3 have one each, so ordering the counts
            // descending gives 3 first, read as an int.
            Assert.Equal(3, db.From<Order>().SelectSql(o => o.Col(x => x.UserId).Count()).GroupBySql(o => o.Col(x => x.UserId)).OrderBySql(o => o.Col(x => x.UserId).Count().Desc()).ScalarAs<int>());
            // The smallest order total is 5.
            Assert.Equal(5.0, db.From<Order>().SelectSql(o => o.Col(x => x.Total).Min()).ScalarAs<double>());
        }
    }

    /// <summary>
    /// Adds no members, and the expected SQL renders it as the Users table of its base class.
    /// </summary>
    public class Customer : User
    {
    }
}

/*
 * Checks each insert and delete form against the Users table. Inserts give values through setter
 * lambdas, name-value pairs, anonymous and mapped objects, typed members and raw SQL; deletes
 * filter by predicate, column comparison and typed SQL. The Users helper lists the remaining rows
 * as Id:Name in Id order for the asserts to compare.
 */
using DynamORM;
using DynamORM.TypedSql;
using Xunit;

namespace BackEnd.Tests
{
    public class ModifyTests
    {
        private static string[] Users(DynamicDatabase db) =>
            db.From<User>().OrderBy(u => u.Id).Execute<User>().Select(x => $"{x.Id}:{x.UserName}").ToArray();

        [Fact]
        public void EveryInsertFormStoresItsValues()
        {
            // Uses its own schema so the table starts empty and Ids 1 to 8 can be inserted.
            using var db = TestDatabase.Open(schema: "CREATE TABLE Users (Id INTEGER PRIMARY KEY, Name TEXT);");

            Assert.Equal(1, db.Insert("Users").Values(x => x.Id = 1, x => x.Name = "Ann").Execute());
            Assert.Equal(1, db.Insert("Users").Insert("Id", 2).Insert("Name", "Bob").Execute());
            Assert.Equal(1, db.Insert("Users").Insert(new { Id = 3, Name = "Cid" }).Execute());
            Assert.Equal(1, db.Insert("Users").Insert(new User { Id = 4, UserName = "Dan" }).Execute());
            Assert.Equal(1, db.Insert<User>().Insert(new User { Id = 5, UserName = "Eve" }).Execute());
            // Raw text goes into the SQL as written, so 'F' || 'ay' concatenates to Fay.
            Assert.Equal(1, db.Insert<User>().Insert(u => u.Id, 6).Insert(u => u.UserName, TypedSqlExpression.Raw("'F' || 'ay'")).Execute());
            Assert.Equal(1, db.Insert<User>().InsertSql(u => u.Id, u => TypedSqlExpression.Value(7)).InsertSql(u => u.UserName, u => TypedSqlExpression.Raw("upper('gus')")).Execute());
            Assert.Equal(1, db.Insert<User>().InsertSql(u => new { Id = 8, UserName = TypedSqlExpression.Raw("'H' || 'al'") }).Execute());

            Assert.Equal(new[] { "1:Ann", "2:Bob", "3:Cid", "4:Dan", "5:Eve", "6:Fay", "7:GUS", "8:Hal" }, Users(db));

            // Virtual mode sends nothing and reports 0 rows, but the command text still lists both
            // mapped columns.
            var virtualInsert = db.Insert<User>().Insert(new User { Id = 9, UserName = "Ivy" });
            virtualInsert.VirtualMode = true;
            Assert.Equal(0, virtualInsert.Execute());
            Assert.Equal("INSERT INTO \"Users\" (\"Id\", \"Name\") VALUES (@p0, @p1)", virtualInsert.CommandText());
        }

        [Fact]
        public void EveryDeleteFormRemovesTheRowsItNames()
        {
            using var db = TestDatabase.Open();

            Assert.Equal(1, db.Delete("Users").Where(x => x.Name == "Ann").Execute());
            // Only Id 4 is above 3, so one row goes.
            Assert.Equal(1, db.Delete("Users").Where("Id", DynamicColumn.CompareOperator.Gt, 3).Execute());
            Assert.Equal(new[] { "2:Bob", "3:Cid" }, Users(db));

            Assert.Equal(1, db.Delete<User>().Where(u => u.Id >= 2 && u.UserName != null && u.Id < 3).Execute());
            Assert.Equal(new[] { "3:Cid" }, Users(db));

            // Only Cid (Id 3) remains, and it matches neither condition, so nothing is deleted.
            Assert.Equal(0, db.Delete<User>().WhereSql(u => u.Col(x => x.UserName).Eq("Ann").Or(u.Col(x => x.Id).Lt(3))).Execute());
            Assert.Equal(1, db.Delete<User>().WhereSql(u => u.Col(x => x.UserName).Eq("Cid")).Where(new { Id = 3 }).Execute());
            Assert.Empty(Users(db));
            // Deleting users leaves Orders untouched, so all five seeded orders go here.
            Assert.Equal(5, db.Delete("Orders").Execute());
        }

        [Fact]
        public void TypedDeleteWhereTakesOnlyComparisonsJoinedWithAnd()
        {
            using var db = TestDatabase.Open();

            // The typed Where takes only a member on the left compared with a value, joined by
            // And. Or, and a constant on the left, throw NotSupportedException.
            Assert.Throws<NotSupportedException>(() => db.Delete<User>().Where(u => u.Id == 1 || u.Id == 2));
            Assert.Throws<NotSupportedException>(() => db.Delete<User>().Where(u => 1 == u.Id));
            // & is accepted like And, and a comparison with null renders IS NULL.
            Assert.Equal("DELETE FROM \"Users\" WHERE \"Name\" IS NULL AND \"Id\" <= @p0",
                db.Delete<User>().Where(u => u.UserName == null & u.Id <= 4).CommandText());
        }
    }
}

/*
 * Checks that a typed select over User reads all four seeded rows in Id order, with the missing
 * user name mapped as null.
 */
using DynamORM;
using Xunit;

namespace BackEnd.Tests
{
    public class DatabaseTests
    {
        [Fact]
        public void TypedSelectReturnsEveryMappedRow()
        {
            using var db = TestDatabase.Open();

            var users = db.From<User>().Execute<User>().OrderBy(x => x.Id).ToList();

            Assert.Equal(new long[] { 1, 2, 3, 4 }, users.Select(x => x.Id));
            Assert.Equal(new[] { "Ann", "Bob", "Cid", null }, users.Select(x => x.UserName));
        }
    }
}

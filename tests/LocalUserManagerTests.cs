using System;
using Tiger.UIDLogin;
using Xunit;

namespace Tiger.EShop.Tests
{
    /// <summary>IUserManager on the UID database (MariaDB, loaded by setup-db.sh).</summary>
    public class LocalUserManagerTests
    {
        /// <summary>
        /// Names get a random suffix so that each test's users never meet rows left in the database
        /// by earlier runs.
        /// </summary>
        private readonly IUserManager _users = new LocalUserManager();

        /// <summary>
        /// Returns the prefix plus the first 12 hex digits of a new GUID, so NewName("u") is 13
        /// characters long.
        /// </summary>
        private static string NewName(string prefix)
        {
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 12);
        }

        [Fact]
        public void CreateUser_ThenCheckFindAndExists()
        {
            string name = NewName("u");
            Guid uid = _users.CreateUser(name, "secret");

            Assert.NotEqual(Guid.Empty, uid);
            Assert.True(_users.CheckUser(name, "secret"));
            Assert.False(_users.CheckUser(name, "wrong"));
            Assert.False(_users.CheckUser(NewName("nobody"), "secret"));

            Assert.Equal(uid, _users.GetUserUID(name));
            Assert.Equal(name, _users.GetUser(uid));
            Assert.Equal("secret", _users.GetUserPassword(name));
            // Duration makes the check work both ways: the stored creation time may be up to an
            // hour ahead of or behind the local clock.
            Assert.True((DateTime.Now - _users.GetUserCreate(uid)).Duration() < TimeSpan.FromHours(1));
            Assert.True(_users.ExistsUser(name));
            Assert.False(_users.ExistsUser(NewName("nobody")));
            // An unknown name gives an empty password rather than null or an exception.
            Assert.Equal("", _users.GetUserPassword(NewName("nobody")));
            // Creating a name that is already taken returns Guid.Empty instead of throwing.
            Assert.Equal(Guid.Empty, _users.CreateUser(name, "other"));
        }

        [Fact]
        public void UnionUser_IsFoundByItsIdAndType()
        {
            string name = NewName("q"), unionId = NewName("open");
            Guid uid = _users.CreateUser(name, "pw", unionId, "QQ");

            Assert.NotEqual(Guid.Empty, uid);
            Assert.Equal(uid, _users.CheckUnionUser(unionId, "QQ"));
            // A union id matches only together with the type it was created with.
            Assert.Equal(Guid.Empty, _users.CheckUnionUser(unionId, "WX"));
            Assert.True(_users.CheckUser(name, "pw"));
        }

        [Fact]
        public void ChangePassword_NeedsTheOldOne()
        {
            string name = NewName("p");
            _users.CreateUser(name, "old");

            Assert.False(_users.ChangePassword(name, "bad", "new"));
            Assert.True(_users.ChangePassword(name, "old", "new"));
            Assert.True(_users.CheckUser(name, "new"));
            Assert.False(_users.CheckUser(name, "old"));
        }

        [Fact]
        public void ChangeUserName_RenamesAndRefusesATakenName()
        {
            string name = NewName("n"), taken = NewName("t"), renamed = NewName("r");
            Guid uid = _users.CreateUser(name, "pw");
            _users.CreateUser(taken, "pw");

            Assert.Equal(name, _users.GetUser(uid));
            Assert.False(_users.ChangeUserName(uid, taken));
            Assert.True(_users.ChangeUserName(uid, renamed));
            Assert.Equal(renamed, _users.GetUser(uid));
            Assert.Equal(Guid.Empty, _users.GetUserUID(name));   // the old name no longer finds the user
            Assert.True(_users.CheckUser(renamed, "pw"));
        }

        [Fact]
        public void ChangePasswordQuestion_NeedsTheOriginalAnswer()
        {
            Guid uid = _users.CreateUser(NewName("a"), "pw");

            // An empty old answer is accepted while no question has been set yet.
            Assert.True(_users.ChangePasswordQuestion(uid, "", "pet?", "cat"));
            Assert.False(_users.ChangePasswordQuestion(uid, "dog", "city?", "Paris"));
            Assert.True(_users.ChangePasswordQuestion(uid, "cat", "city?", "Paris"));
            // An unknown uid is refused, even with an empty old answer.
            Assert.False(_users.ChangePasswordQuestion(Guid.NewGuid(), "", "q", "a"));
        }
    }
}

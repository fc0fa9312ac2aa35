/*
 * Imports users from a directory group with ExecuteAdSNow and checks their logins, permission
 * group, active flags and names. It also checks that a removed member is dropped on the next
 * import, and that directory users log in with their directory passwords.
 */
using System.Linq;
using ObnoLix.Security;
using ObnoLix.WebServices;
using Xunit;

namespace ObnoLix.Tests
{
    // Users of an Active Directory group, read from the LDAP server that the start command runs on 127.0.0.1:3890
    // (slapd serving scripts/directory.ldif; Configuration.xml's ADDomain names it).
    [Collection("Database")]
    public class DirectoryTests
    {
        [Fact]
        public void GroupMembersAreAddedAndLeaversRemoved()
        {
            DatabaseFixture.Login("admin", "admin");
            UICommandService service = new UICommandService();
            service.SetADGroup("ObnoLixUsers");
            // The import must return null here.
            Assert.Null(service.ExecuteAdSNow());
            // Only directory users are kept, sorted by login so the asserts by position below line
            // up.
            User[] users = service.GetAllUsers().Where(u => u.IsActiveDirectoryUser).OrderBy(u => u.Login).ToArray();
            Assert.Equal(new[] { "alice", "bob", "carol" }, users.Select(u => u.Login));
            Assert.All(users, u => Assert.Equal("ReadOnly", u.PermGroup.Name));
            // Active is a nullable flag for each user, and the second of the three is imported
            // inactive.
            Assert.Equal(new bool?[] { true, false, true }, users.Select(u => u.Active));
            Assert.Equal("Alice", users[0].FirstName);

            service.SetADGroup("Operators");
            // Importing again from a smaller group leaves only that group's member among the
            // directory users, so users who are no longer in the group are removed.
            Assert.Null(service.ExecuteAdSNow());
            Assert.Equal(new[] { "carol" }, service.GetAllUsers().Where(u => u.IsActiveDirectoryUser).Select(u => u.Login));
            service.SetADGroup("");
        }

        [Fact]
        public void DirectoryUserLogsInWithItsDirectoryPassword()
        {
            DatabaseFixture.Login("admin", "admin");
            UICommandService service = new UICommandService();
            service.SetADGroup("ObnoLixUsers");
            Assert.Null(service.ExecuteAdSNow());
            service.SetADGroup("");
            // ValidateUser checks the directory password: the right one passes, while another
            // user's password and an empty one fail.
            Assert.True(UserManager.ValidateUser("alice", "alice-pw"));
            Assert.False(UserManager.ValidateUser("alice", "carol-pw"));
            Assert.False(UserManager.ValidateUser("alice", ""));
        }
    }
}

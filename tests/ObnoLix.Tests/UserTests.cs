/*
 * Drives user, permission-group and permission-tree operations through UICommandService as the
 * admin user, checking results through the service's getters and UserManager.ValidateUser. The
 * main test runs a full lifecycle and undoes it in dependency order: a group with members cannot
 * be deleted, so the user is removed and deleted first, then the group's permission, then the
 * group. The other tests check that duplicate logins and group names, and a user moving himself to
 * another group, raise InvalidOperationException.
 */
using System;
using System.Linq;
using ObnoLix.Security;
using ObnoLix.WebServices;
using Xunit;

namespace ObnoLix.Tests
{
    // Users, permission groups and the permission tree through UICommandService.
    [Collection("Database")]
    public class UserTests
    {
        [Fact]
        public void UserIsAddedToGroupWithPermissionsAndDeleted()
        {
            DatabaseFixture.Login("admin", "admin");
            UICommandService service = new UICommandService();
            PermGroup group = service.AddPermissionGroup(new PermGroup { Name = "Technicians", Type = (int)PermGroupType.ReadOnly });
            Permission root = service.GetPermissionTree();
            // The root of the permission tree is assigned, and the two lookups below check the
            // link from both the group side and the permission side.
            service.AssignPermissionToGroup(group.GrpID, root.TreeID);
            Assert.Contains(service.GetGroupPermissions(group.GrpID), p => p.TreeID == root.TreeID);
            Assert.Contains(service.GetGroupsByPermission(root.TreeID), g => g.GrpID == group.GrpID);

            User user = service.AddUser(new User { FirstName = "Tom", LastName = "Tech", Login = "tom", Active = true }, "pw1", null);
            service.AddUserToGroup(user.UserID, group.GrpID);
            Assert.Equal("Technicians", service.GetUser("tom").PermGroup.Name);
            Assert.Contains(service.GetGroup(group.GrpID).Members, u => u.Login == "tom");
            Assert.True(UserManager.ValidateUser("tom", "pw1"));
            // The stored Password must not contain the plain text given to AddUser.
            Assert.DoesNotContain("pw1", service.GetUser("tom").Password);
            Assert.True(service.ChangePassword("tom", "pw1", "pw2"));
            // After the change, the old password "pw1" no longer matches, so the second call
            // returns false and leaves "pw2" in place.
            Assert.False(service.ChangePassword("tom", "pw1", "pw3"));
            Assert.True(UserManager.ValidateUser("tom", "pw2"));

            // The group still has a member here, so deleting it throws.
            Assert.Throws<InvalidOperationException>(() => service.DeletePermissionGroup(group.GrpID));
            service.RemoveUserFromGroup(user.UserID, group.GrpID);
            // The PermGroup given here carries only GrpID, yet it puts the user back into the
            // group, and the full name comes back on read. So the user has to be removed from the
            // group a second time before deletion.
            service.UpdateUser(new User { UserID = user.UserID, FirstName = "Tom", LastName = "Tech", Login = "tom", Active = true,
                PermGroup = new PermGroup { GrpID = group.GrpID } }, null);
            Assert.Equal("Technicians", service.GetUser("tom").PermGroup.Name);
            service.RemoveUserFromGroup(user.UserID, group.GrpID);
            service.DeleteUser(user.UserID);
            Assert.Null(service.GetUser("tom"));
            service.RemovePermissionFromGroup(group.GrpID, root.TreeID);
            Assert.Empty(service.GetGroupPermissions(group.GrpID));
            service.DeletePermissionGroup(group.GrpID);
            Assert.DoesNotContain(service.GetAllGroups(), g => g.GrpID == group.GrpID);
        }

        [Fact]
        public void LoginAndGroupNameMustBeUnique()
        {
            DatabaseFixture.Login("admin", "admin");
            UICommandService service = new UICommandService();
            // "admin" is the login already used by the tests, so adding it again throws.
            Assert.Throws<InvalidOperationException>(() => service.AddUser(new User { FirstName = "A", LastName = "B", Login = "admin" }, "x", null));
            Assert.Throws<InvalidOperationException>(() => service.AddPermissionGroup(new PermGroup { Name = "Administrators" }));
        }

        [Fact]
        public void UserCannotMoveHimselfToAnotherGroup()
        {
            DatabaseFixture.Login("admin", "admin");
            UICommandService service = new UICommandService();
            PermGroup readOnly = service.GetAllGroups().First(g => g.Type == (int)PermGroupType.ReadOnly);
            // The current user is admin, and moving his own account into another group is refused.
            Assert.Throws<InvalidOperationException>(() => service.AddUserToGroup(service.GetCurrentUser().UserID, readOnly.GrpID));
        }
    }
}

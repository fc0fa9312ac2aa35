/*
 * Manages user accounts, permission groups, the permissions assigned to those groups, and domains,
 * and each method opens its own WebEntityWrapper context and disposes it before returning. Logins
 * are checked in one of two ways: directory users by binding to LDAP with the supplied
 * credentials, and all other users by hashing the password. For the database check, HashPassword
 * builds a salted PBKDF2 string, PasswordSet stores it, and PasswordGet returns it for
 * VerifyPassword. Methods that change data validate first, then save, then record the change
 * through ChangeMonitor, and then write a log entry attributed to the current user. The current
 * user comes from the HTTP request or, outside a request, from the thread principal.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.DirectoryServices;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Web;
using PropertiesHelper.Resources.Exceptions;

namespace ObnoLix.Security
{
    // Users, permission groups, permissions and domains; passwords are kept, salted and hashed, by the PasswordGet/PasswordSet procedures
    public static class UserManager
    {
        /// <summary>
        /// Returns true only for an existing active user whose credentials check out. An unknown or
        /// inactive login returns false, exactly as a wrong password does, rather than throwing.
        /// </summary>
        public static bool ValidateUser(string login, string password)
        {
            using (var wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                // Domain is included so that the directory branch can read the domain name from
                // this same query.
                User user = context.Users.Include("Domain").FirstOrDefault(u => u.Login == login && u.Active == true);
                if (user == null)
                {
                    return false;
                }
                if (user.IsActiveDirectoryUser)
                {
                    // an empty password would bind anonymously
                    if (String.IsNullOrEmpty(password))
                    {
                        return false;
                    }
                    // Any failure in this block ends in the catch and counts as a failed login.
                    // Examples are an unreachable domain, a rejected bind, and a search that finds
                    // no account: FindOne then returns null, and reading its Path throws.
                    try
                    {
                        string path = "LDAP://" + user.Domain.DomainName;
                        using (var searcher = new DirectorySearcher(new DirectoryEntry(path), "(&(objectClass=user)(sAMAccountName=" + login + "))"))
                        {
                            // binds as the user's DN, the part of its path after the domain
                            using (var entry = new DirectoryEntry(path, searcher.FindOne().Path.Substring(path.Length + 1), password))
                            {
                                // RefreshCache forces the actual bind. A DirectoryEntry does not
                                // contact the server when it is constructed, so without this call
                                // the password would never be checked.
                                entry.RefreshCache();
                                return true;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                }
                // PasswordGet returns the stored salt:hash string. If no row exists,
                // FirstOrDefault gives null and VerifyPassword returns false.
                return VerifyPassword(context.PasswordGet(user.UserID).FirstOrDefault(), password);
            }
        }

        /// <summary>
        /// The context is disposed before the caller receives the user, so only the PermGroup and
        /// Domain that the overload includes are available on the result.
        /// </summary>
        public static User GetCurrentUser()
        {
            using (var wrapper = new WebEntityWrapper())
            {
                return GetCurrentUser(wrapper.Context);
            }
        }

        internal static User GetCurrentUser(WebEntities context)
        {
            // A null HttpContext.Current means there is no web request, such as on a background
            // thread or in a test, so the thread principal is used instead.
            IPrincipal principal = HttpContext.Current != null ? HttpContext.Current.User : System.Threading.Thread.CurrentPrincipal;
            string login = principal == null ? null : principal.Identity.Name;
            return context.Users.Include("PermGroup").Include("Domain").FirstOrDefault(u => u.Login == login);
        }

        internal static User GetAdminUser()
        {
            using (var wrapper = new WebEntityWrapper())
            {
                return GetAdminUser(wrapper.Context);
            }
        }

        internal static User GetAdminUser(WebEntities context)
        {
            // Picks the administrators-group member with the lowest UserID, so repeated calls
            // return the same account. Returns null when the group has no members.
            return context.Users.Include("PermGroup").Where(u => u.PermGroup.Type == (int)PermGroupType.Admininstrators).OrderBy(u => u.UserID).FirstOrDefault();
        }

        public static User GetUser(string login)
        {
            using (var wrapper = new WebEntityWrapper())
            {
                // Unlike ValidateUser, this ignores Active, so inactive users are returned too.
                // Returns null for an unknown login.
                return wrapper.Context.Users.Include("PermGroup").Include("Domain").FirstOrDefault(u => u.Login == login);
            }
        }

        public static List<User> GetAllUsers()
        {
            using (var wrapper = new WebEntityWrapper())
            {
                // Materializes every user together with PermGroup and Domain before the context
                // closes.
                return wrapper.Context.Users.Include("PermGroup").Include("Domain").ToList();
            }
        }

        internal static User AddUser(User user, string password, TrapClientFilter filter, bool isActiveDirectory)
        {
            using (var wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                // Logins must be unique across all users, whether active or not. A clash throws
                // before anything is written.
                if (context.Users.Any(u => u.Login == user.Login))
                {
                    throw new InvalidOperationException(ExceptionsResources.User_SameLoginExists);
                }
                // A null filter is stored as an empty TrapClientFilter in serialized form, so
                // Filtering is always set.
                user.Filtering = (filter ?? new TrapClientFilter()).SerializeFilter();
                user.IsActiveDirectoryUser = isActiveDirectory;
                // The incoming PermGroup and Domain may come from outside this context. They are
                // replaced by the rows loaded here under the same keys, so the new user is linked
                // to those existing rows.
                if (user.PermGroup != null)
                {
                    user.PermGroup = PermGroup.GetPermGroupById(user.PermGroup.GrpID, context);
                }
                if (user.Domain != null)
                {
                    int domainId = user.Domain.ID;
                    // First throws if no domain has this ID, and in that case nothing has been
                    // saved yet.
                    user.Domain = context.Domains.First(d => d.ID == domainId);
                }
                context.AddToUsers(user);
                // This first save gives the new row its UserID, which PasswordSet and
                // ChangeMonitor both need.
                context.SaveChanges();
                // Directory users get no stored password, because ValidateUser checks them against
                // the directory instead.
                if (!isActiveDirectory)
                {
                    context.PasswordSet(user.UserID, HashPassword(password));
                }
                ChangeMonitor.Instance.SetChange(context, user, ChangeStatus.Insert);
                // The second save persists the change record made after the insert.
                context.SaveChanges();
                // Additions of directory users are logged with no acting user. All other additions
                // are attributed to the current user, looked up in a separate context.
                LogManager.AddLog(Category.User, LogCategory.User, String.Format(Resources.LogsResources.Log_UserAdded, user.Login),
                    isActiveDirectory ? null : GetCurrentUser(), TraceEventType.Information);
                return user;
            }
        }

        /// <summary>
        /// Copies the scalar values of the supplied user onto the stored row. It keeps the stored
        /// Password and replaces the filter.
        /// </summary>
        internal static User UpdateUser(User user, TrapClientFilter filter)
        {
            using (var wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                User current = GetCurrentUser(context);
                User attached = context.Users.Include("PermGroup").FirstOrDefault(u => u.UserID == user.UserID);
                if (attached == null)
                {
                    throw new InvalidOperationException(String.Format(ExceptionsResources.User_NotExists, user.UserID));
                }
                // The uniqueness check skips the user's own row, so keeping the same login is
                // allowed.
                if (context.Users.Any(u => u.Login == user.Login && u.UserID != user.UserID))
                {
                    throw new InvalidOperationException(ExceptionsResources.User_SameLoginExists);
                }
                // The group changes only when a group is supplied and differs from the stored one;
                // a null PermGroup leaves the stored group as it is. The current user may not move
                // themselves into another group.
                if (user.PermGroup != null && (attached.PermGroup == null || attached.PermGroup.GrpID != user.PermGroup.GrpID))
                {
                    if (current != null && current.UserID == user.UserID)
                    {
                        throw new InvalidOperationException(ExceptionsResources.User_CannotChangePermGroup);
                    }
                    attached.PermGroup = PermGroup.GetPermGroupById(user.PermGroup.GrpID, context);
                }
                // ApplyCurrentValues overwrites every scalar property with the incoming values,
                // Password included. The stored value is therefore saved here and restored right
                // after the call.
                string password = attached.Password;
                context.ApplyCurrentValues<User>("Users", user);
                attached.Password = password;
                // As in AddUser, a null filter is stored as an empty serialized filter, which
                // replaces whatever filtering was set before.
                attached.Filtering = (filter ?? new TrapClientFilter()).SerializeFilter();
                ChangeMonitor.Instance.SetChange(context, attached, ChangeStatus.Update);
                context.SaveChanges();
                LogManager.AddLog(Category.User, LogCategory.User, String.Format(Resources.LogsResources.Log_UserUpdated,
                    attached.Login, attached.LastName, current == null ? "" : current.Login, attached.FirstName), current, TraceEventType.Information);
                return attached;
            }
        }

        internal static void DeleteUser(int userId, bool isActiveDirectory)
        {
            using (var wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                User user = User.GetUserById(userId, context);
                // Load is needed because Count on the collection counts only entities that have
                // been loaded. A user who still has work orders cannot be deleted.
                user.WorkOrders.Load();
                if (user.WorkOrders.Count > 0)
                {
                    throw new InvalidOperationException(ExceptionsResources.User_Delete_WorkOrder);
                }
                // The login is read before the delete so that the log message can still use it.
                string login = user.Login;
                ChangeMonitor.Instance.SetChange(context, user, ChangeStatus.Delete);
                context.DeleteObject(user);
                context.SaveChanges();
                LogManager.AddLog(Category.User, LogCategory.User, String.Format(Resources.LogsResources.Log_UserDeleted, login),
                    isActiveDirectory ? null : GetCurrentUser(), TraceEventType.Information);
            }
        }

        internal static bool ChangePassword(string login, string oldPassword, string newPassword)
        {
            using (var wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                User user = context.Users.FirstOrDefault(u => u.Login == login);
                // An unknown login or a wrong old password returns false and changes nothing. A
                // user with no stored hash always fails this check.
                if (user == null || !VerifyPassword(context.PasswordGet(user.UserID).FirstOrDefault(), oldPassword))
                {
                    return false;
                }
                // HashPassword draws a fresh salt, so setting the same password again stores a
                // different string.
                context.PasswordSet(user.UserID, HashPassword(newPassword));
                User current = GetCurrentUser(context);
                LogManager.AddLog(Category.User, LogCategory.User, String.Format(Resources.LogsResources.Log_UserChangedPassword,
                    current == null ? "" : current.Login, login), current, TraceEventType.Information);
                return true;
            }
        }

        /// <summary>
        /// Sets a password without needing the old one. Unlike ChangePassword, an unknown login
        /// throws, and the log entry uses the same message as ChangePassword.
        /// </summary>
        internal static void ResetPassword(string login, string password)
        {
            using (var wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                User user = context.Users.FirstOrDefault(u => u.Login == login);
                if (user == null)
                {
                    throw new InvalidOperationException(String.Format(ExceptionsResources.User_NotExists, login));
                }
                context.PasswordSet(user.UserID, HashPassword(password));
                User current = GetCurrentUser(context);
                LogManager.AddLog(Category.User, LogCategory.User, String.Format(Resources.LogsResources.Log_UserChangedPassword,
                    current == null ? "" : current.Login, login), current, TraceEventType.Information);
            }
        }

        // a password is stored as "salt:hash" (base64), the hash a PBKDF2 of the password with its own random salt
        private static string HashPassword(string password)
        {
            // Sixteen bytes from the cryptographic generator give each stored password its own
            // salt.
            byte[] salt = new byte[16];
            using (RandomNumberGenerator random = RandomNumberGenerator.Create())
            {
                random.GetBytes(salt);
            }
            // The 16-byte salt encodes to 24 base64 characters and the 32-byte hash to 44, so
            // every stored value is 24 + 1 + 44 = 69 characters long.
            return Convert.ToBase64String(salt) + ":" + HashPassword(password, salt);
        }

        private static string HashPassword(string password, byte[] salt)
        {
            // PBKDF2 with 10000 iterations, and a null password is hashed as the empty string.
            // Changing the iteration count or the output length would make every existing stored
            // hash fail VerifyPassword.
            using (Rfc2898DeriveBytes pbkdf2 = new Rfc2898DeriveBytes(password ?? "", salt, 10000))
            {
                return Convert.ToBase64String(pbkdf2.GetBytes(32));
            }
        }

        private static bool VerifyPassword(string stored, string password)
        {
            // Base64 never contains a colon, so a value from HashPassword always splits into
            // exactly two parts. A null value splits into one empty part and fails.
            string[] parts = (stored ?? "").Split(':');
            // Re-hashes the candidate password with the stored salt and compares the two base64
            // strings.
            return parts.Length == 2 && HashPassword(password, Convert.FromBase64String(parts[0])) == parts[1];
        }

        internal static PermGroup AddPermissionGroup(PermGroup permGroup)
        {
            using (var wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                CheckGroupName(permGroup, context);
                context.AddToPermGroup(permGroup);
                // This save gives the group its GrpID before ChangeMonitor records the insert, and
                // the next save persists that record.
                context.SaveChanges();
                ChangeMonitor.Instance.SetChange(context, permGroup, ChangeStatus.Insert);
                context.SaveChanges();
                LogManager.AddLog(Category.User, LogCategory.User, String.Format(Resources.LogsResources.Log_PermGroupAdded, permGroup.Name),
                    GetCurrentUser(context), TraceEventType.Information);
                return permGroup;
            }
        }

        internal static PermGroup UpdatePermissionGroup(PermGroup permGroup)
        {
            using (var wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                CheckGroupName(permGroup, context);
                // The stored group is loaded so that the incoming scalar values can be copied onto
                // it. Its old name is kept beforehand so the log can show both names.
                PermGroup attached = PermGroup.GetPermGroupById(permGroup.GrpID, context);
                string oldName = attached.Name;
                context.ApplyCurrentValues<PermGroup>("PermGroup", permGroup);
                ChangeMonitor.Instance.SetChange(context, attached, ChangeStatus.Update);
                context.SaveChanges();
                LogManager.AddLog(Category.User, LogCategory.User, String.Format(Resources.LogsResources.Log_PermGroupUpdated, oldName, attached.Name),
                    GetCurrentUser(context), TraceEventType.Information);
                return attached;
            }
        }

        private static void CheckGroupName(PermGroup permGroup, WebEntities context)
        {
            // A group name must be non-empty and must not match any other group's name. The
            // group's own GrpID is excluded, so an update that keeps its name passes.
            if (String.IsNullOrEmpty(permGroup.Name))
            {
                throw new InvalidOperationException(ExceptionsResources.PermGroup_NoName);
            }
            if (context.PermGroup.Any(g => g.Name == permGroup.Name && g.GrpID != permGroup.GrpID))
            {
                throw new InvalidOperationException(ExceptionsResources.PermGroup_SameName);
            }
        }

        internal static void DeletePermissionGroup(int groupId)
        {
            using (var wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                PermGroup group = PermGroup.GetPermGroupById(groupId, context);
                // Count covers only loaded entities, hence the Load. Groups that still have
                // members cannot be deleted.
                group.Members.Load();
                if (group.Members.Count > 0)
                {
                    throw new InvalidOperationException(ExceptionsResources.PermGroup_CannotDeleteWithUsers);
                }
                group.Permissions.Load();
                // Clearing the loaded permission links removes the group-to-permission
                // relationships before the group itself is deleted, while the permissions
                // themselves remain.
                group.Permissions.Clear();
                string name = group.Name;
                ChangeMonitor.Instance.SetChange(context, group, ChangeStatus.Delete);
                context.DeleteObject(group);
                context.SaveChanges();
                LogManager.AddLog(Category.User, LogCategory.User, String.Format(Resources.LogsResources.Log_PermGroupDeleted, name),
                    GetCurrentUser(context), TraceEventType.Information);
            }
        }

        public static List<PermGroup> GetAllGroups()
        {
            using (var wrapper = new WebEntityWrapper())
            {
                // Includes Members but not Permissions; use GetGroup for a group's permissions.
                return wrapper.Context.PermGroup.Include("Members").ToList();
            }
        }

        public static PermGroup GetGroup(int groupId)
        {
            using (var wrapper = new WebEntityWrapper())
            {
                // Returns null when no group has this ID.
                return wrapper.Context.PermGroup.Include("Members").Include("Permissions").FirstOrDefault(g => g.GrpID == groupId);
            }
        }

        internal static void AddUserToGroup(int userId, int groupId)
        {
            using (var wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                User user = User.GetUserById(userId, context);
                PermGroup group = PermGroup.GetPermGroupById(groupId, context);
                User current = GetCurrentUser(context);
                // Uses the same self-change rule as UpdateUser. Assigning the group replaces any
                // previous one, because a user holds a single PermGroup, and both the user and the
                // group are recorded as updated.
                if (current != null && current.UserID == userId)
                {
                    throw new InvalidOperationException(ExceptionsResources.User_CannotChangePermGroup);
                }
                user.PermGroup = group;
                ChangeMonitor.Instance.SetChange(context, user, ChangeStatus.Update);
                ChangeMonitor.Instance.SetChange(context, group, ChangeStatus.Update);
                context.SaveChanges();
                LogManager.AddLog(Category.User, LogCategory.User, String.Format(Resources.LogsResources.Log_UserAddedToGroup, user.Login, group.Name),
                    current, TraceEventType.Information);
            }
        }

        internal static void RemoveUserFromGroup(int userId, int groupId)
        {
            using (var wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                // Acts only when the user is currently in this group; otherwise it returns without
                // saving or logging anything.
                User user = context.Users.Include("PermGroup").FirstOrDefault(u => u.UserID == userId && u.PermGroup.GrpID == groupId);
                if (user == null)
                {
                    return;
                }
                PermGroup group = user.PermGroup;
                user.PermGroup = null;
                ChangeMonitor.Instance.SetChange(context, user, ChangeStatus.Update);
                ChangeMonitor.Instance.SetChange(context, group, ChangeStatus.Update);
                context.SaveChanges();
                LogManager.AddLog(Category.User, LogCategory.User, String.Format(Resources.LogsResources.Log_UserDeletedFromGroup, user.Login, group.Name),
                    GetCurrentUser(context), TraceEventType.Information);
            }
        }

        public static List<Permission> GetGroupPermissions(int groupId)
        {
            using (var wrapper = new WebEntityWrapper())
            {
                return wrapper.Context.Permissions.Where(p => p.PermGroup.Any(g => g.GrpID == groupId)).ToList();
            }
        }

        public static List<PermGroup> GetGroupsByPermission(int permissionId)
        {
            using (var wrapper = new WebEntityWrapper())
            {
                // Looks up groups through the many-to-many link, with TreeID as the permission
                // key.
                return wrapper.Context.PermGroup.Where(g => g.Permissions.Any(p => p.TreeID == permissionId)).ToList();
            }
        }

        // the whole permission tree, its root has no parent
        public static Permission GetPermissionTree()
        {
            using (var wrapper = new WebEntityWrapper())
            {
                // All permissions are loaded with their Children and Parent so the whole tree is
                // linked in memory before the context closes. The first permission without a
                // Parent is returned as the root.
                List<Permission> all = wrapper.Context.Permissions.Include("Children").Include("Parent").ToList();
                return all.FirstOrDefault(p => p.Parent == null);
            }
        }

        internal static void AssignPermissionToGroup(int groupId, int permissionId)
        {
            // The id is wrapped in a Permission that carries only TreeID, and
            // ChangeGroupPermissions looks up the real entity by that key.
            AssignPermissionsToGroup(groupId, new List<Permission> { new Permission { TreeID = permissionId } });
        }

        internal static void AssignPermissionsToGroup(int groupId, List<Permission> permissions)
        {
            ChangeGroupPermissions(groupId, permissions, true);
        }

        internal static void RemovePermissionFromGroup(int groupId, int permissionId)
        {
            RemovePermissionsFromGroup(groupId, new List<Permission> { new Permission { TreeID = permissionId } });
        }

        internal static void RemovePermissionsFromGroup(int groupId, List<Permission> permissions)
        {
            ChangeGroupPermissions(groupId, permissions, false);
        }

        private static void ChangeGroupPermissions(int groupId, List<Permission> permissions, bool isAssign)
        {
            using (var wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                PermGroup group = PermGroup.GetPermGroupById(groupId, context);
                // The group's permissions are loaded so that Contains and Remove see the current
                // links.
                group.Permissions.Load();
                foreach (Permission permission in permissions)
                {
                    int id = permission.TreeID;
                    // An unknown TreeID makes First throw before SaveChanges runs, which leaves
                    // the group unchanged.
                    Permission attached = context.Permissions.First(p => p.TreeID == id);
                    // When assigning, permissions the group already has are skipped, so duplicates
                    // never arise. When removing, a permission the group lacks has no effect.
                    // Unlike most other changes here, no log entry is written.
                    if (isAssign && !group.Permissions.Contains(attached))
                    {
                        group.Permissions.Add(attached);
                    }
                    else if (!isAssign)
                    {
                        group.Permissions.Remove(attached);
                    }
                }
                ChangeMonitor.Instance.SetChange(context, group, ChangeStatus.Update);
                context.SaveChanges();
            }
        }

        internal static List<Domain> GetAllDomains()
        {
            using (var wrapper = new WebEntityWrapper())
            {
                return wrapper.Context.Domains.ToList();
            }
        }

        internal static Domain AddDomain(string domainName, bool isSystem)
        {
            using (var wrapper = new WebEntityWrapper())
            {
                WebEntities context = wrapper.Context;
                // An existing name is an error for a user-entered domain. For a system domain the
                // call returns null instead, so callers must handle null.
                if (context.Domains.Any(d => d.DomainName == domainName))
                {
                    if (isSystem)
                    {
                        return null;
                    }
                    throw new InvalidOperationException(ExceptionsResources.Domain_SameDomainExists);
                }
                Domain domain = new Domain { DomainName = domainName };
                context.AddToDomains(domain);
                context.SaveChanges();
                return domain;
            }
        }
    }
}

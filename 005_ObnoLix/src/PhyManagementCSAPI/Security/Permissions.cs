/*
 * Authorizes the current user against named permissions and lists the permissions assigned to the
 * user's group. Check finds the permission by name and walks up its Parent chain, passing as soon
 * as any level lists the user's group and otherwise throwing SecurityException with a resource
 * message. Each public method opens and disposes its own WebEntityWrapper context, and both
 * resolve the group through UserManager.
 */
using System.Linq;
using System;
using System.Data.Objects;
using System.Collections.Generic;
using PropertiesHelper.Resources;
using System.Security;

namespace ObnoLix.Security
{
    public class Permissions
    {

        /// <summary>
        /// check current user permission. Throws a SecurityException if isn't permit
        /// </summary>
        /// <param name="pemissionName"></param>
        internal static void Check(string pemissionName)
        {
            using (var wrapProvider = new WebEntityWrapper())
            {
                var context = wrapProvider.Context;
                // An empty Users set is rejected as an invalid login before any lookup.
                if (context.Users.Count() == 0)
                    throw new SecurityException(PropertiesHelper.Resources.Exceptions.ExceptionsResources.User_InvalidLogin);

                var userGroup = GetCurrentUserPermGroup(context);

                // Execute loads the permissions with Parent and PermGroup, and FirstOrDefault then
                // matches the name in memory. An unknown name is rejected.
                var perm = context.Permissions.Include("Parent").Include("PermGroup").Execute(MergeOption.AppendOnly).FirstOrDefault(
                    elem => elem.Name == pemissionName);

                if (perm == null)
                    throw new SecurityException(PropertiesHelper.Resources.Exceptions.ExceptionsResources.User_InvalidPermissions);

                // Grants inherit downward. If Edit's parent is Manage and only Manage lists the
                // group, the first pass fails, perm becomes Manage, and the check returns.
                // Reaching a null Parent means insufficient privileges.
                while (perm != null)
                {
                    if (perm.PermGroup.Contains(userGroup))
                        return;

                    perm = perm.Parent;
                }

                throw new SecurityException(PropertiesHelper.Resources.Exceptions.ExceptionsResources.User_InsufficientPrivileges);
            }
        }

        /// <summary>
        /// Returns list of permissions 
        /// </summary>
        /// <returns></returns>
        public static List<string> GetAllowedActions()
        {
            using (var wrapProvider = new WebEntityWrapper())
            {
                var context = wrapProvider.Context;

                var userPermGroup = GetCurrentUserPermGroup(context);

                // Reloads the group with Permissions included. Only directly assigned permissions
                // are listed, not their children.
                userPermGroup = context.PermGroup.Include("Permissions").FirstOrDefault(gr => gr.GrpID == userPermGroup.GrpID);

                var result = new List<string>(userPermGroup.Permissions.Count);
                foreach (var perm in userPermGroup.Permissions)
                    result.Add(perm.Name);

                return result;
            }

        }

        /// <summary>
        /// return user permgroup
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        private static PermGroup GetCurrentUserPermGroup(WebEntities context)
        {
            return UserManager.GetCurrentUser(context).PermGroup;
        }

        /// <summary>
        /// Walks depth-first, each node before its children, collecting the names of nodes whose
        /// PermGroup holds permGroup.
        /// </summary>
        private static List<string> TraversPemissions(Permission permNode, PermGroup permGroup, bool collect)
        {
            var result = new List<string>();

            if (permNode.PermGroup.Contains(permGroup))
                result.Add(permNode.Name);

            if (permNode.Children == null || permNode.Children.Count == 0)
                return result;

            foreach (var item in permNode.Children)
                result.AddRange(TraversPemissions(item, permGroup, collect));

            return result;
        }
    }
}

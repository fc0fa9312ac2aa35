/*
 * Synchronizes members of a configured Active Directory group into the user database, as a timed
 * job or on demand through ADSyncNow. Execute resolves the domain and makes sure it has a Domain
 * row. GetAllActiveDirectoryObjects then finds the group over LDAP and sets _path and _rootGroup,
 * which ScanActiveDirectory needs to walk members and nested groups into _list. Correlation
 * compares _list with that domain's database users to add, update and delete users. These steps
 * share instance fields that are reset at the start of each run, apart from _errorMessage, which
 * only ADSyncNow resets.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices;
using ObnoLix.Utility;
using System.Collections;
using ObnoLix.Security;
using System.Runtime.InteropServices;
using System.Linq;
using System.Text;
using PropertiesHelper.Resources.Alarms;
using ObnoLix;

namespace ObnoLix
{
    internal class UserSynchronizationManager : TimedJob
    {
        /// <summary>
        /// The name of the thread
        /// </summary>
        private const string USER_SYNCHRONIZATION_JOB_NAME = "UserSynchronization";
        private static UserSynchronizationManager _instanse = new UserSynchronizationManager();

        /// <summary>
        /// AD users gathered in one run, unique by Login, later compared with the database.
        /// </summary>
        List<User> _list = new List<User>();
        string _path = "";
        string _rootGroup;
        /// <summary>
        /// Names of groups already scanned in this run, used to stop on groups that contain each
        /// other.
        /// </summary>
        List<string> _groups = new List<string>();
        /// <summary>
        /// Holds the alarm text when a run fails or the group is not found; ADSyncNow returns it.
        /// </summary>
        string _errorMessage;
        public static UserSynchronizationManager Instance
        {
            get { return _instanse; }
        }
        //Preventing instantiation
        private UserSynchronizationManager()
        {
            JobName = USER_SYNCHRONIZATION_JOB_NAME;
        }

        /// <summary>
        /// Runs a sync on the caller's thread and returns null on success, or the alarm text of the
        /// failure.
        /// </summary>
        public string ADSyncNow()
        {
            _errorMessage = null;
            Execute();
            return _errorMessage;
        }
        protected override void Execute()
        {
            try
            {
                string configuredDomain = ConfigWrapper.Instance.Read("ADDomain");
                // An empty ADDomain setting falls back to the process user's domain; for example,
                // setting "" with a user in domain emea gives "EMEA", and setting "corp" gives
                // "CORP".
                var currentDomainName = (configuredDomain == "" ? Environment.UserDomainName : configuredDomain).ToUpper();

                // For a local account Environment.UserDomainName is the machine name, so a match
                // is treated as no domain to sync and the run ends without an alarm.
                if (Environment.MachineName.ToUpper() == currentDomainName)
                {
                    return;
                }

                //Retrieve all domains list
                List<Domain> domains = UserManager.GetAllDomains();

                //Add current domain if not exist
                if (domains.Count(dom => dom.DomainName == currentDomainName) == 0)
                {
                    // AddDomain may return null; the list is then left as is and the run
                    // continues.
                    Domain newDomain = UserManager.AddDomain(currentDomainName,true);
                    if (newDomain != null)
                    {
                        domains.Add(newDomain);
                    }
                }


                // Cleared before the search so a failed lookup leaves no users from an earlier
                // run.
                _list.Clear();
                //Get all users from active directory
                ResultPropertyValueCollection members = GetAllActiveDirectoryObjects(currentDomainName);
                // Null means the group was not found and the alarm is already raised; skipping
                // Correlation here keeps an empty _list from marking every database user of the
                // domain for deletion.
                if (members == null)
                {
                    return;
                }
                // Must be emptied each run, or groups seen in an earlier run would be skipped as
                // cycles.
                _groups.Clear();
                //Scan groups
                ScanActiveDirectory(members, _rootGroup);

                //Correlation on current domain
                Correlation(currentDomainName);
            }
            catch (COMException)
            {
                // DirectoryServices reports LDAP connection and search failures as COMException,
                // which gets its own alarm; any other error raises the general sync-failed alarm.
                NotifyManager.Instance.RaiseADAlarm(AlarmsResources.Alarm_ADCannotConnectToAD, null);
                _errorMessage = AlarmsResources.Alarm_ADCannotConnectToAD;
            }
            catch(Exception)
            {
                NotifyManager.Instance.RaiseADAlarm(AlarmsResources.Alarm_ADSyncFailed, null);
                _errorMessage = AlarmsResources.Alarm_ADSyncFailed;
            }
        }

        private ResultPropertyValueCollection GetAllActiveDirectoryObjects(string domainName)
        {
            // Kept for ScanActiveDirectory, which appends each member's distinguished name to it.
            _path = "LDAP://" + domainName;

            using (DirectoryEntry directoryEntry = new DirectoryEntry())
            {

                directoryEntry.Path = _path;
                using (DirectorySearcher directorySearcher = new DirectorySearcher(directoryEntry))
                {
                    //Retrieve ADGroup from configuration file
                    string ADGroup = ConfigWrapper.Instance.Read("ADGroup");
                    // For example, ADGroup "Ops (EU)" gives the filter
                    // (&(objectClass=group)(name=Ops \28EU\29)).
                    directorySearcher.Filter = "(&(objectClass=group)(name=" + EscapeLdapFilterValue(ADGroup) + "))";
                    directorySearcher.PropertiesToLoad.Add("member");
                    directorySearcher.PropertiesToLoad.Add("name");


                    // FindOne returns only the first match, so if several groups share the name
                    // only one is synchronized.
                    SearchResult results = directorySearcher.FindOne();
                    if (results == null)
                    {
                        NotifyManager.Instance.RaiseADAlarm(string.Format(AlarmsResources.Alarm_ADGroupNotFound, ADGroup), null);
                        _errorMessage = string.Format(AlarmsResources.Alarm_ADGroupNotFound, ADGroup);
                        return null;
                    }

                    //Get all members of ADGroup
                    ResultPropertyValueCollection members = results.Properties["member"];
                    // The group's own name seeds the visited set in ScanActiveDirectory.
                    _rootGroup = results.Properties["name"][0].ToString();
                    return members;
                }
            }
        }

        /// <summary>
        /// Escapes the characters that carry meaning in an LDAP search filter as a backslash plus
        /// two hex digits, one input character at a time, so an inserted backslash is never escaped
        /// again; null and empty values are returned unchanged.
        /// </summary>
        private static string EscapeLdapFilterValue(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            StringBuilder escaped = new StringBuilder();
            foreach (char ch in value)
            {
                switch (ch)
                {
                    case '\\': escaped.Append("\\5c"); break;
                    case '*': escaped.Append("\\2a"); break;
                    case '(': escaped.Append("\\28"); break;
                    case ')': escaped.Append("\\29"); break;
                    case '\0': escaped.Append("\\00"); break;
                    default: escaped.Append(ch); break;
                }
            }
            return escaped.ToString();
        }

        private void ScanActiveDirectory(ResultPropertyValueCollection members, string groupName)
        {
            //in case we already scanned this group -> this mean we have circular reference
            if (_groups.Contains(groupName))
            {
                // A group seen before in this run is skipped, which stops recursion on a cycle
                // such as A containing B containing A; a group nested in two places is also
                // scanned only once.
                return;
            }
            _groups.Add(groupName);

            for (int i = 0; i < members.Count; i++)
            {
                // Members are distinguished names, so the entry path becomes the domain path plus
                // that name; each entry is tried as a user first and as a group only when no user
                // is found.
                using (DirectoryEntry entry = new DirectoryEntry(_path + "/" + members[i]))
                {
                    using (DirectorySearcher search = new DirectorySearcher(entry))
                    {
                        search.Filter = "(&(objectClass=user))";
                        search.PropertiesToLoad.Add("name");
                        search.PropertiesToLoad.Add("sn");
                        search.PropertiesToLoad.Add("givenName");
                        search.PropertiesToLoad.Add("CN");
                        search.PropertiesToLoad.Add("samaccountname");
                        search.PropertiesToLoad.Add("telephonenumber");
                        search.PropertiesToLoad.Add("mail");
                        search.PropertiesToLoad.Add("useraccountcontrol");
                        // member is loaded so that, when the group filter below reuses this
                        // searcher, the nested group's members come back with the result.
                        search.PropertiesToLoad.Add("member");

                        SearchResult result = search.FindOne();
                        if (result != null) //if result is user 
                        {
                            AddUserToList(result.Properties);
                        }
                        else
                        {
                            search.Filter = "(&(objectClass=group))";
                            result = search.FindOne();
                            if (result != null)  //if result is group -> scan this group also
                            {
                                // Recurses into the nested group, so users from every nesting
                                // level end up in the same _list.
                                ScanActiveDirectory(result.Properties["member"], result.Properties["name"][0].ToString());
                            }
                        }

                    }
                }
            }
        }

        private void AddUserToList(ResultPropertyCollection props)
        {
            UserComparer comperer = new UserComparer();
            User user = new User();
            user.IsActiveDirectoryUser = true;
            // useraccountcontrol is a bit field whose bit 2 marks a disabled account: 514 (512 +
            // 2) gives Active false, while 512 gives true.
            int x = Convert.ToInt32(props["useraccountcontrol"][0]);
            user.Active = !((x & 2) == 2);
            // Optional attributes default to an empty string, but samaccountname and
            // useraccountcontrol are read without a presence check.
            user.Email = props.Contains("mail") ? props["mail"][0].ToString() : "";
            user.Phone = props.Contains("telephonenumber") ? props["telephonenumber"][0].ToString() : "";
            user.Login = props["samaccountname"][0].ToString();
            user.FirstName = props.Contains("givenName") ? props["givenName"][0].ToString() : "";
            user.LastName = props.Contains("sn") ? props["sn"][0].ToString() : "";
            // When both givenName and sn are missing, the display name goes into FirstName and
            // LastName stays empty.
            if (!props.Contains("givenName") && !props.Contains("sn"))
            {
                user.FirstName = props["name"][0].ToString();
            }
           
            // A login reached twice, such as through two nested groups, keeps only the first copy.
            if (!_list.Contains(user, comperer))
            {
                _list.Add(user);
            }
        }

        private void Correlation(string domainName)
        {
            //Get all users from database
            List<User> dbUsers = UserManager.GetAllUsers();
            
            //Compare current domain from database with AD -> get users that only appear in AD and users that only appear in the database
            UserComparer comperer = new UserComparer();

            // With AD logins {a, b} and database logins {b, c} in this domain, adedUsers is {a}
            // and removedUsers is {c}. Both are deferred queries, evaluated when their loops run,
            // against dbUsers read before any add or delete.
            IEnumerable<User> adedUsers = _list.Except(dbUsers.Where(u => u.Domain != null && u.Domain.DomainName == domainName), comperer);
            IEnumerable<User> removedUsers = dbUsers.Except(_list, comperer).Where(u => u.Domain != null && u.Domain.DomainName == domainName);

            using (var webEntityWrapper = new WebEntityWrapper())
            {
                WebEntities context = webEntityWrapper.Context;
                Domain currDomain = context.Domains.FirstOrDefault(d => d.DomainName == domainName);
                foreach (User u in adedUsers)
                {
                    // New users get the ReadOnly permission group; if no group has that name,
                    // PermGroup is null.
                    PermGroup permGroup = context.PermGroup.FirstOrDefault(g => g.Name == "ReadOnly");

                    u.PermGroup = permGroup;
                    u.Domain = currDomain;
                    try
                    {
                        UserManager.AddUser(u, "", null, true);
                    }
                    catch
                    {
                        // AcceptAllChanges marks every entity tracked by this context as
                        // unchanged, so whatever the failed add left pending here is not written
                        // by a later SaveChanges on this context; the loop goes on with the next
                        // user.
                        context.AcceptAllChanges();
                        NotifyManager.Instance.RaiseADAlarm(string.Format(AlarmsResources.Aarm_ADAddUserFailure, u.Login), null);
                    }
                }

                //Get all users from database that include their domain
                List<User> users = context.Users.Include("Domain").Where(u => u.Domain != null && u.Domain.DomainName == domainName).ToList<User>();

                // Users are read again from this context after the adds, so that the edits below
                // are tracked by it and saved through it.
                foreach (User user in users)
                {
                    // Matching is by exact Login; database users with no AD entry are left
                    // untouched here and handled by the delete loop.
                    var userFromAD = _list.FirstOrDefault(u => u.Login == user.Login);

                    //If user exists on both AD and database and one of its info changed -> update values
                    if (userFromAD != null &&
                       (user.LastName != userFromAD.LastName ||
                       user.FirstName != userFromAD.FirstName ||
                       user.Phone != userFromAD.Phone ||
                        user.Email != userFromAD.Email ||
                       user.Active != userFromAD.Active))
                    {

                        user.LastName = userFromAD.LastName;
                        user.FirstName = userFromAD.FirstName;
                        user.Phone = userFromAD.Phone;
                        user.Email = userFromAD.Email;
                        user.Active = userFromAD.Active;
                        try
                        {
                            // Each changed user is saved on its own, so a failure loses only that
                            // user's update and is cleared by AcceptAllChanges before the next
                            // one.
                            context.ApplyCurrentValues<User>("Users", user);
                            ChangeMonitor.Instance.SetChange(context, user, ChangeStatus.Update);
                            context.SaveChanges();
                            
                        }
                        catch
                        {
                            context.AcceptAllChanges();
                            NotifyManager.Instance.RaiseADAlarm(string.Format(AlarmsResources.Aarm_ADUpdateUserFailure, user.Login), null);
                        }
                    }
                }

                foreach (User u in removedUsers)
                {
                    try
                    { 
                        // Deletion goes through UserManager by UserID, using users from the
                        // snapshot read before any change.
                        UserManager.DeleteUser(u.UserID, true);
                    }
                    catch
                    {
                        context.AcceptAllChanges();
                        NotifyManager.Instance.RaiseADAlarm(string.Format(AlarmsResources.Aarm_ADRemoveUserFailure, u.Login), null);
                    }          
                }
            }
        }
    }

    /// <summary>
    /// Treats two users as equal when their Login strings are equal under the case-sensitive
    /// ordinal comparison of string.Equals; the hash is taken from the user's ToString text.
    /// </summary>
    internal class UserComparer : IEqualityComparer<User>
    {
        public bool Equals(User u1, User u2)
        {
            if (u1.Login.Equals(u2.Login))
            {
                return true;
            }
            return false;
        }

        public int GetHashCode(User obj)
        {
            return obj.ToString().GetHashCode();
        }
    }
}

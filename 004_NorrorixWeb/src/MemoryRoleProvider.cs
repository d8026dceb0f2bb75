/*
 * Implements an ASP.NET role provider in memory. m_Roles lists the defined role names, and
 * m_RoleUsers maps each user name, compared case-insensitively in the current culture, to the
 * roles that user holds. Roles must be created with CreateRole before AddUsersToRoles assigns
 * them, and the users must exist in the configured membership provider. Queries scan the map with
 * LINQ, while role names are compared with case through List.Contains. Reset discards every role
 * and assignment, and both fields belong to the instance.
 */
namespace Norrorix.Web
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web.Security;
    using System.Globalization;

    public class MemoryRoleProvider : RoleProvider
    {
        #region ctor

        public MemoryRoleProvider()
        {
            Reset();
        }

        #endregion ctor

        /// <summary>
        /// Defined roles in creation order, each name once, compared with case.
        /// </summary>
        private List<string> m_Roles;
        /// <summary>
        /// Maps a user name to the roles it holds. A user appears only after first being added to a
        /// role and keeps an empty list once all of its roles are removed.
        /// </summary>
        private Dictionary<string, List<string>> m_RoleUsers;

        public void Reset()
        {
            m_Roles = new List<string>();
            // The comparer makes "Bob" and "bob" one key, which the lookups below rely on.
            m_RoleUsers = new Dictionary<string, List<string>>(StringComparer.CurrentCultureIgnoreCase);
        }

        public override void AddUsersToRoles(string[] usernames, string[] roleNames)
        {
            if(usernames == null)
                throw new ArgumentNullException("usernames");
            if(roleNames == null)
                throw new ArgumentNullException("roleNames");
            // Checked before any user is changed, so an undefined role leaves every user as it was.
            var invalidRoles = from r in roleNames
                               where !m_Roles.Contains(r)
                               select r;
            if(invalidRoles.Count() > 0)
                throw new InvalidOperationException("One or more provided role names are not defined as a role");
            foreach(string username in usernames)
            {
                // Goes through the configured membership provider. If a user is missing, the
                // method throws, and users earlier in the array keep the roles already added to
                // them.
                var user = Membership.GetUser(username);
                if(user == null)
                    throw new InvalidOperationException("User [" + username + "] does not exist");
                // Keyed without regard to case, as the lookups below compare names, so each user
                // has one entry whatever the spelling.
                if(!m_RoleUsers.ContainsKey(username))
                    m_RoleUsers.Add(username, new List<string>());
                // A role the user already holds is not stored again.
                m_RoleUsers[username].AddRange(roleNames.Except(m_RoleUsers[username]));
            }
        }

        public override string ApplicationName { get; set; }

        /// <summary>
        /// A name already defined is ignored, so calling this twice defines the role once.
        /// </summary>
        public override void CreateRole(string roleName)
        {
            if(!m_Roles.Contains(roleName))
                m_Roles.Add(roleName);
        }

        /// <summary>
        /// Removes the role from every user holding it, then from the defined list, and returns
        /// false if it was not defined. With throwOnPopulatedRole, a role that any user holds
        /// throws before anything changes.
        /// </summary>
        public override bool DeleteRole(string roleName, bool throwOnPopulatedRole)
        {
            if(string.IsNullOrEmpty(roleName))
                throw new ArgumentNullException("roleName");
            var roleUsers = from roleUser in m_RoleUsers
                            where roleUser.Value.Contains(roleName)
                            select roleUser.Key;
            int count = roleUsers.Count();
            if(throwOnPopulatedRole && count > 0)
                throw new InvalidOperationException("The role is in use");
            // ToList fixes the holders once, and each one loses its single stored copy of the
            // role.
            foreach(string r in roleUsers.ToList())
            {
                m_RoleUsers[r].Remove(roleName);
            }
            return m_Roles.Remove(roleName);
        }

        /// <summary>
        /// Returns users whose name starts with usernameToMatch, ignoring case, and who hold the
        /// role exactly as spelled. For example, "ad" matches "Admin1" and "adam" if both hold the
        /// role.
        /// </summary>
        public override string[] FindUsersInRole(string roleName, string usernameToMatch)
        {
            if(string.IsNullOrEmpty(roleName))
                throw new ArgumentNullException("roleName");
            if(string.IsNullOrEmpty(usernameToMatch))
                throw new ArgumentNullException("usernameToMatch");
            var users = from roleUser in m_RoleUsers
                        where roleUser.Key.StartsWith(usernameToMatch, StringComparison.CurrentCultureIgnoreCase) &&
                              roleUser.Value.Contains(roleName)
                        select roleUser.Key;
            return users.ToArray();
        }

        public override string[] GetAllRoles()
        {
            // Returns a copy in creation order, so changing the array does not affect the
            // provider.
            return m_Roles.ToArray();
        }

        public override string[] GetRolesForUser(string username)
        {
            if(string.IsNullOrEmpty(username))
                throw new ArgumentNullException("username");
            // Names are compared case-insensitively; a user has one entry.
            var roles = from role in m_RoleUsers
                        where String.Compare(role.Key, username, true, CultureInfo.CurrentCulture) == 0
                        select role.Value;
            // An unknown user yields an empty array rather than null.
            List<string> rolesForUser = roles.FirstOrDefault();
            if(rolesForUser == null)
                return new string[] { };
            return rolesForUser.ToArray();
        }

        public override string[] GetUsersInRole(string roleName)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Keys are unique ignoring case, so at most one entry matches, and a count of one means
        /// the user holds the role.
        /// </summary>
        public override bool IsUserInRole(string username, string roleName)
        {
            if(string.IsNullOrEmpty(username))
                throw new ArgumentNullException("username");
            if(string.IsNullOrEmpty(roleName))
                throw new ArgumentNullException("roleName");
            var usersInRole = from userRole in m_RoleUsers
                           where String.Compare(userRole.Key, username, true, CultureInfo.CurrentCulture) == 0 &&
                                 userRole.Value.Contains(roleName)
                           select userRole.Key;
            return usersInRole.Count() == 1;
        }

        /// <summary>
        /// Users not in the map, or holding none of the roles, are skipped. Role names a user does
        /// not hold are ignored by Remove, so they raise no error.
        /// </summary>
        public override void RemoveUsersFromRoles(string[] usernames, string[] roleNames)
        {
            // Names are matched case-insensitively, as in the lookups above.
            var usersAndRoles = from userRole in m_RoleUsers
                                where usernames.Contains(userRole.Key, StringComparer.CurrentCultureIgnoreCase) && userRole.Value.Where(rname => roleNames.Contains(rname)).Count() != 0
                                select userRole;
            // Removing from the value lists adds or removes no dictionary entries, so the live
            // query can be enumerated while the lists change.
            foreach(var userWithRoleToBeRemoved in usersAndRoles)
            {
                foreach(var roleName in roleNames)
                {
                    // A user holds each role once, so Remove takes it away.
                    userWithRoleToBeRemoved.Value.Remove(roleName);
                }
            }
        }

        /// <summary>
        /// Case-sensitive check against the defined names, the same test AddUsersToRoles applies.
        /// </summary>
        public override bool RoleExists(string roleName)
        {
            return m_Roles.Contains(roleName);
        }
    }
}

/*
 * Implements an ASP.NET membership provider that keeps users in an in-memory list, with passwords
 * and answers held in the static name-keyed maps of MembershipExtensions. CreateUser builds a
 * MembershipUser with a fresh Guid key and records its password and answer. The other methods find
 * users by name, email or key with LINQ over the Users wrapper and compare or replace the stored
 * strings. Reset replaces the user list and restores the enable flags but leaves the stored
 * passwords in place. The policy values are fixed constants, and DeleteUser also strips the user's
 * roles through the static Roles API, so it depends on the configured role manager.
 */
namespace Norrorix.Web
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Web.Security;
    using System.Globalization;

    public class MemoryMembershipProvider : MembershipProvider
    {
        /// <summary>
        /// ResetPassword assigns this password and returns it when the answer is correct.
        /// </summary>
        private const string DefaultPassword = "start123";

        /// <summary>
        /// CreateUser and ChangePassword check none of these values. They are only reported through
        /// the matching policy properties below.
        /// </summary>
        private const int MaxInvalidPasswordAttemptsDefinition = 3;
        private const int MinRequiredNonAlphanumericCharactersDefinition = 1;
        private const int MinRequiredPasswordLengthDefinition = 5;
        private const int PasswordAttemptWindowDefinition = 2;
        private const string PasswordStrengthRegularExpressionDefinition = "";
        private const bool RequiresQuestionAndAnswerDefinition = true;
        private const bool RequiresUniqueEmailDefinition = true;

        private bool m_EnablePasswordReset;
        private bool m_EnablePasswordRetrieval;

        /// <summary>
        /// Wraps the live list without copying it, so each read sees later adds and removals.
        /// Queries run over this wrapper, while changes go through m_Users.
        /// </summary>
        public ReadOnlyCollection<MembershipUser> Users
        {
            get { return new ReadOnlyCollection<MembershipUser>(m_Users); }
        }

        private List<MembershipUser> m_Users;

        #region ctor

        public MemoryMembershipProvider()
        {
            Reset();
        }

        /// <summary>
        /// The constructor calls this, and it can be called again to drop all users. The passwords
        /// and answers stay in the static maps of MembershipExtensions.
        /// </summary>
        public void Reset()
        {
            m_EnablePasswordReset = true;
            m_EnablePasswordRetrieval = true;
            m_Users = new List<MembershipUser>();
        }

        #endregion ctor

        public override string ApplicationName { get; set; }

        /// <summary>
        /// Uses the first user whose name matches exactly, with case. It returns false for an
        /// unknown user or a wrong old password. If the old password matches, a null or empty
        /// newPassword makes SetPassword throw.
        /// </summary>
        public override bool ChangePassword(string username, string oldPassword, string newPassword)
        {
            var users = from user in Users
                        where user.UserName == username
                        select user;

            if(users.Count() == 0)
                return false;

            MembershipUser u = users.First();
            if(u.GetPasswordFromMemory() != oldPassword)
                return false;
            u.SetPassword(newPassword);
            return true;
        }

        public override bool ChangePasswordQuestionAndAnswer(string username, string password, string newPasswordQuestion, string newPasswordAnswer)
        {
            // GetUser returns null for an unknown name, so that case yields false here rather than
            // an exception.
            MembershipUser user = GetUser(username, false);
            if(user == null || user.GetPasswordFromMemory() != password)
                return false;
            // MembershipUser has no setter for the question, so the user is replaced by a copy
            // holding the new one; the password and answer are kept by user name.
            m_Users[m_Users.IndexOf(user)] = new MembershipUser(Name, user.UserName, user.ProviderUserKey, user.Email, newPasswordQuestion, user.Comment,
                user.IsApproved, user.IsLockedOut, user.CreationDate, user.LastLoginDate, user.LastActivityDate, user.LastPasswordChangedDate, user.LastLockoutDate);
            // The answer is stored under the user name, so setting it through the old object also
            // applies to the replacement in the list.
            user.SetPasswordAnswer(newPasswordAnswer);
            return true;
        }

        /// <summary>
        /// Always reports Success. The providerUserKey argument is not used; a new Guid becomes
        /// ProviderUserKey, and that is what GetUser(object, bool) matches.
        /// </summary>
        public override MembershipUser CreateUser(string username, string password, string email, string passwordQuestion, string passwordAnswer, bool isApproved, object providerUserKey, out MembershipCreateStatus status)
        {
            // The positional arguments set the comment, approval and a not-locked-out state. They
            // set creation and password-change times to now, and last login, activity and lockout
            // to DateTime.MinValue.
            MembershipUser user = new MembershipUser(
                Name,
                username,
                Guid.NewGuid(),
                email,
                passwordQuestion,
                "No Comment",
                isApproved,
                false,
                DateTime.Now,
                DateTime.MinValue,
                DateTime.MinValue,
                DateTime.Now,
               DateTime.MinValue
               );

            // SetPassword throws on a null or empty password after the object is built but before
            // it is added, so that call leaves the user list unchanged.
            user.SetPassword(password);
            user.SetPasswordAnswer(passwordAnswer);

            m_Users.Add(user);
            status = MembershipCreateStatus.Success;
            return user;
        }

        /// <summary>
        /// Removes the first user whose name matches exactly, then clears that user's roles.
        /// deleteAllRelatedData is not consulted, and the password stays in the static map.
        /// </summary>
        public override bool DeleteUser(string username, bool deleteAllRelatedData)
        {
            var users = from user in Users
                        where user.UserName == username
                        select user;
            if(users.Count() == 0)
                return false;
            MembershipUser u = users.First();
            if(!m_Users.Remove(u))
                return false;
            // Goes through the configured role provider by name. With MemoryRoleProvider, this
            // removes every role the user holds.
            Roles.RemoveUserFromRoles(username, Roles.GetRolesForUser(username));
            return true;
        }

        public override MembershipUserCollection FindUsersByEmail(string emailToMatch, int pageIndex, int pageSize, out int totalRecords)
        {
            var users = from user in Users
                        where user.Email != null && user.Email.Contains(emailToMatch)
                        select user;
            pageIndex = 0;
            pageSize = 0;
            totalRecords = users.Count();
            return users.ToList().ToCollection();
        }

        /// <summary>
        /// Case-sensitive substring match on the name with no paging. totalRecords is the size of
        /// the returned collection.
        /// </summary>
        public override MembershipUserCollection FindUsersByName(string usernameToMatch, int pageIndex, int pageSize, out int totalRecords)
        {
            var users = (from user in Users
                         where user.UserName.Contains(usernameToMatch)
                         select user).ToList().ToCollection();
            totalRecords = users.Count;
            return users;
        }

        /// <summary>
        /// Ignores the page arguments and returns every user. With three users, totalRecords is 3
        /// and the collection holds all three.
        /// </summary>
        public override MembershipUserCollection GetAllUsers(int pageIndex, int pageSize, out int totalRecords)
        {
            pageIndex = 0;
            pageSize = 0;
            totalRecords = Users.Count;

            return m_Users.ToCollection();
        }

        /// <summary>
        /// MembershipUser derives IsOnline from LastActivityDate. CreateUser sets that date to
        /// DateTime.MinValue, so a newly created user is not counted.
        /// </summary>
        public override int GetNumberOfUsersOnline()
        {
            var users = from user in Users
                        where user.IsOnline
                        select user;
            return users.Count();
        }

        /// <summary>
        /// The stored password is returned only for the user's answer, compared without regard to
        /// case as ResetPassword does.
        /// </summary>
        public override string GetPassword(string username, string answer)
        {
            var users = from user in Users
                        where user.UserName == username
                        select user;
            // An unknown name throws instead of returning null. A wrong answer throws
            // MembershipPasswordException below.
            if(users.Count() == 0)
                throw new InvalidOperationException("No such user");
            MembershipUser u = users.First();
            if(String.Compare(u.GetPasswordAnswer(), answer, true, CultureInfo.CurrentCulture) != 0)
                throw new MembershipPasswordException("The password answer is wrong");
            return u.GetPasswordFromMemory();
        }

        /// <summary>
        /// userIsOnline is ignored. The method returns the first exact, case-sensitive name match
        /// or null, and ChangePasswordQuestionAndAnswer relies on that null.
        /// </summary>
        public override MembershipUser GetUser(string username, bool userIsOnline)
        {
            return (from u in Users
                    where u.UserName == username
                    select u).FirstOrDefault();
        }

        public override MembershipUser GetUser(object providerUserKey, bool userIsOnline)
        {
            // userIsOnline only asks to mark the user active, so the key alone finds the user.
            if(providerUserKey == null)
                throw new ArgumentNullException("providerUserKey");
            // Equals(object, object) compares the stored Guid with the key by value, so a boxed
            // Guid equal to the one from CreateUser finds that user.
            return (from u in Users
                    where Equals(u.ProviderUserKey, providerUserKey)
                    select u).FirstOrDefault();
        }

        /// <summary>
        /// Matches the email exactly, with case, and the first match wins. When no user matches, it
        /// returns string.Empty rather than null.
        /// </summary>
        public override string GetUserNameByEmail(string email)
        {
            MembershipUser u =
                        (from user in Users
                         where user.Email == email
                         select user).FirstOrDefault();
            if(u != null)
                return u.UserName;
            return string.Empty;
        }

        public override int MaxInvalidPasswordAttempts
        {
            get { return MaxInvalidPasswordAttemptsDefinition; }
        }

        public override int MinRequiredNonAlphanumericCharacters
        {
            get { return MinRequiredNonAlphanumericCharactersDefinition; }
        }

        public override int MinRequiredPasswordLength
        {
            get { return MinRequiredPasswordLengthDefinition; }
        }

        public override int PasswordAttemptWindow
        {
            get { return PasswordAttemptWindowDefinition; }
        }

        /// <summary>
        /// Reported as clear, which matches the plain strings that MembershipExtensions keeps and
        /// GetPassword returns.
        /// </summary>
        public override MembershipPasswordFormat PasswordFormat
        {
            get { return MembershipPasswordFormat.Clear; }
        }

        public override string PasswordStrengthRegularExpression
        {
            get { return PasswordStrengthRegularExpressionDefinition; }
        }

        public override bool RequiresQuestionAndAnswer
        {
            get { return RequiresQuestionAndAnswerDefinition; }
        }

        public override bool RequiresUniqueEmail
        {
            get { return RequiresUniqueEmailDefinition; }
        }

        /// <summary>
        /// The name must match exactly, while the answer is compared by lowering both sides with
        /// the current culture. For example, a stored "Blue" accepts "BLUE". On success the
        /// password becomes DefaultPassword and is returned. Otherwise string.Empty is returned
        /// instead of an exception.
        /// </summary>
        public override string ResetPassword(string username, string answer)
        {
            MembershipUser user =
                       (from u in Users
                        where u.UserName == username && u.GetLoweredPasswordAnswer() == answer.ToLower(CultureInfo.CurrentCulture)
                        select u).FirstOrDefault();
            if(user != null)
            {
                user.SetPassword(DefaultPassword);
                return DefaultPassword;
            }
            return string.Empty;
        }

        public override bool UnlockUser(string userName)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// A changed MembershipUser cannot be saved through this provider.
        /// ChangePasswordQuestionAndAnswer replaces the object in the list instead.
        /// </summary>
        public override void UpdateUser(MembershipUser user)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns true only when exactly one user has this name and password. Because of
        /// &amp;&amp;, the password is read only for users whose name matches.
        /// </summary>
        public override bool ValidateUser(string username, string password)
        {
            var users = from user in Users
                        where user.UserName == username && user.GetPasswordFromMemory() == password
                        select user;
            return users.Count() == 1;
        }

        /// <summary>
        /// Reset sets this flag to true, and nothing else in this class changes it.
        /// </summary>
        public override bool EnablePasswordReset
        {
            get { return m_EnablePasswordReset; }
        }

        public override bool EnablePasswordRetrieval
        {
            get { return m_EnablePasswordRetrieval; }
        }
    }
}

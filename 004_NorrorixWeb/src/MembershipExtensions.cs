/*
 * Keeps each MembershipUser's password and password answer in two static dictionaries keyed by
 * user name, outside the user object, and adds a helper that copies a list into a
 * MembershipUserCollection. The set methods insert or overwrite the entry for a name. The get
 * methods throw InvalidOperationException when no entry exists, so a password or answer must be
 * set before it is read. Because the maps are static and keyed only by name, every provider
 * instance in the process shares them. A new MembershipUser object with the same name finds the
 * values stored for an earlier one.
 */
namespace Norrorix.Web
{
    using System;
    using System.Web.Security;
    using System.Collections.Generic;
    using System.Globalization;

    internal static class MembershipExtensions
    {
        /// <summary>
        /// Copies the users into a new collection in list order and leaves the source list
        /// unchanged.
        /// </summary>
        internal static MembershipUserCollection ToCollection(this List<MembershipUser> source)
        {
            MembershipUserCollection result = new MembershipUserCollection();
            foreach(MembershipUser user in source)
            {
                result.Add(user);
            }
            return result;
        }

        /// <summary>
        /// Maps a user name to its password as given. Nothing in this class removes an entry, so
        /// the password stays stored under the name after the user object is gone.
        /// </summary>
        private static Dictionary<string, string> s_UserPasswords = new Dictionary<string, string>();
        internal static void SetPassword(this MembershipUser user, string password)
        {
            // An empty password is rejected as well as null, and both throw ArgumentNullException.
            if(string.IsNullOrEmpty(password))
                throw new ArgumentNullException("password");
            // Either branch leaves one entry per name, so a second call replaces the first
            // password.
            if(!s_UserPasswords.ContainsKey(user.UserName))
                s_UserPasswords.Add(user.UserName, password);
            else
                s_UserPasswords[user.UserName] = password;
        }

        internal static string GetPasswordFromMemory(this MembershipUser user)
        {
            if(!s_UserPasswords.ContainsKey(user.UserName))
                throw new InvalidOperationException("User has no associated password");
            return s_UserPasswords[user.UserName];
        }

        private static Dictionary<string, string> s_UserPasswordAnswers = new Dictionary<string, string>();
        /// <summary>
        /// Unlike SetPassword, this accepts any answer value and stores it as given.
        /// </summary>
        internal static void SetPasswordAnswer(this MembershipUser user, string passwordAnswer)
        {
            if(!s_UserPasswordAnswers.ContainsKey(user.UserName))
                s_UserPasswordAnswers.Add(user.UserName, passwordAnswer);
            else
                s_UserPasswordAnswers[user.UserName] = passwordAnswer;
        }

        internal static string GetPasswordAnswer(this MembershipUser user)
        {
            if(!s_UserPasswordAnswers.ContainsKey(user.UserName))
                throw new InvalidOperationException("MembershipUser does not have any associated password answers");
            return s_UserPasswordAnswers[user.UserName];
        }

        /// <summary>
        /// Lowers the answer with the current culture, as ResetPassword does for the supplied
        /// answer, so the two strings compare without regard to case.
        /// </summary>
        internal static string GetLoweredPasswordAnswer(this MembershipUser user)
        {
            if(!s_UserPasswordAnswers.ContainsKey(user.UserName))
                throw new InvalidOperationException("MembershipUser does not have any associated password answers");
            return s_UserPasswordAnswers[user.UserName].ToLower(CultureInfo.CurrentCulture);
        }
    }
}

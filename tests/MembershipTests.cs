/*
 * Drives the Membership and Roles facades end to end: creating, finding, validating and deleting
 * users, changing passwords and security questions, resetting passwords, and managing role
 * membership. The assertions also check case-insensitive matching, refusal of unknown names, and
 * what happens when a role is given twice or a member is deleted. CreateUser gives every user the
 * same password, question and answer, so later calls in a test can rely on them. Most tests leave
 * their users and roles in the store.
 */
using System;
using System.Linq;
using System.Web.Security;
using Xunit;

namespace Norrorix.Web.Tests
{
    /// <summary>
    /// The providers come from App.config, and their users and roles are shared: each test has
    /// its own names.
    /// </summary>
    public class MembershipTests
    {
        /// <summary>
        /// The status is discarded; Membership.CreateUser returns null when creation fails, so a
        /// failure surfaces only in later assertions.
        /// </summary>
        private static MembershipUser CreateUser(string name)
        {
            MembershipCreateStatus status;
            return (Membership.CreateUser(name, "secret1!", name + "@example.org", "Pet?", "Rex", true, out status));
        }

        /// <summary>
        /// The Cast is needed because MembershipUserCollection is not a generic collection.
        /// </summary>
        private static string[] Names(MembershipUserCollection users)
        {
            return (users.Cast<MembershipUser>().Select(user => user.UserName).ToArray());
        }

        [Fact]
        public void MembershipManagesUsers()
        {
            MembershipUser ann = CreateUser("manage.ann");
            CreateUser("manage.bob");

            Assert.True(Membership.ValidateUser("manage.ann", "secret1!"));
            Assert.Equal("manage.ann@example.org", Membership.GetUser("manage.ann").Email);
            Assert.Equal("manage.ann", Membership.GetUser(ann.ProviderUserKey).UserName);
            // A partial name is expected to find only the matching user, not the second one
            // created above.
            Assert.Equal(new[] { "manage.ann" }, Names(Membership.FindUsersByName("manage.an")));
            Assert.Equal(new[] { "manage.bob" }, Names(Membership.FindUsersByEmail("manage.bob@")));
            Assert.Contains("manage.bob", Names(Membership.GetAllUsers()));
            // No user is expected to count as online, even right after a successful validation.
            Assert.Equal(0, Membership.GetNumberOfUsersOnline());
            // The stored answer is expected to match regardless of case, since the answer passed
            // here is in upper case.
            Assert.Equal("secret1!", Membership.Provider.GetPassword("manage.ann", "REX"));
            Assert.Throws<MembershipPasswordException>(() => Membership.Provider.GetPassword("manage.ann", "Cat"));
            Assert.True(Membership.Provider.ChangePassword("manage.ann", "secret1!", "secret2!"));
            // The current password is the one changed on the previous line.
            Assert.True(Membership.Provider.ChangePasswordQuestionAndAnswer("manage.ann", "secret2!", "Car?", "Volvo"));
            // Resetting with the new answer is expected to return a fixed reset password.
            Assert.Equal("start123", Membership.Provider.ResetPassword("manage.ann", "Volvo"));
            Assert.True(Membership.DeleteUser("manage.ann"));
            Assert.Null(Membership.GetUser("manage.ann"));
        }

        [Fact]
        public void ChangePasswordNeedsTheOldPassword()
        {
            CreateUser("change.ann");

            // An unknown user makes ChangePassword return false rather than throw.
            Assert.False(Membership.Provider.ChangePassword("change.nobody", "secret1!", "secret2!"));
            Assert.False(Membership.Provider.ChangePassword("change.ann", "wrong", "secret2!"));
            Assert.True(Membership.Provider.ChangePassword("change.ann", "secret1!", "secret2!"));
            Assert.True(Membership.ValidateUser("change.ann", "secret2!"));
            Assert.False(Membership.ValidateUser("change.ann", "secret1!"));
        }

        [Fact]
        public void ChangePasswordQuestionAndAnswerNeedsThePassword()
        {
            CreateUser("question.ann");

            Assert.False(Membership.Provider.ChangePasswordQuestionAndAnswer("question.nobody", "secret1!", "Car?", "Volvo"));
            Assert.False(Membership.Provider.ChangePasswordQuestionAndAnswer("question.ann", "wrong", "Car?", "Volvo"));
            Assert.True(Membership.Provider.ChangePasswordQuestionAndAnswer("question.ann", "secret1!", "Car?", "Volvo"));
            Assert.Equal("Car?", Membership.GetUser("question.ann").PasswordQuestion);
            // After the question changes, the old answer gives an empty string instead of an
            // exception, while the new answer matches in any case.
            Assert.Equal(string.Empty, Membership.Provider.ResetPassword("question.ann", "Rex"));
            Assert.Equal("start123", Membership.Provider.ResetPassword("question.ann", "VOLVO"));
            // The reset password is expected to work for logging in.
            Assert.True(Membership.ValidateUser("question.ann", "start123"));
        }

        [Fact]
        public void UsersAreFoundByKeyWhateverTheOnlineState()
        {
            MembershipUser ann = CreateUser("key.ann");

            // The userIsOnline flag must not affect lookup by key.
            Assert.Equal("key.ann", Membership.Provider.GetUser(ann.ProviderUserKey, true).UserName);
            Assert.Equal("key.ann", Membership.Provider.GetUser(ann.ProviderUserKey, false).UserName);
        }

        [Fact]
        public void UnknownUsersAndEmptyPasswordsAreRefused()
        {
            MembershipCreateStatus status;

            // Unlike ChangePassword, GetPassword for an unknown user throws.
            Assert.Throws<InvalidOperationException>(() => Membership.Provider.GetPassword("refused.nobody", "Rex"));
            // An empty password is refused with ArgumentNullException, and the next line checks
            // that nothing was stored.
            Assert.Throws<ArgumentNullException>(() => Membership.Provider.CreateUser("refused.ann", string.Empty, "ann@example.org", "Pet?", "Rex", true, null, out status));
            Assert.Null(Membership.GetUser("refused.ann"));
        }

        [Fact]
        public void RolesManageUsersInRoles()
        {
            CreateUser("roles.ann");
            CreateUser("roles.bob");
            Roles.CreateRole("RolesEditor");
            Roles.CreateRole("RolesReader");

            // Puts both users into both roles in one call.
            Roles.AddUsersToRoles(new[] { "roles.ann", "roles.bob" }, new[] { "RolesEditor", "RolesReader" });

            Assert.True(Roles.RoleExists("RolesEditor"));
            Assert.Contains("RolesReader", Roles.GetAllRoles());
            // The roles are expected in exactly this order.
            Assert.Equal(new[] { "RolesEditor", "RolesReader" }, Roles.GetRolesForUser("roles.ann"));
            Assert.True(Roles.IsUserInRole("roles.bob", "RolesEditor"));
            // The search text is expected to match the start of the user name in any case.
            Assert.Equal(new[] { "roles.bob" }, Roles.FindUsersInRole("RolesEditor", "ROLES.B"));
            Roles.RemoveUsersFromRoles(new[] { "roles.bob" }, new[] { "RolesEditor" });
            Assert.False(Roles.IsUserInRole("roles.bob", "RolesEditor"));
            // With throwOnPopulatedRole set, a role that still has members cannot be deleted;
            // passing false deletes it and removes its members.
            Assert.Throws<InvalidOperationException>(() => Roles.DeleteRole("RolesReader", true));
            Assert.True(Roles.DeleteRole("RolesReader", false));
            Assert.False(Roles.IsUserInRole("roles.ann", "RolesReader"));
            Assert.False(Roles.RoleExists("RolesReader"));
        }

        [Fact]
        public void RolesMatchUserNamesWithoutRegardToCase()
        {
            CreateUser("case.ann");
            // Two users whose names differ only by case can both be created.
            CreateUser("CASE.ANN");
            Roles.CreateRole("CaseEditor");
            try
            {
                Roles.AddUsersToRoles(new[] { "case.ann" }, new[] { "CaseEditor" });
                // Adding the second spelling is expected to raise no error, and removal through a
                // third spelling clears the membership.
                Roles.AddUsersToRoles(new[] { "CASE.ANN" }, new[] { "CaseEditor" });

                Assert.True(Roles.IsUserInRole("case.ann", "CaseEditor"));
                Roles.RemoveUsersFromRoles(new[] { "Case.Ann" }, new[] { "CaseEditor" });
                Assert.False(Roles.IsUserInRole("case.ann", "CaseEditor"));
            }
            finally
            {
                // Membership's user collections tell no names apart by case, so GetAllUsers needs one of the two gone
                Membership.DeleteUser("CASE.ANN");
            }
        }

        [Fact]
        public void RolesNeedAnExistingUserAndADefinedRole()
        {
            CreateUser("undefined.ann");
            Roles.CreateRole("UndefinedEditor");

            // An unknown user or an undefined role throws, and the next lines check that no
            // partial assignment is left.
            Assert.Throws<InvalidOperationException>(() => Roles.AddUsersToRoles(new[] { "undefined.nobody" }, new[] { "UndefinedEditor" }));
            Assert.Throws<InvalidOperationException>(() => Roles.AddUsersToRoles(new[] { "undefined.ann" }, new[] { "UndefinedRole" }));
            Assert.Empty(Roles.GetRolesForUser("undefined.ann"));
        }

        [Fact]
        public void ARoleGivenTwiceIsHeldOnceAndRemovedOnce()
        {
            CreateUser("twice.ann");
            Roles.CreateRole("TwiceEditor");

            Roles.AddUsersToRoles(new[] { "twice.ann" }, new[] { "TwiceEditor" });
            Roles.AddUsersToRoles(new[] { "twice.ann" }, new[] { "TwiceEditor" });

            // A role given twice is held once, so one removal is enough.
            Assert.Equal(new[] { "TwiceEditor" }, Roles.GetRolesForUser("twice.ann"));
            Roles.RemoveUsersFromRoles(new[] { "twice.ann" }, new[] { "TwiceEditor" });
            Assert.False(Roles.IsUserInRole("twice.ann", "TwiceEditor"));
        }

        [Fact]
        public void DeletingAUserTakesItOutOfItsRoles()
        {
            CreateUser("deleted.ann");
            Roles.CreateRole("DeletedEditor");
            Roles.AddUsersToRoles(new[] { "deleted.ann" }, new[] { "DeletedEditor" });

            // Deleting the member is expected to take it out of its role as well.
            Assert.True(Membership.DeleteUser("deleted.ann"));

            Assert.False(Roles.IsUserInRole("deleted.ann", "DeletedEditor"));
        }
    }
}

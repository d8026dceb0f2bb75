/*
 * Exercises the menu model without any web stack: container lookup and fallback in MenuManager,
 * sort order inside a container, the chain of selected items, and the CanExecute rules that
 * combine required roles, required users and an IPredicate. Each check first puts a principal on
 * Thread.CurrentPrincipal. The same item or manager is expected to answer differently after the
 * principal changes, so nothing may be cached between calls.
 */
using System.Linq;
using System.Security.Principal;
using System.Threading;
using Norrorix.SmartClient.Interfaces;
using Norrorix.SmartClient.Menu;
using Xunit;

namespace Norrorix.SmartClient.Tests
{
    public class MenuTests
    {
        /// <summary>
        /// Counts its calls so a test can prove the evaluator is skipped when the role check
        /// already fails.
        /// </summary>
        private class CountingPredicate : IPredicate
        {
            public bool Result;
            public int Evaluated;

            public bool Evaluate()
            {
                Evaluated++;
                return (Result);
            }
        }

        /// <summary>
        /// Replaces the principal only for the current thread; a GenericIdentity with a name counts
        /// as authenticated.
        /// </summary>
        private static void SetPrincipal(string name, params string[] roles)
        {
            Thread.CurrentPrincipal = new GenericPrincipal(new GenericIdentity(name), roles);
        }

        /// <summary>
        /// The name doubles as the title, and the item requires the Admin role.
        /// </summary>
        private static BaseMenuItem AdminItem(string name, MenuItemDisabledPolicy policy)
        {
            var item = new BaseMenuItem(name, name, string.Empty, policy);
            item.AddRequiredRoles(new[] { "Admin" });
            return (item);
        }

        [Fact]
        public void MenuManagerFindsContainersByTitleCreatesThemAndFallsBack()
        {
            var manager = new MenuManager();
            MenuItemContainer main = manager.Create("Main");

            Assert.Same(main, manager.Find("Main", false));
            // Without the create flag an unknown title gives null.
            Assert.Null(manager.Find("Other", false));
            // With the create flag an unknown title makes a new container with that title, and
            // later lookups return that same container.
            MenuItemContainer other = manager.Find("Other", true);
            Assert.Equal("Other", other.MenuItemTitle);
            Assert.Same(other, manager.Find("Other", false));
            manager.SetFallbackMenuManager(main);
            // Once a fallback is set, an unknown title returns the fallback instead of null.
            Assert.Same(main, manager.Find("Missing", false));
        }

        [Fact]
        public void ContainerKeepsItsItemsInSortOrderAndFindsThem()
        {
            var container = new MenuItemContainer("Main");

            // The items are added out of order; ChildItems is expected sorted by SortIndex.
            container.AddMenuItem(new BaseMenuItem("Second", "Second", string.Empty) { SortIndex = 2 });
            container.AddMenuItem(new BaseMenuItem("First", "First", string.Empty) { SortIndex = 1 });

            Assert.Equal(new[] { "First", "Second" }, container.ChildItems.Select(item => item.MenuItemName));
            Assert.Equal("Second", container.FindMenuItem("Second").MenuItemTitle);
            Assert.Null(container.FindMenuItem("Third"));
        }

        [Fact]
        public void SelectedMenuItemsFollowTheDependentItems()
        {
            var manager = new MenuManager();
            manager.Create("Main").AddMenuItem(new BaseMenuItem("A", "A", string.Empty));
            // With four arguments the first names the triggering item. Selecting A in Main yields
            // A; the container titled A holds B, triggered by A; the container titled B holds C,
            // so the chain is A, B, C.
            manager.Create("A").AddMenuItem(new BaseMenuItem("A", "B", "B", string.Empty));
            manager.Create("B").AddMenuItem(new BaseMenuItem("B", "C", "C", string.Empty));

            Assert.Equal(new[] { "A", "B", "C" }, manager.GetSelectedMenuItems("A", "Main").Select(item => item.MenuItemName));
            // An unknown container gives an empty result rather than null.
            Assert.Empty(manager.GetSelectedMenuItems("A", "Missing"));
        }

        [Fact]
        public void SelectedMenuItemsAreComputedForEachPrincipal()
        {
            var manager = new MenuManager();
            BaseMenuItem item = AdminItem("A", MenuItemDisabledPolicy.Hide);
            manager.Create("Main").AddMenuItem(item);

            SetPrincipal("guest");
            // A guest sees nothing and an Admin sees the item, both from the same manager.
            Assert.Empty(manager.GetSelectedMenuItems("A", "Main"));
            SetPrincipal("ann", "Admin");
            Assert.Equal(new[] { item }, manager.GetSelectedMenuItems("A", "Main"));
        }

        [Fact]
        public void RolesAndUsersAreEachAnyOfAndBothMustPass()
        {
            var item = new BaseMenuItem("A", "A", string.Empty);
            item.AddRequiredRoles(new[] { "Admin", "User" });

            // Roles are any-of: holding User alone passes.
            SetPrincipal("ann", "User");
            Assert.True(item.CanExecute);
            SetPrincipal("ann", "Guest");
            Assert.False(item.CanExecute);

            item.AddRequiredUsers(new[] { "bob", "carl" });
            // Users are any-of as well, and both checks must pass: a listed user with a listed
            // role passes, an unlisted user fails despite the role, and a listed user without a
            // listed role fails.
            SetPrincipal("carl", "Admin");
            Assert.True(item.CanExecute);
            SetPrincipal("ann", "Admin");
            Assert.False(item.CanExecute);
            SetPrincipal("bob", "Guest");
            Assert.False(item.CanExecute);
        }

        [Fact]
        public void EvaluatorDecidesOnlyAfterRolesAndUsers()
        {
            var evaluator = new CountingPredicate();
            BaseMenuItem item = AdminItem("A", MenuItemDisabledPolicy.Hide);
            item.CanExecuteEvaluator = evaluator;

            SetPrincipal("ann", "Guest");
            Assert.False(item.CanExecute);
            // A zero count proves the evaluator was never called when the role check failed.
            Assert.Equal(0, evaluator.Evaluated);
            SetPrincipal("ann", "Admin");
            // Once the roles pass, the evaluator's result decides.
            Assert.False(item.CanExecute);
            evaluator.Result = true;
            Assert.True(item.CanExecute);
        }

        [Fact]
        public void ItemThatCannotExecuteIsHiddenOrReadOnlyByItsPolicy()
        {
            BaseMenuItem hidden = AdminItem("Hidden", MenuItemDisabledPolicy.Hide);
            BaseMenuItem readOnly = AdminItem("ReadOnly", MenuItemDisabledPolicy.ReadOnly);

            SetPrincipal("ann", "Guest");
            // Hide makes the item invisible without marking it read-only; ReadOnly keeps it
            // visible but read-only.
            Assert.False(hidden.IsVisible);
            Assert.False(hidden.IsReadOnly);
            Assert.True(readOnly.IsVisible);
            Assert.True(readOnly.IsReadOnly);

            SetPrincipal("ann", "Admin");
            // With the role held, both items are visible and the ReadOnly item is no longer
            // read-only.
            Assert.True(hidden.IsVisible);
            Assert.True(readOnly.IsVisible);
            Assert.False(readOnly.IsReadOnly);
        }
    }
}

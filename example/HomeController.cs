/*
 * Exposes three menu-attributed actions and a login action for the example site. Each menu action
 * answers with plain text that lists the current user and, for every ViewData entry, the titles
 * and controller/action pairs of its menu items. Login validates the credentials through
 * Membership before setting a forms authentication cookie, and the Admin action is reachable only
 * by users in the Admin role.
 */
using System.Collections.Generic;
using System.Text;
using System.Web.Mvc;
using System.Web.Security;
using Norrorix.SmartClient.Menu;
using MenuItem = Norrorix.SmartClient.MVC.Menu.MenuItem;

namespace SmartClientExample
{
    public class HomeController : Controller
    {
        [MenuItem("Main", "Home", "Home", SortIndex = 1)]
        public ActionResult Index()
        {
            return (MenuText());
        }

        /// <summary>
        /// The attribute lists the item in the Main menu. Authorize still limits the action itself
        /// to the Admin role.
        /// </summary>
        [MenuItem("Main", "Admin", "Administration", SortIndex = 2)]
        [Authorize(Roles = "Admin")]
        public ActionResult Admin()
        {
            return (MenuText());
        }

        /// <summary>
        /// The first argument names the item that triggers this one, so Details is tied to the Home
        /// item.
        /// </summary>
        [DependentMenuItem("Home", "Details", "Detaljer")]
        public ActionResult Details()
        {
            return (MenuText());
        }

        public ActionResult Login(string userName, string password)
        {
            if (!Membership.ValidateUser(userName, password))
            {
                return (Content("Wrong user name or password", "text/plain"));
            }

            // False makes the cookie last only for the browser session.
            FormsAuthentication.SetAuthCookie(userName, false);
            return (Content("Logged in as " + userName, "text/plain"));
        }

        /// <summary>
        /// Lists what ControllerFactoryEx put into ViewData, and the user's name
        /// </summary>
        private ActionResult MenuText()
        {
            var text = new StringBuilder("User: " + User.Identity.Name + "\n");
            foreach (var entry in ViewData)
            {
                text.AppendLine(entry.Key + ":");
                // An entry holds either a whole container, whose children are listed, or a plain
                // sequence of items.
                var container = entry.Value as MenuItemContainer;
                // The foreach casts every element to the MVC MenuItem, so each entry must hold
                // only such items.
                foreach (MenuItem item in container != null ? container.ChildItems : (IEnumerable<BaseMenuItem>)entry.Value)
                {
                    text.AppendLine("  " + item.MenuItemTitle + " (" + item.ControllerName + "/" + item.MethodName + ")");
                }
            }
            return (Content(text.ToString(), "text/plain"));
        }
    }
}

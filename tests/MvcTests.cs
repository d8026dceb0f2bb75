/*
 * Checks the MVC layer in three steps: ApplicationStart turns the menu attributes on a local
 * HomeController into menu containers, ControllerFactoryEx fills a new controller's ViewData with
 * the menu data of the requested action, and the resource mapper resolves titles per language. The
 * local controller covers a plain menu item, a secured one, a dependent one and an action with no
 * attribute. The factory test builds a bare HttpContext with an in-process session and sets the
 * principal before it creates any controller.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using System.Web.SessionState;
using Norrorix.SmartClient.Interfaces;
using Norrorix.SmartClient.Menu;
using Norrorix.SmartClient.MVC;
using Unity;
using Xunit;
using MenuItem = Norrorix.SmartClient.MVC.Menu.MenuItem;

namespace Norrorix.SmartClient.Tests
{
    /// <summary>
    /// The actions return null because only their attributes and the ViewData filled by the factory
    /// matter here.
    /// </summary>
    public class HomeController : Controller
    {
        [MenuItem("TestMain", "Home", "Home", SortIndex = 1)]
        public ActionResult Index()
        {
            return (null);
        }

        /// <summary>
        /// With UseResourceMapper off the title stays untranslated, while the Home title becomes
        /// translated. The comma lists of Authorize are expected as trimmed arrays of roles and
        /// users.
        /// </summary>
        [MenuItem("TestMain", "Admin", "Admin", SortIndex = 2, UseResourceMapper = false)]
        [Authorize(Roles = "Admin, User", Users = "ann, bob")]
        public ActionResult Admin()
        {
            return (null);
        }

        [DependentMenuItem("Home", "Details", "Details")]
        public ActionResult Details()
        {
            return (null);
        }

        /// <summary>
        /// Without a menu attribute the factory is expected to leave ViewData empty.
        /// </summary>
        public ActionResult Plain()
        {
            return (null);
        }
    }

    /// <summary>
    /// The MVC start sets statics (GlobalWorkItem, the controller factory), so its tests share one class
    /// </summary>
    public class MvcTests
    {
        /// <summary>
        /// Each test starts a new application, which replaces the statics set by any earlier start.
        /// </summary>
        private static TestApplication StartApplication()
        {
            var application = new TestApplication();
            application.ApplicationStart();
            return (application);
        }

        [Fact]
        public void ApplicationStartBuildsTheMenusFromControllerAttributes()
        {
            TestApplication application = StartApplication();

            MenuItemContainer main = application.WorkItem.MenuManagers.Find("TestMain", false);
            // Index 0 is Home and index 1 is Admin because children are sorted by SortIndex.
            var home = (MenuItem)main.ChildItems[0];
            var admin = (MenuItem)main.ChildItems[1];
            // The dependent item sits in a container titled after its trigger item.
            var details = (MenuItem)application.WorkItem.MenuManagers.Find("Home", false).ChildItems[0];

            Assert.Same(application.WorkItem, MvcSmartClientApplication.GlobalWorkItem);
            Assert.Equal(new[] { "Home", "Index", "Home", "Details", "Home" }, new[] { home.ControllerName, home.MethodName, details.ControllerName, details.MethodName, details.TriggerMenuItemName });
            Assert.Equal(new[] { "Admin", "User" }, admin.RequiredRoles);
            Assert.Equal(new[] { "ann", "bob" }, admin.RequiredUsers);
            // The registered resources are expected to give the translated title for language
            // 1030.
            Assert.Equal("Hjem", application.WorkItem.Services.Resolve<IResourceMapper>().GetStringResource("Home", 1030));
            Assert.True(application.RoutesRegistered);
            Assert.True(application.ApplicationValuesInitialized);
        }

        [Fact]
        public void ControllerFactoryFillsTheMenusOfTheRequestedAction()
        {
            TestApplication application = StartApplication();
            // A bare context with an in-process session so that Session_Start and the factory have
            // a session to read.
            var context = new HttpContext(new HttpRequest(string.Empty, "http://localhost/", string.Empty), new HttpResponse(TextWriter.Null));
            SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("session", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            HttpContext.Current = context;
            // A principal with the User role passes the Admin item's role check.
            Thread.CurrentPrincipal = new GenericPrincipal(new GenericIdentity("ann"), new[] { "User" });
            application.Session_Start();
            var factory = (ControllerFactoryEx)ControllerBuilder.Current.GetControllerFactory();
            // Builds route data holding only the action and calls the factory's test hook, so each
            // call yields a new controller.
            Func<string, Type, IController> request = (action, controllerType) =>
            {
                var routeData = new RouteData();
                routeData.Values["action"] = action;
                return (factory.GetControllerInstanceTest(new RequestContext(new HttpContextWrapper(context), routeData), controllerType));
            };

            ViewDataDictionary index = ((Controller)request("Index", typeof(HomeController))).ViewData;
            ViewDataDictionary admin = ((Controller)request("Admin", typeof(HomeController))).ViewData;

            // The titles come out translated except for the Admin item, which opts out of the
            // mapper.
            Assert.Equal(new[] { "Hjem", "Admin" }, ((MenuItemContainer)index[ControllerFactoryEx.CurrentMenuManager]).ChildItems.Select(item => item.MenuItemTitle));
            // The selected chain is the Home item followed by its dependent Details item.
            Assert.Equal(new[] { "Home", "Details" }, ((IEnumerable<BaseMenuItem>)index[ControllerFactoryEx.SelectedMenuItems]).Select(item => item.MenuItemName));
            Assert.Equal(new[] { "Details" }, ((IEnumerable<BaseMenuItem>)index[ControllerFactoryEx.DependentMenuItems]).Select(item => item.MenuItemName));
            // Admin has no dependent items, so its list is empty rather than missing.
            Assert.Empty((IEnumerable<BaseMenuItem>)admin[ControllerFactoryEx.DependentMenuItems]);
            Assert.Empty(((Controller)request("Plain", typeof(HomeController))).ViewData);
            // A lower-case action name still matches, so action lookup ignores case.
            Assert.True(((Controller)request("index", typeof(HomeController))).ViewData.ContainsKey(ControllerFactoryEx.SelectedMenuItems));
            // A null action throws, while a null controller type gives null.
            Assert.Throws<InvalidOperationException>(() => request(null, typeof(HomeController)));
            Assert.Null(request("Index", null));
        }

        [Fact]
        public void ResourceMapperLooksTitlesUpInTheLanguageAsked()
        {
            // A new WorkItemController resolves its own mapper, independent of any started
            // application.
            var mapper = new WorkItemController().Services.Resolve<IResourceMapper>();
            int languageId = 0;

            mapper.RegisterResourceManager(new TitleResources { { 1030, "Home", "Hjem" } });
            Assert.Equal("Hjem", mapper.GetStringResource("Home", 1030));
            // The second manager repeats the key for 1030; the lookup on 1030 below still gives
            // the first one's text, so the earlier registration wins for a key that both hold.
            mapper.RegisterResourceManager(new TitleResources { { 1030, "Home", "Forside" }, { 1033, "Home", "Home page" } });
            Assert.Equal("Home page", mapper.GetStringResource("Home", 1033));
            // The callback receives the language id for the culture name: da-DK gives 1030.
            mapper.ChangeLanguage("da-DK", id => languageId = id);

            Assert.Equal(1030, languageId);
            Assert.Equal("Hjem", mapper.GetStringResource("Home", 1030));
            // A key held by no manager gives null.
            Assert.Null(mapper.GetStringResource("About", 1030));
        }
    }
}

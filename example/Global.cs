using System.Resources;
using System.Web.Mvc;
using System.Web.Routing;
using System.Web.Security;
using Norrorix.SmartClient.MVC;

namespace SmartClientExample
{
    /// <summary>
    /// The example's application: its menus come from the attributes of HomeController
    /// </summary>
    public class Global : MvcSmartClientApplication
    {
        public override string[] ModulesToLoad()
        {
            return (new[] { "SmartClientExample" });
        }

        /// <summary>
        /// Titles.resx holds the Danish titles of the menu items; every session starts in Danish
        /// </summary>
        public override ResourceManager[] RegisterResourceManagers()
        {
            return (new[] { new ResourceManager("SmartClientExample.Titles", typeof(Global).Assembly) });
        }

        public override void RegisterRoutes()
        {
            RouteTable.Routes.MapRoute("Default", "{controller}/{action}", new { controller = "Home", action = "Index" });
        }

        public override void InitializeApplicationValues()
        {
            MembershipCreateStatus status;
            Membership.CreateUser("ann", "secret1!", "ann@example.org", "Pet?", "Rex", true, out status);
            Roles.CreateRole("Admin");
            Roles.AddUserToRole("ann", "Admin");
        }
    }
}

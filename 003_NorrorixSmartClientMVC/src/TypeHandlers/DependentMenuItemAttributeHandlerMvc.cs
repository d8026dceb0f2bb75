using System;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.Mvc;
using Norrorix.SmartClient.Menu;
using Norrorix.SmartClient.TypeHandlers;
using Microsoft.Practices.Unity;
using Norrorix.SmartClient.MVC.Menu;

namespace Norrorix.SmartClient.MVC.TypeHandlers
{
	/// <summary>
	/// Adds items to the container named by the trigger menu for methods carrying
	/// DependentMenuItemAttribute.
	/// </summary>
	class DependentMenuItemAttributeHandlerMvc : BaseAttributeTypeHandler<DependentMenuItemAttribute>
	{
		[Dependency]
		public WorkItemController WorkItem { get; set; }

		public override bool Handle(Type attachedToClass, MethodInfo attachedToMethod, DependentMenuItemAttribute dependentMenuItemAttribute, Attribute[] allAttributes)
		{
            // The trigger name is looked up as a root name, so it must name a top-level menu
            // collection.
            MenuItemContainer menuItemContainer = WorkItem.MenuManagers.Find(dependentMenuItemAttribute.TriggerMenuName, isRootName: true);

			if (menuItemContainer == null)
			{
				throw new InvalidOperationException("MenuManager '" + dependentMenuItemAttribute.TriggerMenuName + "' could not be found");
			}

			// Unlike the main handler, no resource mapper or language callback is set here.
			var menuItem = new MenuItem(dependentMenuItemAttribute.MenuItemName, dependentMenuItemAttribute.MenuTitle, dependentMenuItemAttribute.ToolTip, dependentMenuItemAttribute.DisabledPolicy)
							{
								SortIndex = dependentMenuItemAttribute.SortIndex,
								TriggerMenuItemName = dependentMenuItemAttribute.TriggerMenuName,
								CanExecuteEvaluator = dependentMenuItemAttribute.DisplayMenuEvaluator,
								ControllerName = NameResolver.GetControllerName(attachedToClass),
								MethodName = NameResolver.GetMethodName(attachedToMethod)
							};

			// attach optional 'View' related properties
            foreach (var authorizeAttribute in allAttributes.Where(attr => attr.GetType() == typeof(AuthorizeAttribute)))
		    {
		        var authorize = (AuthorizeAttribute)authorizeAttribute;
		        if (!string.IsNullOrEmpty(authorize.Roles))
		        {
		            // Comma-separated lists are split without trimming, so "Admin, User" yields "
		            // User" with a leading space.
		            menuItem.AddRequiredRoles(authorize.Roles.Split(','));
		        }
		        if (!string.IsNullOrEmpty(authorize.Users))
		        {
		            menuItem.AddRequiredUsers(authorize.Users.Split(','));
		        }
		    }

			// The container's result is passed back as the handler's result.
			return menuItemContainer.AddMenuItem(menuItem);
		}
	}
}

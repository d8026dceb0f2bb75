/*
 * Turns each DependentMenuItemAttribute on a controller action into a MenuItem. The item goes into
 * a container named after the trigger item. The controller factory later looks up a container by
 * the selected item's name to fill DependentMenuItems, so a trigger name must equal the name of
 * the menu item that should show these entries. Role and user requirements come from
 * AuthorizeAttribute instances on the same action.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.Mvc;
using Norrorix.SmartClient.Menu;
using Norrorix.SmartClient.TypeHandlers;
using Unity;
using Norrorix.SmartClient.MVC.Menu;

namespace Norrorix.SmartClient.MVC.TypeHandlers
{
	class DependentMenuItemAttributeHandlerMvc : BaseAttributeTypeHandler<DependentMenuItemAttribute>
	{
		[Dependency]
		public WorkItemController WorkItem { get; set; }

		/// <summary>
		/// The result of AddMenuItem becomes this handler's result, so the caller learns whether
		/// the container took the item.
		/// </summary>
		public override bool Handle(Type attachedToClass, MethodInfo attachedToMethod, DependentMenuItemAttribute dependentMenuItemAttribute, Attribute[] allAttributes)
		{
            // The items triggered by one item share a container named after the trigger, created
            // on first use.
            MenuItemContainer menuItemContainer = WorkItem.MenuManagers.Find(dependentMenuItemAttribute.TriggerMenuName, create: true);

			if (menuItemContainer == null)
			{
				throw new InvalidOperationException("MenuManager '" + dependentMenuItemAttribute.TriggerMenuName + "' could not be found");
			}

			// ControllerName drops the Controller suffix, so an action on OrdersController is
			// stored as Orders, together with the method's own name.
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
		        // Only attributes whose runtime type is exactly AuthorizeAttribute reach this
		        // point, because subclasses fail the equality test. Each matching attribute adds
		        // its own roles and users.
		        var authorize = (AuthorizeAttribute)authorizeAttribute;
		        if (!string.IsNullOrEmpty(authorize.Roles))
		        {
		            // Comma-separated lists are split and each name trimmed, as AuthorizeAttribute
		            // does, so "Admin, User" yields "Admin" and "User".
		            menuItem.AddRequiredRoles(authorize.Roles.Split(',').Select(role => role.Trim()).ToArray());
		        }
		        if (!string.IsNullOrEmpty(authorize.Users))
		        {
		            menuItem.AddRequiredUsers(authorize.Users.Split(',').Select(user => user.Trim()).ToArray());
		        }
		    }

			return menuItemContainer.AddMenuItem(menuItem);
		}
	}
}

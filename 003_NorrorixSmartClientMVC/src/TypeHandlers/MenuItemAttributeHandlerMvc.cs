/*
 * Registers each MenuItemAttribute found on a controller action as a MenuItem in the collection
 * that the attribute names. The controller factory later puts that same collection into ViewData.
 * Collaborators arrive through Unity property injection, so the container must build this handler
 * before Handle runs.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Web.Mvc;
using Norrorix.SmartClient.Interfaces;
using Norrorix.SmartClient.Menu;
using Norrorix.SmartClient.MVC.Menu;
using Norrorix.SmartClient.TypeHandlers;
using Unity;

namespace Norrorix.SmartClient.MVC.TypeHandlers
{
	public class MenuItemAttributeHandlerMvc : BaseAttributeTypeHandler<MenuItemAttribute>
	{
		#region Dependencies

		/// <summary>
		/// Gets the Collection of current MenuManagers
		/// </summary>
		[Dependency]
		public Norrorix.SmartClient.Menu.MenuManager MenuManagers { get; set; }

		[Dependency]
		public IResourceMapper ResourceMapper { get; set; }

		[Dependency]
		public ILocalization LocalizationHelper { get; set; }

		#endregion

		public override bool Handle(Type attachedToClass, MethodInfo attachedToMethod, MenuItemAttribute typedAttribute, Attribute[] allAttributes)
		{
			// Find is asked to create a missing collection, so the null check below only covers
			// Find still returning nothing.
			var menuItemContainer = MenuManagers.Find(typedAttribute.MenuCollectionName, true);

			if (menuItemContainer == null)
			{
				throw new InvalidOperationException(string.Format("MenuManager '{0}' could not be found", typedAttribute.MenuCollectionName));
			}

			// The resource mapper is attached only when the attribute asks for it; otherwise the
			// item keeps a null mapper.
			var menuItem = new MenuItem(typedAttribute.MenuItemName, typedAttribute.MenuTitle, typedAttribute.ToolTip, typedAttribute.DisabledPolicy)
			               	{
			               		ResourceMapper = typedAttribute.UseResourceMapper ? this.ResourceMapper : null,
				                SortIndex = typedAttribute.SortIndex,
				                CanExecuteEvaluator = typedAttribute.DisplayMenuEvaluator,
				                ControllerName = NameResolver.GetControllerName(attachedToClass),
				                MethodName = NameResolver.GetMethodName(attachedToMethod)
			               	};
            // A delegate is passed rather than a value, so the item reads the session's language
            // id whenever it calls back, not the language in effect at registration.
            menuItem.SetCurrentLanguageIdCallback(this.LocalizationHelper.GetCurrentLanguageId);

			// attach optional 'View' related properties
		    foreach (var authorizeAttribute in allAttributes.Where(attr => attr.GetType() == typeof(AuthorizeAttribute)))
		    {
		        // Matching is by exact type, so subclasses of AuthorizeAttribute add nothing here,
		        // and empty Roles or Users strings are skipped.
		        var authorize = (AuthorizeAttribute) authorizeAttribute;
		        if (!string.IsNullOrEmpty(authorize.Roles))
		        {
		            // The roles string is split on commas and each name trimmed, as AuthorizeAttribute
		            // does, so "A, B" yields two roles.
		            menuItem.AddRequiredRoles(authorize.Roles.Split(',').Select(role => role.Trim()).ToArray());
		        }
		        if (!string.IsNullOrEmpty(authorize.Users))
		        {
		            menuItem.AddRequiredUsers(authorize.Users.Split(',').Select(user => user.Trim()).ToArray());
		        }
		    }

			menuItemContainer.AddMenuItem(menuItem);
			// The result of AddMenuItem is discarded and success is reported every time, unlike
			// the dependent handler.
			return true;
		}
	}
}

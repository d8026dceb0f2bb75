using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Web.Mvc;
using System.Web.Routing;
using Norrorix.SmartClient.Menu;
using Unity;

namespace Norrorix.SmartClient.MVC
{
	/// <summary>
	/// Controller factory that resolves controllers through the global work item's container, then
	/// fills ViewData with menu data when the action carries a MenuItemAttribute.
	/// </summary>
	internal class ControllerFactoryEx : DefaultControllerFactory
	{
		/// <summary>
		/// ViewData keys under which menu data is published to views; views must read them by these
		/// exact names.
		/// </summary>
		public const string CurrentMenuManager = "CurrentMenuManager";
		public const string SelectedMenuItems = "SelectedMenuItems";
		public const string DependentMenuItems = "DependentMenuItems";

		/// <summary>
		/// Exposes the protected resolver so it can be called directly outside the MVC pipeline.
		/// </summary>
		public IController GetControllerInstanceTest(RequestContext requestContext, Type controllerType)
		{
			return GetControllerInstance(requestContext, controllerType);
		}

		protected override IController GetControllerInstance(RequestContext requestContext, Type controllerType)
		{
			// A null type means MVC found no matching controller; returning null lets the default
			// 404 handling run.
			if (controllerType == null)
			{
				return null;
			}
			
			// Resolve controller
			var controller = MvcSmartClientApplication.GlobalWorkItem.Services.Resolve(controllerType) as Controller;
			if (controller == null)
			{
				throw new InvalidOperationException("Resolved type is not an MCV controller");
			}

			// Get current action from route data (action name, method name (is the same))
			var methodName = requestContext.RouteData.Values["action"] as string;
			if (string.IsNullOrEmpty(methodName))
			{
				throw new InvalidOperationException("RouteData for current request does not contain an 'action' value");
			}

			// Fint current method by action name, fint MenuItemAttribute on controller memeber (method)
			// MVC matches action names without regard to case, and so does this lookup
			var methodInfo = controllerType.GetMember(methodName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.IgnoreCase).FirstOrDefault();
			var attribute = methodInfo != null ? methodInfo.GetCustomAttributes(typeof(MenuItemAttribute), true).FirstOrDefault() as MenuItemAttribute : null;
			if (attribute != null)	// if attribute is set - load and set current MenuManager collection for current controller as ViewData
			{
				// Load menu manager for menu
				MenuItemContainer menuContainer = MvcSmartClientApplication.GlobalWorkItem.MenuManagers.Find(attribute.MenuCollectionName, false);
				if (menuContainer == null)
				{
					throw new InvalidOperationException("MenuItemAttribute on controller '" + controllerType.Name + "' / '" + methodName + "' contains an invalid MenuCollectionName");
				}

				// ViewData.Add throws on a duplicate key, so each key is added once per controller
				// instance.
				controller.ViewData.Add(CurrentMenuManager, menuContainer);

				// Add currently selected item to ViewData^
				ReadOnlyCollection<BaseMenuItem> items = MvcSmartClientApplication.GlobalWorkItem.MenuManagers.GetSelectedMenuItems(attribute.MenuItemName, attribute.MenuCollectionName);
				controller.ViewData.Add(SelectedMenuItems, items);

				// The selected item's name is also tried as a container name; when found, its
				// children become the dependent items.
				MenuItemContainer menuItemContainerChild = MvcSmartClientApplication.GlobalWorkItem.MenuManagers.Find(attribute.MenuItemName, false);
				if (menuItemContainerChild != null)
				{
					controller.ViewData.Add(DependentMenuItems, new ReadOnlyCollection<BaseMenuItem>(menuItemContainerChild.ChildItems.ToList()));
				}
				else
				{
					// An empty collection is always stored so views can read this key without a
					// null check.
					controller.ViewData.Add(DependentMenuItems, new ReadOnlyCollection<BaseMenuItem>(new List<BaseMenuItem>()));
				}
			}
            

			// Runs on every request, with or without a menu attribute, and fails if the session
			// holds no language.
			MvcSmartClientApplication.GlobalWorkItem.Services.Resolve<Interfaces.ILocalization>().SetStoredLanguage();
			
			return controller;
		}
	}
}

/*
 * A menu entry that also records the MVC controller and action it leads to. The attribute handlers
 * set ControllerName and MethodName through the internal setters, and each constructor passes
 * straight to BaseMenuItem.
 */
using Norrorix.SmartClient.Menu;

namespace Norrorix.SmartClient.MVC.Menu
{
	public class MenuItem : BaseMenuItem
	{
		public string ControllerName
		{
			get;
			internal set;
		}

		public string MethodName
		{
			get;
			internal set;
		}

		#region Constructors

		public MenuItem(string menuItemName, string menuItemTitle, string toolTip) : base(menuItemName, menuItemTitle, toolTip)
		{
		}

		public MenuItem(string triggerMenuItemName, string menuItemName, string menuItemTitle, string toolTip) : base(triggerMenuItemName, menuItemName, menuItemTitle, toolTip)
		{
		}

		public MenuItem(string menuItemName, string menuItemTitle, string toolTip, MenuItemDisabledPolicy displayPolicy) : base(menuItemName, menuItemTitle, toolTip, displayPolicy)
		{
		}

		#endregion
	}
}

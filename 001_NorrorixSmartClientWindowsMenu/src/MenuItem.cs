/*
 * Pairs a base menu item's id, name, tooltip and disabled policy with the ICommand it runs.
 */
using Norrorix.SmartClient.Menu;
using System.Windows.Input;

namespace Norrorix.SmartClient.Windows.Menu {
    public class MenuItem : BaseMenuItem {
        public MenuItem(string menuItemId, string menuItemName, string toolTip, MenuItemDisabledPolicy displayPolicy,
                        ICommand command) : base(menuItemId, menuItemName, toolTip, displayPolicy) {
            // Command is not declared in this class, so this sets the inherited member after the
            // base constructor runs.
            Command = command;
        }
    }
}

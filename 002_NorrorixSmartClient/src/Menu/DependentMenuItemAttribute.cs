/*
 * Marks a method as a menu item that depends on another item, named by the trigger name. The three
 * names must be non-empty. Tooltip, sort index and disabled policy are settable named arguments
 * that default to empty, 0 and Hide. The second constructor adds a display predicate and, unlike
 * MenuItemAttribute, accepts null for it.
 */
using System;
using Norrorix.SmartClient.Interfaces;

namespace Norrorix.SmartClient.Menu
{
    /// <summary>
    /// Applies to methods only. AllowMultiple is left at its default of false, so a method carries
    /// at most one of these.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class DependentMenuItemAttribute : Attribute
    {

        public DependentMenuItemAttribute(string triggerMenuName, string menuItemName, string menuTitle)
        {
            if (String.IsNullOrEmpty(triggerMenuName))
            {
                throw new ArgumentNullException("triggerMenuName");
            }

            if (String.IsNullOrEmpty(menuItemName))
            {
                throw new ArgumentNullException("menuItemName");
            }

            if (String.IsNullOrEmpty(menuTitle))
            {
                throw new ArgumentNullException("menuTitle");
            }

            this.TriggerMenuName = triggerMenuName;
            this.MenuItemName = menuItemName;
            this.MenuTitle = menuTitle;
            this.ToolTip = string.Empty;
            this.SortIndex = 0;
            this.DisplayMenuEvaluator = null;
            this.DisabledPolicy = MenuItemDisabledPolicy.Hide;
        }

        public DependentMenuItemAttribute(string triggerMenuName, string menuItemName, string menuTitle, IPredicate displayMenuEvaluator)
            : this(triggerMenuName, menuItemName, menuTitle)
        {
            // Runs after the chained constructor has validated the names and set the evaluator to
            // null. A null argument leaves it null.
            this.DisplayMenuEvaluator = displayMenuEvaluator;
        }

        public string TriggerMenuName
        {
            get;
            private set;
        }

        public string MenuItemName
        {
            get;
            private set;
        }

        public string MenuTitle
        {
            get;
            private set;
        }

        public string ToolTip
        {
            get;
            set;
        }

        public int SortIndex
        {
            get;
            set;
        }

        public IPredicate DisplayMenuEvaluator
        {
            get;
            private set;
        }

        public MenuItemDisabledPolicy DisabledPolicy
        {
            get;
            set;
        }
    }
}

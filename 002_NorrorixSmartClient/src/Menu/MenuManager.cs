/*
 * Keeps the menu containers, creates them by name, and finds them by title. When a lookup fails it
 * returns an optional fallback container. GetSelectedMenuItems starts from an item in a named
 * container and follows trigger links. At each step it finds the first container holding a child
 * whose TriggerMenuItemName equals the current item's name, and adds that child. The result is the
 * chain of items that the first item triggers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Unity;
using System.Collections.ObjectModel;

namespace Norrorix.SmartClient.Menu
{
    public class MenuManager
    {
        /// <summary>
        /// Create appends without checking names, so duplicates are possible, and Find returns the
        /// first match.
        /// </summary>
        private List<MenuItemContainer> m_MenuManagers = new List<MenuItemContainer>();


        /// <summary>
        /// Null until SetFallbackMenuManager is called, so Find can return null.
        /// </summary>
        public MenuItemContainer FallbackMenuManager
        {
            get;
            private set;
        }

        /// <summary>
        /// Creates a new MenuItemContainer
        /// </summary>
        public MenuItemContainer Create(string menuName)
        {
            #region Parameter Validation

            if (string.IsNullOrEmpty(menuName))
            {
                throw new ArgumentNullException("menuName");
            }

            #endregion

            MenuItemContainer manager = new MenuItemContainer(menuName);

            m_MenuManagers.Add(manager);

            return (manager);
        }

        public ReadOnlyCollection<MenuItemContainer> AllMenuItemContainers
        {
            get { return (new ReadOnlyCollection<MenuItemContainer>(this.m_MenuManagers)); }
        }
        
        public MenuItemContainer Find(string menuName, bool create)
        {
            #region Parameters Validation

            if (string.IsNullOrEmpty(menuName))
            {
                throw new ArgumentNullException("menuName");
            }

            #endregion

            // Compares against MenuItemTitle, which holds the menu name but returns a localized
            // string if the container has a mapper and a callback.
            MenuItemContainer menuManager =
                m_MenuManagers.FirstOrDefault(mm => mm.MenuItemTitle == menuName);

            if (menuManager == null)
            {
                if (create)
                {
                    menuManager = this.Create(menuName);
                }
            }

            if (menuManager == null)
            {
                return (this.FallbackMenuManager);
            }

            return (menuManager);
        }

        /// <summary>
        /// Accepts null, which clears the fallback.
        /// </summary>
        public void SetFallbackMenuManager(MenuItemContainer menuManager)
        {
            this.FallbackMenuManager = menuManager;
        }

        public ReadOnlyCollection<BaseMenuItem> GetSelectedMenuItems(string menuItemName, string menuCollectionName)
        {
            #region Parameter Validation

            if (string.IsNullOrEmpty(menuItemName))
            {
                throw new ArgumentNullException("menuItemName");
            }

            if (string.IsNullOrEmpty(menuCollectionName))
            {
                throw new ArgumentNullException("menuCollectionName");
            }

            #endregion

            // Computed on each call, because which items are visible depends on the current
            // principal.
            List<BaseMenuItem> selectedMenus = new List<BaseMenuItem>();

            // Passes false for create, so a selection lookup never adds a container. An unknown
            // name yields the fallback.
            MenuItemContainer menuItemContainer = this.Find(menuCollectionName, false);

            // Only visible children are searched, because ChildItems enumeration skips hidden
            // ones. With no such container or item nothing is selected.
            BaseMenuItem menuItem = menuItemContainer != null ? menuItemContainer.ChildItems.FirstOrDefault(menu => menu.MenuItemName == menuItemName) : null;
            if (menuItem != null)
            {
                selectedMenus.Add(menuItem);
            }
            
            while (menuItem != null)
            {
                // Example: "File" sits in "Main", and container "Sub" holds "Open" with trigger
                // "File". The chain becomes [File, Open], then the search continues from "Open".
                // Only visible children are considered.
                MenuItemContainer mc = this.m_MenuManagers.FirstOrDefault(mm => mm.ChildItems.Any(m => m.TriggerMenuItemName == menuItem.MenuItemName));

                if (mc != null)
                {
                    // Uses the same visible-only test that found mc, so a matching child exists
                    // here.
                    menuItem = mc.ChildItems.FirstOrDefault(ci => ci.TriggerMenuItemName == menuItem.MenuItemName);
                    selectedMenus.Add(menuItem);
                }
                else
                {
                    menuItem = null;
                }
            }

            return (new ReadOnlyCollection<BaseMenuItem>(selectedMenus));
        }
    }
}

/*
 * Roots one named menu. Its item name is the fixed root-id constant and its title is the given
 * menu name, which MenuManager.Find compares against. Each added item triggers a re-sort of the
 * children by SortIndex.
 */
using System;
using Unity;
using Norrorix.SmartClient.Interfaces;

namespace Norrorix.SmartClient.Menu
{
    public class MenuItemContainer : BaseMenuItem
    {
        /// <summary>
        /// Every container shares this value as its MenuItemName.
        /// </summary>
        public const string MenuManagerRootId = "{B296039B-4B12-41f9-A789-0D4BB726A6AF}";

        public MenuItemContainer(string menuItemName)
            : base(MenuItemContainer.MenuManagerRootId, menuItemName, string.Empty, MenuItemDisabledPolicy.Hide)
        {

        }

        [Dependency]
        public IUnityContainer UnityContainer
        {
            get;
            set;
        }

        public bool AddMenuItem(BaseMenuItem menuItem)
        {
            #region Parameter Validation

            if (menuItem == null)
            {
                throw new ArgumentNullException("menuItem");
            }

            #endregion


            this.ChildItems.Add(menuItem);
            // Re-sorting on each add keeps enumeration in SortIndex order.
            this.ChildItems.Sort();

            // Always returns true, since a failed add throws before this point.
            return (true);
        }
    }
}

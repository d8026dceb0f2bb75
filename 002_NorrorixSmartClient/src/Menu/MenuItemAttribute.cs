/*
 * Attaches menu item metadata to a method: the target menu collection name, the item name and the
 * title, all required to be non-empty. Tooltip, sort index, disabled policy and UseResourceMapper
 * are settable named arguments that default to empty, 0, Hide and true. The four-argument
 * constructor also requires a non-null display predicate, so passing null there throws instead of
 * falling back to no predicate.
 */
using System;
using Norrorix.SmartClient.Interfaces;

namespace Norrorix.SmartClient.Menu
{
    /// <summary>
    /// Represents a menu item bound to a method
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class MenuItemAttribute : Attribute
    {
        #region Constructors

        public MenuItemAttribute(String menuCollectionName, String menuItemName, String menuTitle)
        {
            #region Parameter Validation

            if (String.IsNullOrEmpty(menuCollectionName))
            {
                throw new ArgumentNullException("menuCollectionName");
            }

            if (String.IsNullOrEmpty(menuItemName))
            {
                throw new ArgumentNullException("menuItemName");
            }

            if (String.IsNullOrEmpty(menuTitle))
            {
                throw new ArgumentNullException("menuTitle");
            }

            #endregion

            this.MenuCollectionName = menuCollectionName;
            this.MenuItemName = menuItemName;
            this.MenuTitle = menuTitle;
            this.SortIndex = 0;
            this.ToolTip = string.Empty;
            this.DisabledPolicy = MenuItemDisabledPolicy.Hide;
            this.UseResourceMapper = true;
        }

        public MenuItemAttribute(String menuCollectionName, String menuItemName, String menuTitle, IPredicate displayMenuEvaluator)
            : this(menuCollectionName, menuItemName, menuTitle)
        {
            // Runs after the chained constructor, so an empty name is reported before a null
            // predicate.
            this.InitializeEvaluator(displayMenuEvaluator);
        }

        private void InitializeEvaluator(IPredicate displayEvaluator)
        {
            #region Parameter Validation

            if (displayEvaluator == null)
            {
                throw new ArgumentNullException("displayEvaluator");
            }

            #endregion

            this.DisplayMenuEvaluator = displayEvaluator;
        }


        #endregion

        #region Properties

        /// <summary>
        /// Starts as true from the constructor and can be changed only as a named argument where
        /// the attribute is applied.
        /// </summary>
        public bool UseResourceMapper
        {
            get;
            set;
        }

        public string MenuCollectionName
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the Menu Item Name
        /// </summary>
        public String MenuItemName
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the MenuTitle
        /// </summary>
        public String MenuTitle
        {
            get;
            private set;
        }

        /// <summary>
        /// Stays null with the three-argument constructor and is never null with the four-argument
        /// one.
        /// </summary>
        public IPredicate DisplayMenuEvaluator
        {
            get;
            private set;
        }


        public int SortIndex
        {
            get;
            set;
        }

        public string ToolTip
        {
            get;
            set;
        }

        /// <summary>
        /// Starts as Hide, matching the default policy BaseMenuItem uses in its shorter
        /// constructors.
        /// </summary>
        public MenuItemDisabledPolicy DisabledPolicy
        {
            get;
            set;
        }


        #endregion
    }
}

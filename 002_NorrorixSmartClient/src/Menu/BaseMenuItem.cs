/*
 * Models one menu entry: a name, a title that may be localized through a resource mapper and a
 * language-id callback, a tooltip, a sort index, child items and a command. CanExecute decides
 * access from the required roles, the required users of the current thread principal and an
 * optional predicate. IsReadOnly and IsVisible are derived from CanExecute and DisplayPolicy. A
 * dependent item names its trigger item through TriggerMenuItemName, which MenuManager follows to
 * chain selections, and enumerating ChildItems skips items whose IsVisible is false.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows.Input;
using Norrorix.SmartClient.Interfaces;

namespace Norrorix.SmartClient.Menu
{
    /// <summary>
    /// Represents a menu item in a menu
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{MenuItemName}")]
    public class BaseMenuItem
    {
        #region Class Members

        /// <summary>
        /// Holds the raw title, which the MenuItemTitle getter also uses as the resource key when
        /// it localizes.
        /// </summary>
        private string m_MenuItemTitle;
        /// <summary>
        /// Both lists grow only through AddRequiredRoles and AddRequiredUsers, and an empty list
        /// places no restriction.
        /// </summary>
        private List<String> m_RequiredRoles;
        private List<String> m_RequiredUsers;
        /// <summary>
        /// Stays null until SetCurrentLanguageIdCallback is called, and while it is null titles are
        /// never localized.
        /// </summary>
        private GetCurrentLanguageId m_GetCurrentLanguageId;

        #endregion

        #region Constructors

        public BaseMenuItem(String menuItemName, String menuItemTitle, string toolTip)
            : this(menuItemName, menuItemTitle, toolTip, MenuItemDisabledPolicy.Hide)
        {

        }

        /// <summary>
        /// The chained constructor sets the trigger name to empty, so it is overwritten here after
        /// that call returns.
        /// </summary>
        public BaseMenuItem(string triggerMenuItemName, String menuItemName, String menuItemTitle, string toolTip)
            : this(menuItemName, menuItemTitle, toolTip, MenuItemDisabledPolicy.Hide)
        {
            this.TriggerMenuItemName = triggerMenuItemName;
        }

        public BaseMenuItem(String menuItemName, String menuItemTitle, string toolTip, MenuItemDisabledPolicy displayPolicy)
        {
            m_RequiredRoles = new List<string>();
            m_RequiredUsers = new List<string>();
          
            this.MenuItemName = menuItemName;
            // An empty trigger name marks an item that no other item triggers.
            this.TriggerMenuItemName = string.Empty;
            this.MenuItemTitle = menuItemTitle;
            this.ToolTip = toolTip;
            this.DisplayPolicy = displayPolicy;
            this.ChildItems = new ChildMenuItemsCollection();
            this.ResourceMapper = null;

        }


        #endregion

        #region Properties

        public BaseMenuItem Parent
        {
            get;
            set;
        }


        /// <summary>
        /// Gets the MenuItemName
        /// </summary>
        public String MenuItemName
        {
            get;
            private set;
        }

        public String TriggerMenuItemName
        {
            get;
            set;
        }

        public string ToolTip
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets and sets the menu item's text
        /// </summary>
        public String MenuItemTitle
        {
            get
            {
                // Localization needs both a mapper and a callback. If the lookup returns null or
                // empty, the raw title is returned instead, so a title with no resource entry
                // shows unchanged.
                if (ResourceMapper != null && m_GetCurrentLanguageId != null)
                {
                    string resourceValue = ResourceMapper.GetStringResource(m_MenuItemTitle, m_GetCurrentLanguageId());
                    if (!String.IsNullOrEmpty(resourceValue))
                    {
                        return (resourceValue);
                    }
                }

                return (m_MenuItemTitle);
            }
            set
            {
                m_MenuItemTitle = value;
            }
        }


        /// <summary>
        /// Gets and sets the menu item's sortindex
        /// </summary>
        public int SortIndex
        {
            get;
            set;
        }

        public ChildMenuItemsCollection ChildItems
        {
            get;
            set;
        }


        public MenuItemDisabledPolicy DisplayPolicy
        {
            get;
            private set;
        }

        public IPredicate CanExecuteEvaluator
        {
            get;
            set;
        }

        public ReadOnlyCollection<string> RequiredRoles
        {
            // Wraps the live list, so callers cannot add entries but do see entries added later. A
            // new wrapper is created on each get.
            get { return (new ReadOnlyCollection<string>(m_RequiredRoles)); }
        }

        public ReadOnlyCollection<string> RequiredUsers
        {
            get { return (new ReadOnlyCollection<string>(m_RequiredUsers)); }
        }

        public bool CanExecute
        {
            get
            {
                // Roles pass if the principal is in any one of them, and users pass if the
                // principal's name matches one exactly under a case-sensitive current-culture
                // comparison. When both lists are non-empty, both checks must pass. Example: roles
                // ["Admin"], no users and no evaluator, with the principal in Admin, gives true.
                bool canExecute = true;

                if (RequiredRoles.Count() > 0)
                {
                    canExecute = RequiredRoles.Any(rr => Thread.CurrentPrincipal.IsInRole(rr));
                }

                if (canExecute && RequiredUsers.Count() > 0)
                {
                    canExecute = RequiredUsers.Any(ru => Thread.CurrentPrincipal.Identity.Name.Equals(ru, StringComparison.CurrentCulture));
                }

                // The evaluator runs only after the role and user checks pass. If it returns
                // false, the method falls through to false.
                if (canExecute && CanExecuteEvaluator != null && CanExecuteEvaluator.Evaluate())
                {
                    return (true);
                }

                if (canExecute && CanExecuteEvaluator == null)
                {
                    return (true);
                }

                return (false);
            }
        }

        public bool IsReadOnly
        {
            get
            {
                // CanExecute is true or DisplayPolicy is not readonly

                if (CanExecute || DisplayPolicy != MenuItemDisabledPolicy.ReadOnly)
                {
                    return (false);
                }

                return (true);
            }

        }

        public bool IsVisible
        {
            get
            {
                // CanExecute is false and DisplayPolicy is hidden
               
                if (!CanExecute && DisplayPolicy == MenuItemDisabledPolicy.Hide)
                {
                    return (false);
                }

                return (true);
            }

        }

        public IResourceMapper ResourceMapper
        {
            get;
            set;
        }

        /// <summary>
        /// Gets and sets the command the menu item executes
        /// </summary>
        public ICommand Command
        {
            get;
            set;
        }

        #endregion

        public BaseMenuItem FindMenuItem(String menuItemName)
        {
            if (String.IsNullOrEmpty(menuItemName))
            {
                throw new ArgumentNullException("menuItemName");
            }

            // Searches direct children only, and only the visible ones, because the collection's
            // enumerator skips hidden items. The string comparison is ordinal, and null is
            // returned when nothing matches.
            BaseMenuItem item = ChildItems.FirstOrDefault(menu => menu.MenuItemName == menuItemName);

            return (item);
        }

        public void AddRequiredRoles(String[] roles)
        {
            #region Parameter Validation

            if (roles == null)
            {
                throw new ArgumentNullException("roles");
            }

            #endregion

            // Duplicates are kept and entries are not checked.
            m_RequiredRoles.AddRange(roles);
        }

        public void AddRequiredUsers(String[] users)
        {
            #region Parameter Validation

            if (users == null)
            {
                throw new ArgumentNullException("users");
            }

            #endregion

            m_RequiredUsers.AddRange(users);
        }


        public void SetCurrentLanguageIdCallback(GetCurrentLanguageId getCurrentLanguageId)
        {
            if (getCurrentLanguageId == null)
            {
                throw new ArgumentNullException("getCurrentLanguageId");
            }

            // Replaces any earlier callback, and the new one is called on every title read.
            m_GetCurrentLanguageId = getCurrentLanguageId;
        }
    }
}

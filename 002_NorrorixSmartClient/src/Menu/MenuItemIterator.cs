/*
 * Enumerates a live list of menu items and skips those whose IsVisible is false. It starts before
 * the first item, and each MoveNext scans forward to the next visible item.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Norrorix.SmartClient.Menu
{
    /// <summary>
    /// Represents an iterator for ChildMenuItemsCollection
    /// </summary>
    class MenuItemIterator : IEnumerator<BaseMenuItem>
    {


        private List<BaseMenuItem> m_MenuItems;
        private int m_ItemIndex;

        public MenuItemIterator(List<BaseMenuItem> menuItems)
        {
            #region Parameter Validation

            if (menuItems == null)
                throw new ArgumentNullException("menuItems");

            #endregion

            this.m_MenuItems = menuItems;
            this.Reset();
        }


        public bool MoveNext()
        {
            // Visibility is checked at move time. For [visible, hidden, visible], the iterator
            // yields indices 0 and 2.
            for (int i = m_ItemIndex + 1; i < m_MenuItems.Count; i++)
            {
                if (m_MenuItems[i].IsVisible)
                {
                    this.m_ItemIndex = i;
                    return (true);
                }
            }

            return (false);

        }

        public void Reset()
        {
            this.m_ItemIndex = -1;
        }

        public BaseMenuItem Current
        {
            get
            {
                // Before the first MoveNext the index is -1, so the list indexer throws. After
                // MoveNext returns false, the index stays on the last visible item.
                return (m_MenuItems[this.m_ItemIndex]);
            }
        }

        /// <summary>
        /// Holds no resources, so disposing only suppresses finalization.
        /// </summary>
        public void Dispose()
        {
            GC.SuppressFinalize(this);
        }

        object IEnumerator.Current
        {
            get { return (this.m_MenuItems[this.m_ItemIndex]); }
        }
    }
}

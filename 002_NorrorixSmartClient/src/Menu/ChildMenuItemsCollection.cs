/*
 * Wraps a list of menu items, adding null checks on add and insert, bounds checks on indexing, and
 * a sort by SortIndex. Enumeration yields only items whose IsVisible is true. The indexer, IndexOf
 * and Insert work on all items, hidden ones included, so an index counted by enumerating can
 * differ from the index used here.
 */
using System.Collections.Generic;
using System.Linq;

namespace Norrorix.SmartClient.Menu
{
    /// <summary>
    /// Represents a collection containing menu items in a menu
    /// </summary>
    public class ChildMenuItemsCollection : IEnumerable<BaseMenuItem>
    {
        #region Class Members

        private List<BaseMenuItem> m_ChildItems = new List<BaseMenuItem>();

        #endregion

        public void Add(BaseMenuItem baseMenuItem)
        {
            #region Parameter Validation

            if (baseMenuItem == null)
                throw new System.ArgumentNullException("baseMenuItem");

            #endregion

            m_ChildItems.Add(baseMenuItem);
        }

        public BaseMenuItem this[int index]
        {
            get
            {
                #region Parameter Validation

                // The valid range is 0 to Count-1, so with three items an index of 3 throws.
                if (index < 0 || index > m_ChildItems.Count - 1)
                    throw new System.ArgumentOutOfRangeException("index");

                #endregion

                return (m_ChildItems[index]);
            }

        }

        public int IndexOf(BaseMenuItem menuItem)
        {
            #region Parameter Validation

            if (menuItem == null)
                throw new System.ArgumentNullException("menuItem");

            #endregion

            return (m_ChildItems.IndexOf(menuItem));
        }

        public void Insert(int index, BaseMenuItem menuItem)
        {
            // Unlike the indexer, Insert accepts index equal to Count, which appends the item.
            if (index < 0 || index > m_ChildItems.Count)
            {
                throw new System.ArgumentOutOfRangeException("index");
            }

            if (menuItem == null)
            {
                throw new System.ArgumentNullException("menuItem");
            }

            m_ChildItems.Insert(index, menuItem);
        }

        public void Sort()
        {
            // List.Sort is not stable, so items with equal SortIndex values may change their
            // relative order.
            m_ChildItems.Sort((left, right) => left.SortIndex.CompareTo(right.SortIndex));
        }

        public IEnumerator<BaseMenuItem> GetEnumerator()
        {
            // The iterator reads the live list and checks visibility as it moves, so principal or
            // predicate changes show up on the next enumeration.
            return new MenuItemIterator(m_ChildItems);
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return new MenuItemIterator(m_ChildItems);
        }
    }
}

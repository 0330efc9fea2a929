using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace SmartCallMonitorApplication.CallMonitorControl
{
    /// <summary>
    /// Compares two items by the values of one property, or of several properties in turn, each
    /// in its own direction. Used to sort a BindingListView.
    /// </summary>
    /// <typeparam name="T">Type of the items.</typeparam>
    public class SortComparer<T> : IComparer<T>
    {
        #region Fields

        private readonly ListSortDescriptionCollection m_Sorts;

        #endregion

        #region Constructors

        /// <summary>
        /// Sorts by one property.
        /// </summary>
        /// <param name="pProperty">The property whose values are compared.</param>
        /// <param name="pDirection">The sort direction.</param>
        public SortComparer(PropertyDescriptor pProperty, ListSortDirection pDirection)
            : this(new ListSortDescriptionCollection(new[] { new ListSortDescription(pProperty, pDirection) }))
        {
        }

        /// <summary>
        /// Sorts by several properties: the first one decides, the next ones break ties.
        /// </summary>
        /// <param name="pSorts">The properties and their directions.</param>
        public SortComparer(ListSortDescriptionCollection pSorts)
        {
            m_Sorts = pSorts;
        }

        #endregion

        #region IComparer<T> Members

        /// <summary>
        /// Compares the property values of both items in the order of the sort descriptions; a
        /// null value sorts before any other value, descending directions reverse the result.
        /// </summary>
        public int Compare(T pFirst, T pSecond)
        {
            foreach (ListSortDescription sort in m_Sorts)
            {
                int result = Comparer.Default.Compare(sort.PropertyDescriptor.GetValue(pFirst), sort.PropertyDescriptor.GetValue(pSecond));

                if (result != 0)
                {
                    return sort.SortDirection == ListSortDirection.Ascending ? result : -result;
                }
            }

            return 0;
        }

        #endregion
    }
}

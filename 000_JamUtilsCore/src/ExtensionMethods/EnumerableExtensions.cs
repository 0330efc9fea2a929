using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Jam.ExtensionMethods
{
    /// <summary>
    /// Extension methods for sequences and collections.
    /// </summary>
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Adds each item to the collection.
        /// </summary>
        /// <typeparam name="T">Type of the items.</typeparam>
        /// <param name="pCollection">The collection.</param>
        /// <param name="pItems">The items.</param>
        public static void AddRange<T>(this ICollection<T> pCollection, IEnumerable<T> pItems)
        {
            foreach (T lItem in pItems)
                pCollection.Add(lItem);
        }

        /// <summary>
        /// True when the sequence has no item.
        /// </summary>
        /// <typeparam name="T">Type of the items.</typeparam>
        /// <param name="pItems">The sequence.</param>
        /// <returns>Whether it is empty.</returns>
        public static bool IsEmpty<T>(this IEnumerable<T> pItems)
        {
            using (IEnumerator<T> lEnumerator = pItems.GetEnumerator())
            {
                return !lEnumerator.MoveNext();
            }
        }

        /// <summary>
        /// True when the (non-generic) sequence has at least one item.
        /// </summary>
        /// <param name="pItems">The sequence.</param>
        /// <returns>Whether it has an item.</returns>
        public static bool Any(this IEnumerable pItems)
        {
            IEnumerator lEnumerator = pItems.GetEnumerator();

            try
            {
                return lEnumerator.MoveNext();
            }
            finally
            {
                IDisposable lDisposable = lEnumerator as IDisposable;
                if (lDisposable != null)
                    lDisposable.Dispose();
            }
        }

        /// <summary>
        /// Copies the items into a new observable collection.
        /// </summary>
        /// <typeparam name="T">Type of the items.</typeparam>
        /// <param name="pItems">The items.</param>
        /// <returns>The collection.</returns>
        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> pItems)
        {
            return new ObservableCollection<T>(pItems);
        }

        /// <summary>
        /// Joins the items' texts with a separator.
        /// </summary>
        /// <typeparam name="T">Type of the items.</typeparam>
        /// <param name="pItems">The items.</param>
        /// <param name="separator">The separator.</param>
        /// <returns>The joined text.</returns>
        public static string ToString<T>(this IEnumerable<T> pItems, string separator)
        {
            return String.Join(separator, pItems);
        }

        /// <summary>
        /// Runs the action for each item.
        /// </summary>
        /// <typeparam name="T">Type of the items.</typeparam>
        /// <param name="pItems">The items.</param>
        /// <param name="pAction">The action.</param>
        public static void ForEach<T>(this IEnumerable<T> pItems, Action<T> pAction)
        {
            foreach (T lItem in pItems)
                pAction(lItem);
        }
    }
}

/*
 * Static WPF helpers: a design-mode check, system scrollbar sizes scaled to 80%, and a recursive
 * visual-tree search that returns the first descendant of a given type that passes an optional
 * filter.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

namespace Jam.UI
{
    public static class Utils
    {
        /// <summary>
        /// Reads the designer-mode attached property from a throwaway DependencyObject, so no
        /// element from a live tree is needed.
        /// </summary>
        public static bool IsInDesignMode()
        {
            var o = new DependencyObject();
            return DesignerProperties.GetIsInDesignMode(o);
        }

        public static double SystemVerticalScrollbarWidth
        {
            get
            {
                // Takes the Windows Forms system metric and scales it down, e.g. a width of 17
                // becomes 13.6; the horizontal height below is scaled the same way.
                return System.Windows.Forms.SystemInformation.VerticalScrollBarWidth * 0.8;
            }
        }

        public static double SystemHorizontalScrollbarHeight 
        {
            get
            {
                return System.Windows.Forms.SystemInformation.HorizontalScrollBarHeight * 0.8;
            }
        }

        public static T FindVisualChild<T>(DependencyObject pDependencyObject) where T : DependencyObject
        {
            // Uses a filter that accepts every child of type T.
            return FindVisualChild<T>(pDependencyObject, p => true);
        }        

        /// <summary>
        /// Depth-first search: each child is tested, then its own subtree is searched before the
        /// next sibling, so the first match in that order wins, even if it sits deeper than a later
        /// sibling. A null start or no match gives null.
        /// </summary>
        public static T FindVisualChild<T>(DependencyObject pDependencyObject, Predicate<T> pFilter) where T : DependencyObject
        {
            if (pDependencyObject == null)
                return null;

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(pDependencyObject); i++)
            {
                var child = VisualTreeHelper.GetChild(pDependencyObject, i);
                var result = child as T;
                if (result != null)
                {
                    if (pFilter(result))
                        return result;
                }
                var recursiveResult = FindVisualChild<T>(child, pFilter);
                if (recursiveResult != null)
                    return recursiveResult;
            }

            return null;
        }
    }
}

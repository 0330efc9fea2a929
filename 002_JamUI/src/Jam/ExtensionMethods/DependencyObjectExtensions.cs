using System;
using System.Windows;
using System.Windows.Media;

namespace Jam.ExtensionMethods
{
	public static class DependencyObjectExtensions
	{
		/// <summary>
		/// Checks the starting object itself first, so an object that already is a T is returned as
		/// is.
		/// </summary>
		public static T FindLogicalParent<T>(this DependencyObject pDependencyObject)
			where T : DependencyObject
		{
			// Start with the given object
			DependencyObject aParentObject = pDependencyObject;

			while (true)
			{
				// Check if the parent matches the type we’re looking for
				T aParent = aParentObject as T;

				if (aParent != null)
				{
					return aParent;
				}

				// Use the LogicalTreeHelper to find the parent
				if ((aParentObject = LogicalTreeHelper.GetParent(aParentObject)) == null)
					return null;
			}
		}

		/// <summary>
		/// Kept only as a forwarder to FindVisualParent, so existing callers keep working.
		/// </summary>
		[Obsolete("Use FindVisualParent instead. (15.02.2016)")]
		public static T FindParent<T>(this DependencyObject pDependencyObject)
			where T : DependencyObject
		{
			return FindVisualParent<T>(pDependencyObject);
		}

		/// <summary>
		/// Unlike FindLogicalParent, the starting object itself is never returned, because the
		/// first step moves to its visual parent.
		/// </summary>
		public static T FindVisualParent<T>(this DependencyObject pDependencyObject)
			where T : DependencyObject
		{
			// Start with the given object
			DependencyObject aParentObject = pDependencyObject;

			while (true)
			{
				// Use the VisualTreeHelper to find the parent
				if ((aParentObject = VisualTreeHelper.GetParent(aParentObject)) == null)
					return null;

				// Check if the parent matches the type we’re looking for
				T aParent = aParentObject as T;

				if (aParent != null)
				{
					return aParent;
				}
			}
		}
	}
}

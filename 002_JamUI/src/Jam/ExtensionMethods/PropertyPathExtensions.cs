/*
 * Reads the value of a property path from a source object by binding a throwaway DependencyObject
 * to an attached dummy property and reading the bound result back.
 */
using System.Windows;
using System.Windows.Data;

namespace Jam.ExtensionMethods
{
	public static class PropertyPathExtensions
	{
		/// <summary>
		/// Registered once for the type, so every call reuses this property as its binding target.
		/// </summary>
		private static readonly DependencyProperty cDummyProperty = DependencyProperty.RegisterAttached(
			"Dummy", typeof(object), typeof(DependencyObject), new UIPropertyMetadata(null));

		public static object GetValue(this PropertyPath pPropertyPath, object pSource)
		{
			var aBinding = new Binding { Path = pPropertyPath, Source = pSource };

			var aDependencyObject = new DependencyObject();

			BindingOperations.SetBinding(aDependencyObject, cDummyProperty, aBinding);

			return aDependencyObject.GetValue(cDummyProperty);
		}
	}
}

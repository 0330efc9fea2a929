/*
 * Attached bool that shows a DXWindow when it becomes true and hides it when it becomes false.
 * Because it binds two-way by default, a view model can drive the window's visibility. Objects
 * that are not a DXWindow are ignored.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using DevExpress.Xpf.Core;

namespace Jam.DevExpressComponents.AttachedProperties
{
	public static class DxRibbonWindowVisibilityHandling
	{
		/// <summary>
		/// The registered name ends in "Property", which matches the Get/Set method names, so XAML
		/// refers to it as DxRibbonWindowVisibilityProperty.
		/// </summary>
		public static readonly DependencyProperty cDxRibbonWindowVisibilityProperty = DependencyProperty.RegisterAttached("DxRibbonWindowVisibilityProperty", typeof(bool), typeof(DxRibbonWindowVisibilityHandling), new FrameworkPropertyMetadata
		{
			BindsTwoWayByDefault = true, 
			PropertyChangedCallback = OnDxRibbonWindowVisibilityChanged
		});
		
		[AttachedPropertyBrowsableForType(typeof(bool))]
		public static bool GetDxRibbonWindowVisibilityProperty(DependencyObject pDependencyObject)
		{
			return (bool) pDependencyObject.GetValue(cDxRibbonWindowVisibilityProperty);
		}

		public static void SetDxRibbonWindowVisibilityProperty(DependencyObject pDependencyObject, bool pWindowVisibility)
		{
			pDependencyObject.SetValue(cDxRibbonWindowVisibilityProperty, pWindowVisibility);
		}

		private static void OnDxRibbonWindowVisibilityChanged(DependencyObject pDependencyObject, DependencyPropertyChangedEventArgs pEventArgs)
		{
			var dxRibbonWindow = pDependencyObject as DXWindow;
			if (dxRibbonWindow != null)
			{
				// The callback runs only when the value actually changes, so setting true twice
				// calls Show once.
				if ((bool) pEventArgs.NewValue) dxRibbonWindow.Show();
				else dxRibbonWindow.Hide();
			}
		}
	}
}

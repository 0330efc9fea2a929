/*
 * A tab item that can hold an extra FrameworkElement, stored in a dependency property so it can be
 * styled or bound; HasStripContent reports whether one is set.
 */
#region

using System.Windows;
using System.Windows.Controls;

#endregion

namespace SmartCallMonitorApplication.Core.Helper
{
  public class NavigationItem : TabItem
  {
    public static readonly DependencyProperty TabStripContentProperty = DependencyProperty.Register(
      "TabStripContent", typeof (FrameworkElement), typeof (NavigationItem));

    public bool HasStripContent
    {
      get { return !(TabStripContent == null); }
    }

    public FrameworkElement TabStripContent
    {
      get { return (FrameworkElement) GetValue(TabStripContentProperty); }
      set { SetValue(TabStripContentProperty, value); }
    }
  }
}

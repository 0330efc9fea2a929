/*
 * A multi-value converter that computes a height for a navigation tab carrying strip content, from
 * the tab control's height, the tab item and a third double. It averages the outer heights of the
 * tabs without strip content and multiplies that average by the total tab count. It then subtracts
 * this from the control height and scales the remainder by the third value. Missing pieces yield
 * 0.0, and only one-way conversion is supported.
 */
#region

using System;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using SmartCallMonitorApplication.Core.Helper;

#endregion

namespace SmartCallMonitorApplication.Core.Converter
{
  [ValueConversion(typeof (double), typeof (double))]
  public class NavigationItemHeightConverter : IMultiValueConverter
  {
    #region IMultiValueConverter Members

    public object Convert(object[] pValues, Type pTargetType, object pArameter, CultureInfo pCulture)
    {
      // Only the third value is type-checked; the first is cast directly and must be a double.
      if (!(pValues[2] is double))
        return 0.0;

      var actualTabControlHeight = (double) pValues[0];
      var tabItem = pValues[1] as NavigationItem;
      double actualTabItemHeight = (double) pValues[2];

      if (tabItem == null)
        return 0.0;

      if (!tabItem.HasStripContent)
        return 0.0;

      TabControl tabControl = tabItem.Parent as TabControl;

      if (tabItem.TabStripContent == null)
        return 0.0;

      if (tabControl == null)
        return 0.0;

      var navigationItems = tabControl.Items.Cast<NavigationItem>();
      var relevantTabs = navigationItems.Where(item => !item.HasStripContent);
      // Outer height is ActualHeight plus top and bottom border; two plain tabs of 30 and 32 with
      // 1 px borders sum to 64.
      var sumHeight = relevantTabs.Sum(item => item.ActualHeight + item.BorderThickness.Top + item.BorderThickness.Bottom);
      var tabCount = relevantTabs.Count();
      // Divides by the count of tabs without strip content; with none, 0.0/0 yields NaN, which
      // carries into the result.
      var averageNavigationContentHeight = sumHeight/tabCount;
      var summedItemHeight = averageNavigationContentHeight*tabControl.Items.Count;

      var remainingHeight = actualTabControlHeight - summedItemHeight;
      // Continuing the example, an average of 32 with three tabs reserves 96; 400 minus 96 leaves
      // 304, and a third value of 0.5 gives 152.
      var result = remainingHeight*actualTabItemHeight;
      return result;
    }

    public object[] ConvertBack(object pValue, Type[] pTargetTypes, object pArameter, CultureInfo pCulture)
    {
      throw new NotSupportedException();
    }

    #endregion
  }
}

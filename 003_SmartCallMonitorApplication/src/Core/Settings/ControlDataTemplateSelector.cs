/*
 * Picks a data template by naming convention: the item's type name, with "ViewModel" replaced by
 * "DataTemplate", is looked up as an application resource, and a null item yields no template.
 */
#region

using System;
using System.Windows;
using System.Windows.Controls;

#endregion

namespace SmartCallMonitorApplication.Core.Settings
{
  internal class ControlDataTemplateSelector : DataTemplateSelector
  {
    public override DataTemplate SelectTemplate(object pItem, DependencyObject pContainer)
    {
      if (pItem == null)
        return null;

      var dataTemplateName = pItem.GetType().Name.Replace("ViewModel", "DataTemplate");
      return (DataTemplate) Application.Current.FindResource(dataTemplateName);
    }
  }
}

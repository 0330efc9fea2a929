/*
 * Keeps two bindable flags, ExpandDetailsEnabled and CollapseDetailsEnabled, that say whether any
 * visible master row can still be expanded or collapsed, and expands or collapses all of them when
 * ExpandDetailDescriptor changes. The flags are recomputed when the grid loads and after each
 * master row expands or collapses, by scanning row handles from 0 up to VisibleRowCount.
 */
using System.Windows;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Utils;
using System.Windows.Interactivity;

namespace SmartCallMonitorApplication.Behaviors.GridControl
{
public class GridControlDetailsExpansionBehavior : Behavior<DevExpress.Xpf.Grid.GridControl>
{
private static readonly DependencyProperty cExpandDetailsEnabledProperty;
private static readonly DependencyProperty cCollapseDetailsEnabledProperty;
private static readonly DependencyProperty cExpandDetailDescriptorProperty;

public bool ExpandDetailDescriptor
{
get
{
return (bool)GetValue(cExpandDetailDescriptorProperty);
}
set
{
SetValue(cExpandDetailDescriptorProperty, value);
}
}

public bool CollapseDetailsEnabled
{
get
{
return (bool)GetValue(cCollapseDetailsEnabledProperty);
}
set
{
SetValue(cCollapseDetailsEnabledProperty, value);
}
}

public bool ExpandDetailsEnabled
{
get
{
return (bool)GetValue(cExpandDetailsEnabledProperty);
}
set
{
SetValue(cExpandDetailsEnabledProperty, value);
}
}

protected override void OnAttached()
{
base.OnAttached();
// After an expand at least one row is open, so collapsing is known to be possible without a scan;
// only the expand flag needs one.
AssociatedObject.MasterRowExpanded += (pSender, pArgs) =>
{
ExpandDetailsEnabled = CanExpandAllDetails();
CollapseDetailsEnabled = true;
};
// Mirror of the expand handler: right after a collapse, expanding is always possible.
AssociatedObject.MasterRowCollapsed += (pSender, pArgs) =>
{
CollapseDetailsEnabled = CanCollapseAllDetails();
ExpandDetailsEnabled = true;
};
AssociatedObject.Loaded += (pSender, pArgs) =>
{
ExpandDetailsEnabled = CanExpandAllDetails();
CollapseDetailsEnabled = CanCollapseAllDetails();
};
}

/// <summary>
/// Returns true at the first collapsed row; with zero visible rows the loop never runs and the
/// result is false.
/// </summary>
private bool CanExpandAllDetails()
{
for (var rowHandle = 0; rowHandle < AssociatedObject.VisibleRowCount; rowHandle++)
{
if (!AssociatedObject.IsMasterRowExpanded(rowHandle))
{
return true;
}
}

return false;
}

private bool CanCollapseAllDetails()
{
for (var rowHandle = 0; rowHandle < AssociatedObject.VisibleRowCount; rowHandle++)
{
if (AssociatedObject.IsMasterRowExpanded(rowHandle))
{
return true;
}
}

return false;
}

/// <summary>
/// Property-changed callback for ExpandDetailDescriptor, which WPF calls only when the value
/// actually changes, so setting true twice expands once. True expands every row handle below
/// VisibleRowCount and false collapses each.
/// </summary>
private static void SetDetailsExpandState(DependencyObject pObj, DependencyPropertyChangedEventArgs pArgs)
{
var behavior = pObj as GridControlDetailsExpansionBehavior;
if (behavior == null)
{
return;
}

var gridControl = behavior.AssociatedObject;

for (var rowHandle = 0; rowHandle < gridControl.VisibleRowCount; rowHandle++)
{
if ((bool)pArgs.NewValue)
{
gridControl.ExpandMasterRow(rowHandle);
}
else
{
gridControl.CollapseMasterRow(rowHandle);
}
}
}

static GridControlDetailsExpansionBehavior()
{
cExpandDetailsEnabledProperty = DependencyPropertyManager.Register(
"ExpandDetailsEnabled",
typeof(bool),
typeof(GridControlDetailsExpansionBehavior));
cCollapseDetailsEnabledProperty = DependencyPropertyManager.Register(
"CollapseDetailsEnabled",
typeof(bool),
typeof(GridControlDetailsExpansionBehavior));
cExpandDetailDescriptorProperty = DependencyPropertyManager.Register(
"ExpandDetailDescriptor",
typeof(bool),
typeof(GridControlDetailsExpansionBehavior),
new PropertyMetadata(SetDetailsExpandState));
}
}
}

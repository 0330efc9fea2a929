/*
 * Exposes two bindable flags that say whether the grid's group rows can be expanded or collapsed,
 * expands or collapses all groups when ExpandAllGroupsTrigger changes, and can keep each group's
 * expansion state in the two-way GroupInfoList. The flags are recomputed on load, after grouping
 * ends and after any group row expands or collapses. Group rows are found by walking negative row
 * handles from -1 downward until IsValidRowHandle fails.
 */
using DevExpress.Xpf.Grid;
using System.Collections.Generic;
using System.Windows;
using SmartCallMonitorApplication.GUI.MainWindow.Misc;
using System.Windows.Interactivity;

namespace SmartCallMonitorApplication.Behaviors.GridControl
{
public class GridControlGroupsExpansionBehavior : Behavior<DevExpress.Xpf.Grid.GridControl>
{
private static readonly DependencyProperty cExpandGroupsEnabledProperty;
private static readonly DependencyProperty cCollapseGroupsEnabledProperty;
private static readonly DependencyProperty cExpandAllGroupsTriggerProperty;
private static readonly DependencyProperty cGroupInfoListProperty;

public bool ExpandGroupsEnabled
{
get
{
return (bool)GetValue(cExpandGroupsEnabledProperty);
}
set
{
SetValue(cExpandGroupsEnabledProperty, value);
}
}

public bool CollapseGroupsEnabled
{
get
{
return (bool)GetValue(cCollapseGroupsEnabledProperty);
}
set
{
SetValue(cCollapseGroupsEnabledProperty, value);
}
}

public bool ExpandAllGroupsTrigger
{
get
{
return (bool)GetValue(cExpandAllGroupsTriggerProperty);
}
set
{
SetValue(cExpandAllGroupsTriggerProperty, value);
}
}

public List<GridControlGroupInfo> GroupInfoList
{
get
{
return (List<GridControlGroupInfo>)GetValue(cGroupInfoListProperty);
}
set
{
SetValue(cGroupInfoListProperty, value);
}
}

protected override void OnAttached()
{
base.OnAttached();
AssociatedObject.GroupRowExpanded += (pSender, pArgs) =>
{
ExpandGroupsEnabled = CanExpandAllGroups();
CollapseGroupsEnabled = true;
};
AssociatedObject.GroupRowCollapsed += (pSender, pArgs) =>
{
CollapseGroupsEnabled = CanCollapseAllGroups();
ExpandGroupsEnabled = true;
};
AssociatedObject.EndGrouping += (pSender, pArgs) =>
{
CollapseGroupsEnabled = CanCollapseAllGroups();
ExpandGroupsEnabled = CanExpandAllGroups();
};
AssociatedObject.Loaded += (pSender, pArgs) =>
{
ExpandGroupsEnabled = CanExpandAllGroups();
CollapseGroupsEnabled = CanCollapseAllGroups();
};
// The list is checked only once, when the behavior attaches; if it is null at that moment, neither
// the save on main window closing nor the restore on load is hooked up.
if (GroupInfoList != null)
{
Application.Current.MainWindow.Closing += (pSender, pArgs) => SaveGroupInfoList();
AssociatedObject.Loaded += (pSender, pArgs) => LoadGroupInfoList();
}
}

private void SaveGroupInfoList()
{
var groupInfoList = new List<GridControlGroupInfo>();

// Group row handles are negative, so this walks -1, -2 and onward and stops at the first invalid
// handle; the int.MinValue bound keeps row-- from overflowing. With three groups it records
// handles -1, -2 and -3.
for (var row = -1; row > int.MinValue && AssociatedObject.IsValidRowHandle(row); row--)
{
groupInfoList.Add(new GridControlGroupInfo(row, AssociatedObject.IsGroupRowExpanded(row)));
}

// Assigning a new list, rather than filling the old one, raises a property change that flows back
// to the binding source, since the property binds two way by default.
GroupInfoList = groupInfoList;
}

private void LoadGroupInfoList()
{
// Visible decides whether each saved handle is expanded or collapsed.
foreach (var groupInfo in GroupInfoList)
{
if (groupInfo.Visible)
{
AssociatedObject.ExpandGroupRow(groupInfo.RowHandle);
}
else
{
AssociatedObject.CollapseGroupRow(groupInfo.RowHandle);
}
}
}

private bool CanExpandAllGroups()
{
// Without grouping there are no group rows, so both flags come out false.
if (!AssociatedObject.IsGrouped)
{
return false;
}

for (var row = -1; row > int.MinValue && AssociatedObject.IsValidRowHandle(row); row--)
{
if (!AssociatedObject.IsGroupRowExpanded(row))
{
return true;
}
}

return false;
}

private bool CanCollapseAllGroups()
{
if (!AssociatedObject.IsGrouped)
{
return false;
}

for (var row = -1; row > int.MinValue && AssociatedObject.IsValidRowHandle(row); row--)
{
if (AssociatedObject.IsGroupRowExpanded(row))
{
return true;
}
}

return false;
}

private static void SetGroupsExpandState(DependencyObject pObj, DependencyPropertyChangedEventArgs pArgs)
{
var behavior = pObj as GridControlGroupsExpansionBehavior;
if (behavior == null)
{
return;
}

var gridControl = behavior.AssociatedObject;

// Uses the grid's own ExpandAllGroups and CollapseAllGroups instead of a per-row loop, and runs
// only when the trigger's value changes.
if ((bool)pArgs.NewValue)
{
gridControl.ExpandAllGroups();
}
else
{
gridControl.CollapseAllGroups();
}
}

static GridControlGroupsExpansionBehavior()
{
cExpandGroupsEnabledProperty = DependencyProperty.Register(
"ExpandGroupsEnabled",
typeof(bool),
typeof(GridControlGroupsExpansionBehavior));
cCollapseGroupsEnabledProperty = DependencyProperty.Register(
"CollapseGroupsEnabled",
typeof(bool),
typeof(GridControlGroupsExpansionBehavior));
cExpandAllGroupsTriggerProperty = DependencyProperty.Register(
"ExpandAllGroupsTrigger",
typeof(bool),
typeof(GridControlGroupsExpansionBehavior),
new PropertyMetadata(SetGroupsExpandState));
cGroupInfoListProperty = DependencyProperty.RegisterAttached(
"GroupInfoList",
typeof(List<GridControlGroupInfo>),
typeof(GridControlGroupsExpansionBehavior),
new FrameworkPropertyMetadata() { BindsTwoWayByDefault = true });
}
}
}

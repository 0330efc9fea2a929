using System.Collections.Generic;
using DevExpress.Xpf.Editors.Filtering;
using DevExpress.Xpf.Grid;
using SmartCallMonitorApplication.GUI.MainWindow.Misc;
using Jam.ExtensionMethods;
using System.Windows.Interactivity;
using System.Windows;

namespace SmartCallMonitorApplication.Behaviors.GridControl
{
/// <summary>
/// Records the expanded state of group rows while no search text is set, and reapplies it whenever
/// the filter changes so a search does not collapse or open groups.
/// </summary>
public class GridControlKeepGroupsOpenOnSearchBehavior : Behavior<DevExpress.Xpf.Grid.GridControl>
{
private List<GridControlGroupInfo> m_GroupInfoList;

protected override void OnAttached()
{
base.OnAttached();
m_GroupInfoList = new List<GridControlGroupInfo>();
AssociatedObject.EndGrouping += (pSender, pArgs) =>
{
// Grouping done during a search is not saved, so the state from before the search survives.
if (AssociatedObject.View.SearchString.IsNullOrEmpty())
{
SaveGroups();
}
};
// A group opened or closed by hand while no search text is set is saved too, so the next search keeps it.
RowEventHandler lSaveManualExpansion = (pSender, pArgs) =>
{
if (AssociatedObject.View.SearchString.IsNullOrEmpty())
{
SaveGroups();
}
};
AssociatedObject.GroupRowExpanded += lSaveManualExpansion;
AssociatedObject.GroupRowCollapsed += lSaveManualExpansion;
AssociatedObject.FilterChanged += (pSender, pArgs) => RestoreGroups();
}

private void SaveGroups()
{
m_GroupInfoList.Clear();

for (var rowIndex = 0; rowIndex < AssociatedObject.VisibleRowCount; rowIndex++)
{
var rowHandle = AssociatedObject.GetRowHandleByVisibleIndex(rowIndex);

// Only the leading group rows in visible order are saved; the scan ends at the first data row, so
// groups below an expanded group are not recorded.
if (!AssociatedObject.IsGroupRowHandle(rowHandle))
{
break;
}

m_GroupInfoList.Add(new GridControlGroupInfo(rowHandle, AssociatedObject.IsGroupRowExpanded(rowHandle)));
}
}

private void RestoreGroups()
{
// A copy, since each expansion below may save the groups again.
foreach (var groupInfo in m_GroupInfoList.ToArray())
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
}
}

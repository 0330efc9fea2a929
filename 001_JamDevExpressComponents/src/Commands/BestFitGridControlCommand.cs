/*
 * Wraps a GridControl in an ICommand that resizes its columns to fit their content while a grid is
 * set.
 */
namespace Jam.DevExpressComponents.Commands {
#region Using Directives

using DevExpress.Xpf.Grid;
using Jam.ExtensionMethods;
using System;
using System.Windows;
using System.Windows.Input;

#endregion

public class BestFitGridControlCommand : ICommand {

  public GridControl GridControl {
    get;
    set;
  }
  public BestFitGridControlCommand(GridControl pGridControl) {
    GridControl = pGridControl;
  }
  public void Execute(Object pParameter) {
    if (GridControl == null) return;
    // Only a TableView is best-fitted; other view types make the command do nothing.
    TableView lTableView = GridControl.View as TableView;
    if (lTableView != null) {
      lTableView.BestFitColumns();
    }
  }
  public Boolean CanExecute(Object pParameter) {
    return !(GridControl == null);
  }
  /// <summary>
  /// Forwarding to RequerySuggested lets WPF re-run CanExecute on its own schedule, so a grid
  /// assigned later through the property is picked up.
  /// </summary>
  public event EventHandler CanExecuteChanged {
    add {
      CommandManager.RequerySuggested += value;
    }
    remove {
      CommandManager.RequerySuggested -= value;
    }
  }
}
}

/*
 * Obsolete command that collapses every node of a TreeListView, found either as the command
 * parameter itself or as the nearest TreeListView above the parameter in the visual tree.
 */
using DevExpress.Xpf.Grid;
using Jam.ExtensionMethods;
using Jam.UI.Commands;
using System;
using System.Windows;

namespace Jam.DevExpressComponents.Commands {
	[Obsolete("Use GridCommands.CollapseAllCommand instead. (08.03.2016)")]
	public class CollapseTreeListViewCommand : DelegateCommand<DependencyObject> {
		public CollapseTreeListViewCommand()
			: base(Execute, CanExecute) {
		}
		/// <summary>
		/// Disabled for a null parameter and for elements with no TreeListView above them in the
		/// visual tree.
		/// </summary>
		private static Boolean CanExecute(DependencyObject pParameter) {
			if (pParameter == null) return false;
			if (pParameter is TreeListView) return true;
			TreeListView lTreeListView = pParameter.FindVisualParent<TreeListView>();
			return !(lTreeListView == null);
		}
		/// <summary>
		/// A parameter that is itself a TreeListView is used directly, without the tree search.
		/// </summary>
		private static void Execute(DependencyObject pParameter) {
			TreeListView lTreeListView =
				(pParameter as TreeListView) ??
				pParameter.FindVisualParent<TreeListView>();
			if (lTreeListView != null) {
				lTreeListView.CollapseAllNodes();
			}
		}
	}
}

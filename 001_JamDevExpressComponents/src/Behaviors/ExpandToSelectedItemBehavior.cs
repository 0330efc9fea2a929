/*
 * Keeps the selected item of a tree list visible. When the data control's selected item changes,
 * it finds the matching node and expands every collapsed ancestor up to the root. The data control
 * is kept from attach so the same instance is unsubscribed on detach.
 */
namespace Jam.DevExpressComponents.Behaviors {
	using DevExpress.Xpf.Grid;
	using System.Windows.Interactivity;

	public class ExpandToSelectedItemBehavior : Behavior<TreeListView> {
		private DataControlBase m_DataControlBase;

		/// <summary>
		/// Walks up to the root and expands every collapsed ancestor, even above a parent
		/// that is already expanded.
		/// </summary>
		private static void ExpandParents(TreeListNode pNode) {
			while (pNode.ParentNode != null) {
				if (!pNode.ParentNode.IsExpanded) {
					pNode.ParentNode.IsExpanded = true;
				}
				pNode = pNode.ParentNode;
			}
		}

		protected override void OnAttached() {
			m_DataControlBase = AssociatedObject.DataControl;
			m_DataControlBase.SelectedItemChanged += OnGridControlSelectedItemChanged;

			base.OnAttached();
		}

		protected override void OnDetaching() {
			m_DataControlBase.SelectedItemChanged -= OnGridControlSelectedItemChanged;

			base.OnDetaching();
		}

		private void OnGridControlSelectedItemChanged(object pSender, SelectedItemChangedEventArgs pEventArgs) {
			// Items that have no node in the tree give null and are ignored.
			TreeListNode selectedTreeListNode = AssociatedObject.GetNodeByContent(pEventArgs.NewItem);
			if (selectedTreeListNode != null) {
				ExpandParents(selectedTreeListNode);
			}
		}
	}
}

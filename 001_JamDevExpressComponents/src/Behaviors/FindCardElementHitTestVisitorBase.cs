/*
 * Base for card-view hit-test visitors that remember the element under the point. Subclasses call
 * StoreHitElement from the visit callbacks they override, and callers read StoredHitElement
 * afterwards.
 */
namespace Jam.DevExpressComponents.Behaviors {
	using DevExpress.Xpf.Grid;
	using System.Diagnostics.CodeAnalysis;
	using System.Windows;

	internal abstract class FindCardElementHitTestVisitorBase : CardViewHitTestVisitorBase {
		[SuppressMessage("Microsoft.Performance", "CA1823:AvoidUnusedPrivateFields", Justification = "Code copied from DevExpress example")]
		private readonly DragDropManagerBase m_DragDropManager;

		public FrameworkElement StoredHitElement {
			get; protected set;
		}

		protected FindCardElementHitTestVisitorBase(DragDropManagerBase pDragDropManager) {
			m_DragDropManager = pDragDropManager;
		}

		protected void StoreHitElement() {
			// Left null when the hit element is not a FrameworkElement.
			StoredHitElement = HitElement as FrameworkElement;
		}
	}
}

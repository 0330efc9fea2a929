/*
 * Hit-test visitor that records the element hit when the point falls in the card view's data area.
 */
namespace Jam.DevExpressComponents.Behaviors {
	using DevExpress.Xpf.Grid;

	internal class FindCardViewDataAreaElementHitTestVisitor : FindCardElementHitTestVisitorBase {
		public FindCardViewDataAreaElementHitTestVisitor(DragDropManagerBase pDragDropManager) : base(pDragDropManager) { }

		public override void VisitDataArea() {
			StoreHitElement();
		}
	}
}

/*
 * Hit-test visitor that records the element hit on a card, card header, header button or group
 * row.
 */
namespace Jam.DevExpressComponents.Behaviors {
	using DevExpress.Xpf.Grid;

	internal class FindCardViewRowElementHitTestVisitor : FindCardElementHitTestVisitorBase {
		public FindCardViewRowElementHitTestVisitor(DragDropManagerBase pDragDropManager) : base(pDragDropManager) { }

		public override void VisitCard(int pRowHandle) {
			StoreHitElement();
		}

		public override void VisitCardHeader(int pRowHandle) {
			StoreHitElement();
		}

		public override void VisitCardHeaderButton(int pRowHandle) {
			StoreHitElement();
		}

		public override void VisitGroupRow(int pRowHandle) {
			StoreHitElement();

			// A group row hit ends the walk, so its element stays stored.
			StopHitTesting();
		}
	}
}

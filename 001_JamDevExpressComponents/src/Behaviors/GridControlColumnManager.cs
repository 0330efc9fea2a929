/*
 * Fills a bar sub-menu with one check item per grid column, sorted by header. Columns that cannot
 * be moved show as checked and disabled. Every other item binds IsChecked two-way to its column's
 * Visible property, so toggling the item shows or hides the column.
 */
namespace Jam.DevExpressComponents.Behaviors {
	using DevExpress.Xpf.Bars;
	using DevExpress.Xpf.Grid;
	using ExtensionMethods;
	using System.Linq;
	using System.Windows;
	using System.Windows.Data;
	using System.Windows.Interactivity;
	using Jam.UI.Commands;

	public class GridControlColumnManager : Behavior<BarSubItem> {
		public GridControl GridControl {
			get; set;
		}
		protected override void OnAttached() {
			// GridControl must be set before attaching, because the items are built only once
			// here.
			CreateColumnButtons();
			base.OnAttached();
		}

		private void CreateColumnButtons() {
			var columns = GridControl.Columns.OrderBy(x => x.Header).ToList();
			foreach (var column in columns) {
				var barCheckItem = new BarCheckItem { Content = column.Header };
				AssociatedObject.Items.Add(barCheckItem);

				if (!column.ActualAllowMoving) {
					barCheckItem.IsChecked = true;
					barCheckItem.IsEnabled = false;
				}
				else {
					var binding = new Binding {
						Mode = BindingMode.TwoWay,
						Path = new PropertyPath(column.GetPropertyName(x => x.Visible))
					};
					binding.Source = column;
					barCheckItem.SetBinding(BarCheckItem.IsCheckedProperty, binding);
				}
			}
		}
	}
}

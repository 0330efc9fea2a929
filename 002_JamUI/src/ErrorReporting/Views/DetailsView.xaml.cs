/*
 * Code-behind for a user control that only loads its XAML markup.
 */
using System.Windows.Controls;

namespace Jam.UI.ErrorReporting.Views
{
	public partial class DetailsView : UserControl
	{
		#region Methods

		public DetailsView()
		{
			this.InitializeComponent();
		}

		#endregion Methods
	}
}

/*
 * Code-behind for a user control that only loads its XAML markup.
 */
using System.Windows.Controls;

namespace Jam.UI.ErrorReporting.Views
{
	public partial class EmailView : UserControl
	{
		#region Methods

		public EmailView()
		{
			this.InitializeComponent();
		}

		#endregion Methods
	}
}

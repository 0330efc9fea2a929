/*
 * Hosts the error report UI. One constructor binds the given view model as DataContext, and the
 * parameterless one leaves it unset.
 */
using System.Windows;
using Jam.ErrorReporting;

namespace Jam.UI.ErrorReporting
{
	public partial class ErrorReportWindow
	{
		#region Methods

		public ErrorReportWindow()
		{
			this.InitializeComponent();
		}

		public ErrorReportWindow(ErrorReportViewModel pViewModel)
		{
			this.InitializeComponent();
			this.DataContext = pViewModel;
		}

		#endregion Methods
	}
}

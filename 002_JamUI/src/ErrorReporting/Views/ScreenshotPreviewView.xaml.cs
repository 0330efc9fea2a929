/*
 * Lets the screenshot preview switch between its own size and an enlarged one. Both the button and
 * a double-click go through the same toggle handler.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Jam.UI.ErrorReporting.Views
{
	public partial class ScreenshotPreviewView : UserControl
	{
		#region Fields

		private const string cMaximizePathResourceKey = "MaximizePath";
		private const string cRestorePathResourceKey = "RestorePath";
		private bool m_IsMaximized;
		private double m_OldHeight;
		private double m_OldWidth;

		#endregion Fields

		#region Methods

		public ScreenshotPreviewView()
		{
			this.InitializeComponent();
		}

		private void MaxRestoreButtonClicked(object pSender, RoutedEventArgs pEvent)
		{
			if (m_IsMaximized)
			{
				RestoreSize();
			}
			else
			{
				MaximizeSize();
			}
			// The flag is flipped after the resize, so the next toggle does the opposite.
			m_IsMaximized = !m_IsMaximized;
		}

		private void MaximizeSize()
		{
			// Stores the rendered size so that restoring can set it back as explicit values. The
			// enlarged size is 75% of the maximized primary screen area, so 1920 by 1040 becomes
			// 1440 by 780.
			m_OldHeight = ActualHeight;
			m_OldWidth = ActualWidth;
			Height = SystemParameters.MaximizedPrimaryScreenHeight * 0.75;
			Width = SystemParameters.MaximizedPrimaryScreenWidth * 0.75;
			MaxRestoreButton.Content = TryFindResource(cRestorePathResourceKey);
		}

		private void RestoreSize()
		{
			Height = m_OldHeight;
			Width = m_OldWidth;
			MaxRestoreButton.Content = TryFindResource(cMaximizePathResourceKey);
		}

		private void ScreenshotPreviewView_OnMouseDoubleClick(object pSender, MouseButtonEventArgs pEvent)
		{
			MaxRestoreButtonClicked(pSender, pEvent);
		}

		#endregion Methods
	}
}

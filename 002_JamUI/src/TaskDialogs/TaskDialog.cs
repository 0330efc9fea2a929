/*
 * Holds the settings of a task dialog and shows them in a new TaskDialogWindow. The window's data
 * context is a TaskDialogViewModel wrapping this object, so the window reads the header, message,
 * buttons, icon and content through it. Show opens the window without blocking. ShowDialog blocks
 * until the window closes and returns the view model's Result, which the Yes and No commands set.
 * The static overloads build a dialog from their arguments and show it modally. The last window
 * opened is kept so that Close can shut it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Media.Imaging;

namespace Jam.UI.TaskDialogs
{
	public class TaskDialog
	{
		private readonly List<ITaskDialogContent> m_Content = new List<ITaskDialogContent>();
		private Window m_Window = null;

		public TaskDialogButtons Buttons { get; set; }
		public Action CancelAction { get; set; }
		public bool CheckBoxChecked { get; set; }
		public string CheckBoxText { get; set; }
		public ICollection<ITaskDialogContent> Content { get { return m_Content; } }
		public BitmapSource CustomIcon { get; set; }
		public string Header { get; set; }
		public TaskDialogIcon Icon { get; set; }
		public string Message { get; set; }
        public Window Owner { get; set; }

		/// <summary>
		/// Does nothing until Show or ShowDialog has created a window.
		/// </summary>
		public void Close()
		{
			if (m_Window != null)
			{
				m_Window.Close();
			}
		}
        
		public void Show()
		{
			var aViewModel = new TaskDialogViewModel(this);
			m_Window = new TaskDialogWindow { DataContext = aViewModel, Owner = Owner };

			// Without an owner, the window keeps its default startup location.
			if (Owner != null)
			{
				m_Window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }

			m_Window.Show();
		}

		public bool? ShowDialog()
		{
			var aViewModel = new TaskDialogViewModel(this);
			m_Window = new TaskDialogWindow { DataContext = aViewModel, Owner = Owner };

			if (Owner != null)
			{
				m_Window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }

			m_Window.ShowDialog();
			// Stays null unless the Yes or No command ran before the window closed.
			return aViewModel.Result;
		}

		public static bool? ShowDialog(string pHeader, string pMessage, TaskDialogButtons pButtons,
			TaskDialogIcon pIcon, BitmapSource pCustomIcon = null)
		{
			var aTaskDialog = new TaskDialog
			{
				Header = pHeader,
				Message = pMessage,
				Buttons = pButtons,
				Icon = pIcon,
				CustomIcon = pCustomIcon
			};

			return aTaskDialog.ShowDialog();
		}
        
		/// <summary>
		/// Same as the overload above, but centres the dialog on the given owner window.
		/// </summary>
		public static bool? ShowDialog(Window pOwner, string pHeader, string pMessage, TaskDialogButtons pButtons,
			TaskDialogIcon pIcon, BitmapSource pCustomIcon = null)
		{
			var aTaskDialog = new TaskDialog
			{
				Header = pHeader,
                Message = pMessage,
				Buttons = pButtons,
				Icon = pIcon,
				CustomIcon = pCustomIcon,
                Owner = pOwner
            };
            
			return aTaskDialog.ShowDialog();
		}
	}
}

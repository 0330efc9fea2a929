/*
 * Adapts a TaskDialog for data binding. Each property reads the dialog's settings when accessed,
 * turning the Buttons flags into per-button visibility and the Icon choice into a bitmap. The Yes
 * and No commands record the answer in Result, which TaskDialog.ShowDialog returns after the
 * window closes; nothing here closes the window. Each command getter builds a new command object.
 */
using Jam.ExtensionMethods;
using Jam.UI.Commands;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace Jam.UI.TaskDialogs
{
	public class TaskDialogViewModel
	{
		#region Properties

		public ICommand CancelCommand
		{
			get
			{
				// The command can run only while the dialog has a CancelAction.
				return new DelegateCommand(_ => TaskDialog.CancelAction(), _ => TaskDialog.CancelAction != null);
			}
		}

		public BitmapSource Icon
		{
			get
			{
				switch (TaskDialog.Icon)
				{
					case TaskDialogIcon.Error:
						// Built-in icons are converted from TaskDialogResources on every read;
						// Custom returns the dialog's own bitmap, which may be null.
						return TaskDialogResources.Error.ToBitmapSource();
					case TaskDialogIcon.Information:
						return TaskDialogResources.Information.ToBitmapSource();
					case TaskDialogIcon.Question:
						return TaskDialogResources.Question.ToBitmapSource();
					case TaskDialogIcon.Warning:
						return TaskDialogResources.Warning.ToBitmapSource();
					case TaskDialogIcon.Custom:
						return TaskDialog.CustomIcon;
					default:
						return null;
				}
			}
		}

		public bool IsButtonAreaVisible
		{
			// The area also shows when only the check box has text and no button is set.
			get { return TaskDialog.Buttons != TaskDialogButtons.None || !string.IsNullOrEmpty(TaskDialog.CheckBoxText); }
		}

		public bool IsCancelButtonVisible
		{
			get { return TaskDialog.Buttons.HasFlag(TaskDialogButtons.Cancel); }
		}

		public bool IsNoButtonVisible
		{
			get { return TaskDialog.Buttons.HasFlag(TaskDialogButtons.No); }
		}

		public bool IsOkButtonVisible
		{
			get { return TaskDialog.Buttons.HasFlag(TaskDialogButtons.Ok); }
		}

		public bool IsYesButtonVisible
		{
			get { return TaskDialog.Buttons.HasFlag(TaskDialogButtons.Yes); }
		}

		public ICommand NoCommand
		{
			get
			{
				return new DelegateCommand(_ => Result = false);
			}
		}

		public bool? Result { get; private set; }

		public static string Title
		{
            get { return JamUtilsCore.CoreObject.Product; }
		}

		public ICommand YesCommand
		{
			get
			{
				return new DelegateCommand(_ => Result = true);
			}
		}

		public TaskDialog TaskDialog { get; private set; }

		#endregion

		public TaskDialogViewModel(TaskDialog pTaskDialog)
		{
			TaskDialog = pTaskDialog;
		}
	}
}

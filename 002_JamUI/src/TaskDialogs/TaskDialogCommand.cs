using Jam.UI.Commands;
using System;

namespace Jam.UI.TaskDialogs
{
	public partial class TaskDialogCommand : DelegateCommand, ITaskDialogContent
	{
		public string Caption { get; private set; }
		public string Description { get; private set; }

		/// <summary>
		/// Creates a command without a description.
		/// </summary>
		public TaskDialogCommand(string pCaption, Action pAction)
		: this(pCaption, null, pAction)
		{ }
	}
}

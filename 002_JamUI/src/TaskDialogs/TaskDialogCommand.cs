using Jam.UI.Commands;
using System;

namespace Jam.UI.TaskDialogs
{
	public class TaskDialogCommand : DelegateCommand, ITaskDialogContent
	{
		public string Caption { get; private set; }
		public string Description { get; private set; }

		/// <summary>
		/// Creates a command without a description.
		/// </summary>
		public TaskDialogCommand(string pCaption, Action pAction)
		: this(pCaption, null, pAction)
		{ }

		/// <summary>
		/// Creates a command link of a task dialog.
		/// </summary>
		/// <param name="pCaption">The caption of the link.</param>
		/// <param name="pDescription">The text under the caption; may be null or empty.</param>
		/// <param name="pAction">Runs when the link is clicked.</param>
		public TaskDialogCommand(string pCaption, string pDescription, Action pAction)
			: base(pAction)
		{
			Caption = pCaption;
			Description = pDescription;
		}
	}
}

using Jam.ExtensionMethods;
using System;
using System.Collections.Generic;

namespace Jam.UI.TaskDialogs
{
    /// <summary>
    /// Builds a sample TaskDialogViewModel around a filled-in dialog, for use as design-time data.
    /// The sample covers command links with a short, a long and an empty description, a determinate
    /// and an indeterminate progress bar, and an authorization entry. The dialog has a header, the
    /// Cancel, Yes and No buttons, and the information icon.
    /// </summary>
    public static class TaskDialogViewModelDesignData
    {
        public static TaskDialogViewModel Sample
        {
            get
            {
                List<ITaskDialogContent> aSecondaryContents = null;
                {
                    aSecondaryContents = new List<ITaskDialogContent>();

                    aSecondaryContents.Add(new TaskDialogCommand("Custom Button", "Custom Button Description", () => { }));

                    aSecondaryContents.Add(new TaskDialogCommand("Custom Button",
                        "Custom Button With A Long, Long, Long, Long, Long, Long, Long, Long, Long, Long, Long, Long, Long, Long, Description",
                        () => { }));

                    aSecondaryContents.Add(new TaskDialogCommand("Custom Button", string.Empty, () => { }));

                    // The initializers run in order: Value 33.33 and then Maximum 100 sets
                    // IsIndeterminate to false and gives a Percentage of 0.3333.
                    aSecondaryContents.Add(new TaskDialogProgressBar { Value = 33.33, Maximum = 100 });
                    // Maximum stays 0, so this bar stays indeterminate.
                    aSecondaryContents.Add(new TaskDialogProgressBar { Description = "Progress Description" });

                    aSecondaryContents.Add(new TaskDialogAuthorization
                    {
                        Username = "John Doe",
                        Password = "ShouldBeNotVisible"
                    });
                }

                TaskDialog sTaskDialog = null;
                {
                    sTaskDialog = new TaskDialog
                    {
                        Header = "Message Box",
                        Message = "This is a message box.",
                        Buttons = TaskDialogButtons.Cancel | TaskDialogButtons.Yes | TaskDialogButtons.No,
                        Icon = TaskDialogIcon.Information
                    };

                    sTaskDialog.Content.AddRange(aSecondaryContents);
                }

                return new TaskDialogViewModel(sTaskDialog);
            }
        }
    }
}

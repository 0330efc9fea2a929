namespace Jam.UI.TaskDialogs
{
    /// <summary>
    /// Marks an item that a task dialog shows below its message: a command link, a progress bar or a log-in.
    /// The task dialog window shows each kind through its own data template.
    /// </summary>
    public interface ITaskDialogContent
    {
    }
}

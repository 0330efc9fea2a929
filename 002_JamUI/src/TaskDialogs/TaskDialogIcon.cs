/*
 * Dialog icon choices; values are multiples of 0x10, clear of TaskDialogButtons' bits.
 */
namespace Jam.UI.TaskDialogs
{
    public enum TaskDialogIcon
    {
        None = 0,
        Error = 0x10,
        Question = 0x20,
        Warning = 0x30,
        Information = 0x40,
        Custom = 0x80
    }
}

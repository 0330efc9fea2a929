/*
 * Flag values for dialog buttons that can be combined, e.g. Ok | Cancel gives 0x3.
 */
using System;

namespace Jam.UI.TaskDialogs
{
    [Flags]
    public enum TaskDialogButtons
    {
        None = 0x0,
        Ok = 0x1,
        Cancel = 0x2,
        Yes = 0x4,
        No = 0x8
    }
}

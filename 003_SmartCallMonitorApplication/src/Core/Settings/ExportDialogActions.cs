/*
 * Records which dialog action was chosen, with None for no choice.
 */
namespace SmartCallMonitorApplication.Core.Settings
{
    public enum ExportDialogActions
    {
        None,
        FirstAction,
        SecondAction
        
    }
}

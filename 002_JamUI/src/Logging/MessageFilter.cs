/*
 * COM-visible message filter levels numbered from All (0) to Errors (2), each carrying a localized
 * description key.
 */
using System.Runtime.InteropServices;

using Jam.ComponentModel;


namespace Jam.UI.Logging
{
    [ComVisible(true)]
    public enum MessageFilter
    {
        [LocalizedDescription("MessageFilterAll")]        
        All = 0,

        [LocalizedDescription("MessageFilterWarningsErrors")]
        WarningsAndErrors = 1,

        [LocalizedDescription("MessageFilterErrors")]
        Errors = 2
    }
}

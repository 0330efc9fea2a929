/*
 * Log load sizes, each tagged with a localized description key, rising from 1000 for VerySmall to
 * 50000 for Large; Full alone uses -1 instead of a positive value.
 */
using System.Xml.Serialization;

using Jam.ComponentModel;

namespace Jam.UI.Logging
{
    public enum LogLoadSize
    {
        [LocalizedDescription("LogLoadSizeVerySmall")]
        VerySmall = 1000,

        [LocalizedDescription("LogLoadSizeSmall")]
        Small = 2500,

        [LocalizedDescription("LogLoadSizeMedium")]
        Medium = 25000,

        [LocalizedDescription("LogLoadSizeLarge")]
        Large = 50000,

        [LocalizedDescription("LogLoadSizeFull")]
        Full = -1
    }
}

/*
 * Three window states, Normal, Minimized and Maximized, numbered 0 to 2 by default.
 */
using System.Xml.Serialization;

namespace Jam.UI.Preferences
{
    public enum AbstractWindowState
    {
        Normal,
        Minimized,
        Maximized        
    }
}

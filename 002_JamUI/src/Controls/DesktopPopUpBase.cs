/*
 * Window base class whose parameterless constructor adds nothing beyond Window's own.
 */
using System.Windows;
using System.Windows.Media.Animation;

namespace Jam.UI.Controls
{
    public partial class DesktopPopUpBase : Window
    {
        public DesktopPopUpBase()
        {            
        }
    }
}

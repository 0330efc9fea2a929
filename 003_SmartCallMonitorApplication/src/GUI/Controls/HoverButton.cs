/*
 * Keeps a hovered and a non-hovered Image on a button through two dependency properties, with
 * static helpers wrapping SetValue and GetValue; nothing here switches between them, so showing
 * either is left to whatever reads them.
 */
using System.Windows;
using System.Windows.Controls;

namespace SmartCallMonitorApplication.GUI.Controls
{
    public class HoverButton : Button
    {
        // ReSharper disable InconsistentNaming
        public static DependencyProperty ImagePathHoveredProperty = DependencyProperty
            .Register("ImagePathHovered", typeof(Image), typeof(HoverButton));

        public static void SetImagePathHovered(Button pButton, Image pImagePath)
        {
            pButton.SetValue(ImagePathHoveredProperty, pImagePath);
        }

        public static Image GetImagePathHovered(Button pButton)
        {
            return (Image)pButton.GetValue(ImagePathHoveredProperty);
        }

        public static DependencyProperty ImagePathNonHoveredProperty = DependencyProperty
            .Register("ImagePathNonHovered", typeof(Image), typeof(HoverButton));

        public static void SetImagePathNonHovered(Button pButton, Image pImagePath)
        {
            pButton.SetValue(ImagePathNonHoveredProperty, pImagePath);
        }

        public static Image GetImagePathNonHovered(Button pButton)
        {
            return (Image)pButton.GetValue(ImagePathNonHoveredProperty);
        }
        // ReSharper restore InconsistentNaming
    }
}

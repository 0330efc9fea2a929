/*
 * Holds three attached properties on a button: an image for the hidden sidebar, an image for the
 * visible sidebar and a bool saying which state applies. Static setters and getters wrap SetValue
 * and GetValue; the flag and images are only stored here, so a style or trigger reading the flag
 * picks the image.
 */
using System.Windows;
using System.Windows.Controls;

namespace SmartCallMonitorApplication.GUI.Controls
{
    public class ShowSideBarButton : Button
    {
        // ReSharper disable InconsistentNaming
        public static DependencyProperty SideBarHiddenImageProperty = DependencyProperty.RegisterAttached(
            "SideBarHiddenImage", typeof (Image), typeof (ShowSideBarButton));

        public static void SetSideBarHiddenImage(Button pButton, Image pImagePath)
        {
            pButton.SetValue(SideBarHiddenImageProperty, pImagePath);
        }

        public static Image GetSideBarHiddenImage(Button pButton)
        {
            return (Image) pButton.GetValue(SideBarHiddenImageProperty);
        }

        public static DependencyProperty SideBarVisibleImageProperty = DependencyProperty.RegisterAttached(
            "SideBarVisibleImage", typeof (Image), typeof (ShowSideBarButton));

        public static void SetSideBarVisibleImage(Button pButton, Image pImagePath)
        {
            pButton.SetValue(SideBarVisibleImageProperty, pImagePath);
        }

        public static Image GetSideBarVisibleImage(Button pButton)
        {
            return (Image) pButton.GetValue(SideBarVisibleImageProperty);
        }

        /// <summary>
        /// No metadata is given, so the default is the bool default, false, and the sidebar counts
        /// as hidden until set.
        /// </summary>
        public static DependencyProperty IsSideBarVisibleProperty = DependencyProperty.RegisterAttached(
            "IsSideBarVisible", typeof (bool), typeof (ShowSideBarButton));

        public static void SetIsSideBarVisible(Button pButton, bool pSideBarVisible)
        {
            pButton.SetValue(IsSideBarVisibleProperty, pSideBarVisible);
        }

        /// <summary>
        /// The cast cannot fail on an unset button because the registered default is false, not
        /// null.
        /// </summary>
        public static bool GetIsSideBarVisible(Button pButton)
        {
            return (bool) pButton.GetValue(IsSideBarVisibleProperty);
        }
    }
}

/*
 * An attached Html string property for WebBrowser. Each new value is rendered with
 * NavigateToString, except for non-browser targets, null, and strings of three or fewer
 * characters.
 */
using System.Windows;
using System.Windows.Controls;

namespace Jam.UI.AttachedProperties
{
    public static class WebBrowserService
    {
        public const string cBlankHTML = "<html><title></title><body></body></html>";

        /// <summary>
        /// No default value is given, so the property starts as null and OnHtmlChanged runs only
        /// when a different value is assigned.
        /// </summary>
        public static readonly DependencyProperty cHtmlProperty = DependencyProperty.RegisterAttached(
            "Html",
            typeof(string),
            typeof(WebBrowserService),
            new FrameworkPropertyMetadata(OnHtmlChanged));

        [AttachedPropertyBrowsableForType(typeof(WebBrowser))]
        public static string GetHtml(DependencyObject pWebBrowser)
        {
            return (string)pWebBrowser.GetValue(cHtmlProperty);
        }

        public static void SetHtml(DependencyObject pWebBrowser, string pValue)
        {
            pWebBrowser.SetValue(cHtmlProperty, pValue);
        }

        public static void OnHtmlChanged(DependencyObject pDependencyObject, DependencyPropertyChangedEventArgs pEvent)
        {
            WebBrowser vBrowser = pDependencyObject as WebBrowser;
            if (vBrowser == null)
            {
                return;
            }

            string vContent = pEvent.NewValue as string;
            if (vContent == null)
            {
                return;
            }

            // Only content longer than three characters is shown; "abc" is ignored and the browser
            // keeps its current page.
            if (vContent.Length <= 3)
            {
                return;
            }

            vBrowser.NavigateToString(vContent);
        }
    }
}

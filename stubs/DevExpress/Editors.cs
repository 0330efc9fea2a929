// Stand-in for DevExpress.Xpf.Editors: TextEdit (a plain TextBox) and the edit settings of bar edit items.
namespace DevExpress.Xpf.Editors
{
    using System.Windows.Controls;

    /// <summary>
    /// A text editor; the stand-in is a plain text box.
    /// </summary>
    public class TextEdit : TextBox
    {
    }
}

namespace DevExpress.Xpf.Editors.Settings
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Describes the editor of a bar edit item or cell.
    /// </summary>
    public abstract class BaseEditSettings : FrameworkContentElement
    {
        /// <summary>
        /// Creates the editor described by the settings.
        /// </summary>
        /// <returns>The editor.</returns>
        internal abstract Control CreateEditor();
    }

    /// <summary>
    /// Describes a check box editor.
    /// </summary>
    public class CheckEditSettings : BaseEditSettings
    {
        /// <summary>
        /// Gets or sets the content of the check box.
        /// </summary>
        public object Content { get; set; }

        /// <summary>
        /// Gets or sets the template of the content.
        /// </summary>
        public DataTemplate ContentTemplate { get; set; }

        /// <summary>
        /// Creates a check box with the content and template.
        /// </summary>
        /// <returns>The check box.</returns>
        internal override Control CreateEditor()
        {
            return new CheckBox { Content = this.Content, ContentTemplate = this.ContentTemplate };
        }
    }
}

using Jam.Utils.Attributes;
using Jam.UI.Commands;
using Jam.UI.Controls.MvvmTextEditor.Utils;
using Jam.UI.Converters;
using Jam.UI.MarkupExtensions;
using Jam.UI.Controls.MvvmTextEditor.Document.Actions;
using System.Windows;
using System.Windows.Controls;
using ICSharpCode.AvalonEdit;
using ICSharpCode.AvalonEdit.Rendering;

namespace Jam.UI.Controls.MvvmTextEditor.Toolbars
{
    /// <summary>
    ///     The 'basic' toolbar of the MVVM TextEditor, containing find, replace etc.
    /// </summary>
    public partial class MvvmTextEditorBasicToolbar : MvvmTextEditorToolbarBase
    {
        /// <summary>
        ///     Constructor of MvvmTextEditorBasicToolbar.
        /// </summary>
        public MvvmTextEditorBasicToolbar()
        {
            // InitializeComponent loads the XAML for this toolbar, so it has to run before any of
            // its named elements or bindings are used.
            InitializeComponent();
        }
    }
}

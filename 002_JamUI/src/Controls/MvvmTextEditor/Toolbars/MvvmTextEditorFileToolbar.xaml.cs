using Jam.Utils.Attributes;
using Jam.UI.Commands;
using Jam.UI.Controls.MvvmTextEditor.Utils;
using Jam.UI.Converters;
using Jam.UI.MarkupExtensions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace Jam.UI.Controls.MvvmTextEditor.Toolbars
{
    /// <summary>
    ///     The 'file' toolbar of the MVVM TextEditor, containing load and save, undo etc.
    /// </summary>
    public partial class MvvmTextEditorFileToolbar : MvvmTextEditorToolbarBase
    {
        /// <summary>
        ///     The command (upon invocation) that will display an open-file dialog.
        /// </summary>
        public static readonly DependencyProperty cOpenFileCommandProperty =
            DependencyProperty.Register("OpenFileCommand", typeof(ICommand), typeof(MvvmTextEditorFileToolbar));

        /// <summary>
        ///     The command (upon invocation) that will display a save-file dialog.
        /// </summary>
        public static readonly DependencyProperty cSaveFileCommandProperty =
            DependencyProperty.Register("SaveFileCommand", typeof(ICommand), typeof(MvvmTextEditorFileToolbar));

        /// <summary>
        ///     Indicates whether the open file button should be visible or not.
        /// </summary>
        public static readonly DependencyProperty cIsOpenFileButtonVisibleProperty =
            DependencyProperty.Register("IsOpenFileButtonVisible", typeof(bool), typeof(MvvmTextEditorFileToolbar), new UIPropertyMetadata(true));

        /// <summary>
        ///     Indicates whether the save file button should be visible or not.
        /// </summary>
        public static readonly DependencyProperty cIsSaveFileButtonVisibleProperty =
            DependencyProperty.Register("IsSaveFileButtonVisible", typeof(bool), typeof(MvvmTextEditorFileToolbar), new UIPropertyMetadata(true));

        /// <summary>
        ///     The file path of the document loaded in the cache. (Can be null)
        /// </summary>
        public static readonly DependencyProperty cCurrentLoadedFilePathProperty =
            DependencyProperty.Register("CurrentLoadedFilePath", typeof(string), typeof(MvvmTextEditorFileToolbar));

        /// <summary>
        ///     The command (upon invocation) that will display an open-file dialog
        /// </summary>
        public ICommand OpenFileCommand
        {
            // The getter and setter go through GetValue and SetValue only, so a value set by a
            // binding, a style or the default is read back here, and WPF can bind to the property
            // directly.
            get { return (ICommand)GetValue(cOpenFileCommandProperty); }
            set { SetValue(cOpenFileCommandProperty, value); }
        }

        /// <summary>
        ///     The command (upon invocation) that will display a save-file dialog
        /// </summary>
        public ICommand SaveFileCommand
        {
            // SaveFileCommand has no default value, so it stays null until something sets or binds
            // it.
            get { return (ICommand)GetValue(cSaveFileCommandProperty); }
            set { SetValue(cSaveFileCommandProperty, value); }
        }

        /// <summary>
        ///     Indicates whether the open file button should be visible or not.
        /// </summary>
        public bool IsOpenFileButtonVisible
        {
            // This defaults to true from its metadata, so the open button is visible unless it is
            // set to false.
            get { return (bool)GetValue(cIsOpenFileButtonVisibleProperty); }
            set { SetValue(cIsOpenFileButtonVisibleProperty, value); }
        }

        /// <summary>
        ///     Indicates whether the save file button should be visible or not.
        /// </summary>
        public bool IsSaveFileButtonVisible
        {
            // This also defaults to true, so the save button is visible until it is switched off.
            // Each button is shown or hidden separately.
            get { return (bool)GetValue(cIsSaveFileButtonVisibleProperty); }
            set { SetValue(cIsSaveFileButtonVisibleProperty, value); }
        }

        /// <summary>
        ///     The file path of the document loaded in the cache. (Can be null)
        /// </summary>
        public string CurrentLoadedFilePath
        {
            // Null is an allowed value here. It is the default, because the property is registered
            // without metadata, so readers must handle null as well as a path.
            get { return (string)GetValue(cCurrentLoadedFilePathProperty); }
            set { SetValue(cCurrentLoadedFilePathProperty, value); }
        }

        /// <summary>
        ///     Constructor of MvvmTextEditorFileToolbar.
        /// </summary>
        public MvvmTextEditorFileToolbar()
        {
            // InitializeComponent loads the XAML for this toolbar. Any use of its named elements
            // has to come after this call.
            InitializeComponent();
        }
    }
}

using System;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using ICSharpCode.AvalonEdit.Folding;
using ICSharpCode.AvalonEdit.Highlighting;
using ICSharpCode.AvalonEdit.Indentation.CSharp;
using ICSharpCode.AvalonEdit.Search;
using Microsoft.Win32;
using Jam.ExtensionMethods;
using Jam.IO;
using Jam.UI.Commands;

namespace Jam.UI.Controls.MvvmTextEditor
{
    public partial class MvvmTextEditorControl
    {
        #region Nested Enums

        /// <summary>
        /// Defines the list of the possible custom syntax highlighting content types.
        /// Based on this type one of the allowed syntax highlighting XSHD files is loaded from the Jam.UI.Controls.MvvmTextEditor.SyntaxHighlightingDefinitions namespace.
        /// </summary>
        public enum CustomSyntaxHighlightings
        {
            /// <summary>
            /// No custom syntax content type is used. This value is used if the basic syntax highlighting analyzation should be used.
            /// </summary>
            None,

            /// <summary>
            /// The syntax highlighting xshd file used to highlight mail placeholders within a text. <see cref="Jam.Models.Mails.MailPlaceholder"/>
            /// </summary>
            MailPlaceholder
        }

        /// <summary>
        /// Defines the list of the possible custom editor toolbars.
        /// </summary>
        public enum CustomEditorToolbars
        {
            /// <summary>
            /// No custom editor toolbar is used. This is the default.
            /// </summary>
            None,

            /// <summary>
            /// The basic editor toolbar.
            /// </summary>
            BasicEditorToolbar,

            /// <summary>
            /// The file editor toolbar. Enhances the basic editor toolbar by an open and save file functionality.
            /// </summary>
            FileEditorToolbar

        }

        #endregion

        #region Nested Constants

        /// <summary>
        /// This is the resource file name passed to SyntaxDefinitionFromResourceLoader for the
        /// MailPlaceholder value. It must match the name of the embedded XSHD resource.
        /// </summary>
        private const string cMailPlaceholderSyntaxFile = "MailPlaceholderSyntaxHighlighter.xshd";

        #endregion

        #region Fields

        /// <summary>
        /// These fields back the lazily created commands below. Each one stays null until its
        /// property getter is first read.
        /// </summary>
        private ICommand m_OpenFileCommand;
        private ICommand m_SaveFileCommand;
        private ICommand m_ReplaceCommand;
        private ICommand m_FindCommand;

        #endregion

        #region DependencyProperties

        /// <summary>
        /// The EditorText DependencyProperty. This property should be bound to the EditorText property of underlying Viewmodel representing a single file.
        /// </summary>
        public static readonly DependencyProperty cEditorTextProperty = DependencyProperty.Register("EditorText", typeof(string), typeof(MvvmTextEditorControl),
            new FrameworkPropertyMetadata(){BindsTwoWayByDefault = true, DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged});

        /// <summary>
        /// Similar to <see cref="cEditorTextProperty"/>, but holds the text of currently selected text snippet.
        /// </summary>
        public static readonly DependencyProperty cSelectedTextProperty = DependencyProperty.Register("SelectedText", typeof(string), typeof(MvvmTextEditorControl),
            new FrameworkPropertyMetadata() { BindsTwoWayByDefault = true, DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });

        /// <summary>
        /// Similar to <see cref="cEditorTextProperty"/>, but holds the starting index of the currently selected text snippet.
        /// </summary>
        public static readonly DependencyProperty cSelectedTextStartIndexProperty = DependencyProperty.Register("SelectedTextStartIndex", typeof(int), typeof(MvvmTextEditorControl),
            new FrameworkPropertyMetadata() { BindsTwoWayByDefault = true, DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });

        /// <summary>
        /// Holds the path of currently loaded file as string.
        /// </summary>
        public static readonly DependencyProperty cCurrentLoadedFilePathProperty = DependencyProperty.Register("CurrentLoadedFilePath", typeof(string), typeof(MvvmTextEditorControl),
            new FrameworkPropertyMetadata(string.Empty, OnCurrentLoadedFilePathPropertyChanged));

        /// <summary>
        /// Contains the syntax highlighting definition that is used by the underlying AvalonEditor
        /// </summary>
        public static readonly DependencyProperty cSyntaxHighlightingProperty = DependencyProperty.Register("SyntaxHighlighting", typeof(IHighlightingDefinition), typeof(MvvmTextEditorControl));

        /// <summary>
        /// DependencyProperty showing if dynamic syntax highlighting detection is enabled, based on the loaded file extension
        /// </summary>
        public static readonly DependencyProperty cIsDynamicSyntaxHighlightingActiveProperty = DependencyProperty.Register("IsDynamicSyntaxHighlightingActive", typeof(bool), typeof(MvvmTextEditorControl));

        /// <summary>
        /// The IsModified DependencyProperty. Shows if the editor content was modified.
        /// </summary>
        public static readonly DependencyProperty cIsModifiedProperty = DependencyProperty.Register("IsModified", typeof(bool), typeof(MvvmTextEditorControl),
            new FrameworkPropertyMetadata() { BindsTwoWayByDefault = true, DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });

        /// <summary>
        /// Is used to show/hide the toolbars OpenFile button.
        /// </summary>
        public static readonly DependencyProperty cIsToolbarOpenFileButtonVisibleProperty = DependencyProperty.Register("IsToolbarOpenFileButtonVisible", typeof(bool), typeof(MvvmTextEditorControl), 
            new UIPropertyMetadata(true));

        /// <summary>
        /// Defines which toolbar should be used.
        /// </summary>
        public static readonly DependencyProperty cUsedToolbarProperty = DependencyProperty.Register("UsedToolbar", typeof(CustomEditorToolbars), typeof(MvvmTextEditorControl));

        /// <summary>
        /// Is used to show/hide the toolbars SaveFile button.
        /// </summary>
        public static readonly DependencyProperty cIsToolbarSaveFileButtonVisibleProperty = DependencyProperty.Register("IsToolbarSaveFileButtonVisible", typeof(bool), typeof(MvvmTextEditorControl),
            new UIPropertyMetadata(true));

        /// <summary>
        /// Is used to show/hide the toolbars find button.
        /// </summary>
        public static readonly DependencyProperty cIsToolbarFindButtonVisibleProperty = DependencyProperty.Register("IsToolbarFindButtonVisible", typeof(bool), typeof(MvvmTextEditorControl),
            new UIPropertyMetadata(true));

        /// <summary>
        /// Is used to show/hide the toolbars grip button (to move it within a parent container)
        /// </summary>
        public static readonly DependencyProperty cIsToolbarGripVisibleProperty = DependencyProperty.Register("IsToolbarGripVisible", typeof(bool), typeof(MvvmTextEditorControl),
            new UIPropertyMetadata(true));

        /// <summary>
        /// Is used to define if the toolbars should be collapsed to a minimum if the control loses the focus.
        /// </summary>
        public static readonly DependencyProperty cIsToolbarCollapseOnLostFocusActiveProperty = DependencyProperty.Register("IsToolbarCollapseOnLostFocusActive", typeof(bool), typeof(MvvmTextEditorControl),
            new UIPropertyMetadata(false));

        /// <summary>
        /// Is used to set the AvalonEdit component into ReadOnly mode.
        /// </summary>
        public static readonly DependencyProperty cIsReadOnlyProperty = DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(MvvmTextEditorControl),
            new UIPropertyMetadata(false));

        /// <summary>
        /// Contains the default extension which should be used for newly created files.
        /// </summary>
        public static readonly DependencyProperty cDefaultExtensionProperty = DependencyProperty.Register("DefaultExtension", typeof(string), typeof(MvvmTextEditorControl));

        /// <summary>
        /// Is used to set the font size of the text within the underlying AvalonEditor component.
        /// </summary>
        public static readonly DependencyProperty cEditorFontSizeProperty = DependencyProperty.Register("EditorFontSize", typeof(double), typeof(MvvmTextEditorControl),
            new UIPropertyMetadata(13.0));

        /// <summary>
        /// Is used to set the used font of the text within the underlying AvalonEditor component.
        /// </summary>
        public static readonly DependencyProperty cEditorFontFamilyProperty = DependencyProperty.Register("EditorFontFamily", typeof(string), typeof(MvvmTextEditorControl),
            new UIPropertyMetadata("Consolas"));

        /// <summary>
        /// Is used to set the background of the text editor component.
        /// </summary>
        public static readonly DependencyProperty cEditorBackgroundProperty = DependencyProperty.Register("EditorBackground", typeof(Brush), typeof(MvvmTextEditorControl),
                                                                                                           new PropertyMetadata(new SolidColorBrush(Color.FromRgb(255, 255, 255))));

        /// <summary>
        /// Is used to set the behavior of the find replace dialog (if is should show the find tab or not).
        /// </summary>
        public static readonly DependencyProperty cHideReplaceTabInFindReplaceDialogProperty = DependencyProperty.Register("HideReplaceTabInFindReplaceDialog", typeof(bool), typeof(MvvmTextEditorControl),
                                                                                                           new PropertyMetadata(false));

        /// <summary>
        /// Is used to enable/disable the ability of hyperlink links, texts which are starting with http:// or https://.
        /// </summary>
        public static readonly DependencyProperty cEnableHyperlinksProperty = DependencyProperty.Register("EnableHyperlinks", typeof(bool), typeof(MvvmTextEditorControl),
                                                                                                           new FrameworkPropertyMetadata(true, OnEnableHyperlinksPropertyChanged));

        /// <summary>
        /// Is used to enable/disable the ability of email links, texts which are emails according to our internal convention.
        /// </summary>
        public static readonly DependencyProperty cEnableEmailHyperlinksProperty = DependencyProperty.Register("EnableEmailHyperlinks", typeof(bool), typeof(MvvmTextEditorControl),
                                                                                                           new FrameworkPropertyMetadata(true, OnEnableEmailHyperlinksPropertyChanged));

        /// <summary>
        /// Is used to set which custom syntax highlighting has to be used. <see cref="cSyntaxHighlightingProperty"/>.
        /// </summary>
        public static readonly DependencyProperty cUsedCustomSyntaxHighlightingProperty = DependencyProperty.Register("UsedCustomSyntaxHighlighting", typeof(CustomSyntaxHighlightings), 
                                                                                                                        typeof(MvvmTextEditorControl), new FrameworkPropertyMetadata(CustomSyntaxHighlightings.None, OnUsedCustomSyntaxHighlightingPropertyChanged));

        /// <summary>
        /// Defines what Encoding should be used on the saving of files.
        /// </summary>
        public static readonly DependencyProperty cEncodingProperty = DependencyProperty.Register("Encoding", typeof(Encoding), typeof(MvvmTextEditorControl),
            new FrameworkPropertyMetadata(Encoding.Unicode, OnEncodingPropertyChanged));

        /// <summary>
        /// Contains an command to be executed on a first custom toolbar button click.
        /// </summary>
        public static readonly DependencyProperty cFirstCustomToolbarCommandProperty = DependencyProperty.Register("FirstCustomToolbarCommand", typeof(ICommand), typeof(MvvmTextEditorControl));

        #endregion

        #region Initialization

        /// <summary>
        /// Initializes a new instance of this user control with default behaviour.
        /// </summary>
        public MvvmTextEditorControl()
        {
            // This creates the named MvvmTextEditor element. Property callbacks that run before
            // this call find it null and skip their editor updates.
            InitializeComponent();
        }

        #endregion

        #region Internal Properties

        /// <summary>
        /// Contains the editor text. DependencyPropety wrapping to EditorText.
        /// </summary>
        public string EditorText
        {
            get
            {
                return (string)GetValue(cEditorTextProperty);
            }
            set
            {
                SetValue(cEditorTextProperty, value);
            }
        }

        /// <summary>
        /// Similar to <see cref="EditorText"/> property, but holds the text of currently selected text snippet.
        /// </summary>
        public string SelectedText 
        {
            get
            {
                return (string)GetValue(cSelectedTextProperty);
            }
            set
            {
                SetValue(cSelectedTextProperty, value);
            }
        }

        /// <summary>
        /// Similar to <see cref="EditorText"/> property, but holds the starting index of the currently selected text snippet.
        /// </summary>
        public int SelectedTextStartIndex
        {
            get
            {
                return (int)GetValue(cSelectedTextStartIndexProperty);
            }
            set
            {
                SetValue(cSelectedTextStartIndexProperty, value);
            }
        }

        /// <summary>
        /// Contains the path of the currently loaded file as string.
        /// </summary>
        public string CurrentLoadedFilePath
        {
            get
            {
                return (string) GetValue(cCurrentLoadedFilePathProperty);
            }
            set
            {
                SetValue(cCurrentLoadedFilePathProperty, value);
            }
        }

        /// <summary>
        /// Contains a IHighlightingDefinition which is in turn wrapped into the DependencyProperty "SyntaxHighlighting"
        /// </summary>
        public IHighlightingDefinition SyntaxHighlighting
        {
            get
            {
                return (IHighlightingDefinition)GetValue(cSyntaxHighlightingProperty);
            }
            set
            {
                SetValue(cSyntaxHighlightingProperty, value);
            }
        }

        /// <summary>
        /// Contains the flag if dynamic syntax highlighting definition should be applied or not. DependencyProperty "IsDynamicSyntaxHighlightingActiveProperty" wrapper.
        /// </summary>
        public bool IsDynamicSyntaxHighlightingActive
        {
            get
            {
                return (bool)GetValue(cIsDynamicSyntaxHighlightingActiveProperty);
            }
            set
            {
                SetValue(cIsDynamicSyntaxHighlightingActiveProperty, value);
            }
        }

        /// <summary>
        /// Contains a bool which tells as if the current underlying editors content was modified. GetValue/Setvalue of DependencyProperty IsModified
        /// </summary>
        public bool IsModified
        {
            get
            {
                return (bool)GetValue(cIsModifiedProperty);
            }
            set
            {
                SetValue(cIsModifiedProperty, value);
            }
        }

        /// <summary>
        /// Contains the information if the toolbars open button should be visible. GetValue/SetValue of DependencyProperty cIsToolbarOpenFileButtonVisibleProperty.
        /// Default value is true.
        /// </summary>
        public bool IsToolbarOpenFileButtonVisible
        {
            get
            {
                return (bool)GetValue(cIsToolbarOpenFileButtonVisibleProperty);
            }
            set
            {
                SetValue(cIsToolbarOpenFileButtonVisibleProperty, value);
            }
        }

        /// <summary>
        /// Contains a constant value representing which toolbar should be used.
        /// </summary>
        public CustomEditorToolbars UsedToolbar
        {
            get
            {
                return (CustomEditorToolbars)GetValue(cUsedToolbarProperty);
            }
            set
            {
                SetValue(cUsedToolbarProperty, value);
            }
        }

        /// <summary>
        /// Contains the information if the toolbars save button should be visible. GetValue/SetValue of DependencyProperty IsToolbarSaveFileButtonVisible.
        /// Default value is true.
        /// </summary>
        public bool IsToolbarSaveFileButtonVisible
        {
            get
            {
                return (bool)GetValue(cIsToolbarSaveFileButtonVisibleProperty);
            }
            set
            {
                SetValue(cIsToolbarSaveFileButtonVisibleProperty, value);
            }
        }

        /// <summary>
        /// Contains the information if the toolbars find button should be visible. GetValue/SetValue of DependencyProperty IsToolbarFindButtonVisible.
        /// Default value is true.
        /// </summary>
        public bool IsToolbarFindButtonVisible
        {
            get
            {
                return (bool)GetValue(cIsToolbarFindButtonVisibleProperty);
            }
            set
            {
                SetValue(cIsToolbarFindButtonVisibleProperty, value);
            }
        }

        /// <summary>
        /// Contains the information if the toolbars grip button should be visible (to move it within a parent container). GetValue/SetValue of DependencyProperty IsToolbarGripVisible.
        /// Default value is true.
        /// </summary>
        public bool IsToolbarGripVisible
        {
            get
            {
                return (bool)GetValue(cIsToolbarGripVisibleProperty);
            }
            set
            {
                SetValue(cIsToolbarGripVisibleProperty, value);
            }
        }

        /// <summary>
        /// Contains the information if the toolbars should be collapsed to a minimum if the control loses the focus. GetValue/SetValue of DependencyProperty IsToolbarCollapseOnLostFocusActive.
        /// Default value is false.
        /// </summary>
        public bool IsToolbarCollapseOnLostFocusActive
        {
            get
            {
                return (bool)GetValue(cIsToolbarCollapseOnLostFocusActiveProperty);
            }
            set
            {
                SetValue(cIsToolbarCollapseOnLostFocusActiveProperty, value);
            }
        }

        /// <summary>
        /// Contains the information if the underlying AvalonEditor should be in read only or read/write modi.
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return (bool)GetValue(cIsReadOnlyProperty);
            }
            set
            {
                SetValue(cIsReadOnlyProperty, value);
            }
        }

        /// <summary>
        /// Contains a string with default extension which should be used for newly created files. Wrapper for dependency property.
        /// </summary>
        public string DefaultExtension
        {
            get
            {
                return (string) GetValue(cDefaultExtensionProperty);
            }
            set
            {
                SetValue(cDefaultExtensionProperty, value);
            }
        }

        /// <summary>
        /// Contains a double value representing the font size. Wrapper to DependencyProperty cEditorFontSizeProperty.
        /// </summary>
        public double EditorFontSize
        {
            get
            {
                return (double) GetValue(cEditorFontSizeProperty);
            }
            set
            {
                SetValue(cEditorFontSizeProperty, value);
            }
        }

        /// <summary>
        /// Contains the name of the font as string which should be used on the rendering of the text. Wrapper to DependencyProperty cEditorFontFamilyProperty.
        /// </summary>
        public string EditorFontFamily 
        {
            get
            {
                return (string)GetValue(cEditorFontFamilyProperty);
            }
            set
            {
                SetValue(cEditorFontFamilyProperty, value);
            }
        }

        /// <summary>
        /// Contains the color which should be used for the background of the text area.
        /// </summary>
        public Brush EditorBackground
        {
            get
            {
                return (Brush)GetValue(cEditorBackgroundProperty);
            }
            set
            {
                SetValue(cEditorBackgroundProperty, value);
            }
        }

        /// <summary>
        /// Is used to set the behavior of the find replace dialog (if is should show the find tab or not).
        /// </summary>
        public bool HideReplaceTabInFindReplaceDialog
        {
            get
            {
                return (bool)GetValue(cHideReplaceTabInFindReplaceDialogProperty);
            }
            set
            {
                SetValue(cHideReplaceTabInFindReplaceDialogProperty, value);
            }
        }

        /// <summary>
        /// The callback triggered if the EnableHyperlinks property changes.
        /// </summary>
        /// <param name="pD">The container which in our case should be an instance of <see cref="MvvmTextEditorControl"/>.</param>
        /// <param name="pE">Information about the dependency property holding EnableHyperlinks' (new & old) value.</param>
        private static void OnEnableHyperlinksPropertyChanged(DependencyObject pD, DependencyPropertyChangedEventArgs pE)
        {
            var mvvmTextEditorControl = (MvvmTextEditorControl)pD;
            var enableHyperlinks = (bool)pE.NewValue;

            // MvvmTextEditor is the editor element created by InitializeComponent. While it is
            // null, the new value is only stored in the property and is not pushed into the editor
            // options here.
            if(mvvmTextEditorControl.MvvmTextEditor == null)
            { return; }

            mvvmTextEditorControl.MvvmTextEditor.Options.EnableHyperlinks = enableHyperlinks;
        }

        /// <summary>
        /// Is used to enable/disable the ability of hyperlink links, texts which are starting with http:// or https://.
        /// </summary>
        public bool EnableHyperlinks
        {
            get
            {
                return (bool)GetValue(cEnableHyperlinksProperty);
            }
            set
            {
                SetValue(cEnableHyperlinksProperty, value);
            }
        }

        /// <summary>
        /// The callback triggered if the EnableEmailHyperlinks property changes.
        /// </summary>
        /// <param name="pD">The container which in our case should be an instance of <see cref="MvvmTextEditorControl"/>.</param>
        /// <param name="pE">Information about the dependency property holding EnableEmailHyperlinks' (new & old) value.</param>
        private static void OnEnableEmailHyperlinksPropertyChanged(DependencyObject pD, DependencyPropertyChangedEventArgs pE)
        {
            var mvvmTextEditorControl = (MvvmTextEditorControl)pD;
            var enableEmailHyperlinks = (bool)pE.NewValue;

            // Same rule as for EnableHyperlinks: while the editor element does not exist yet, the
            // option is not copied here.
            if (mvvmTextEditorControl.MvvmTextEditor == null)
            { return; }

            mvvmTextEditorControl.MvvmTextEditor.Options.EnableEmailHyperlinks = enableEmailHyperlinks;
        }

        /// <summary>
        /// Is used to enable/disable the ability of email links, texts which are emails according to our internal convention.
        /// </summary>
        public bool EnableEmailHyperlinks
        {
            get
            {
                return (bool)GetValue(cEnableEmailHyperlinksProperty);
            }
            set
            {
                SetValue(cEnableEmailHyperlinksProperty, value);
            }
        }

        /// <summary>
        /// The callback triggered if the UsedCustomSyntaxHighlighting property changes.
        /// </summary>
        /// <param name="pD">The container which in our case should be an instance of <see cref="MvvmTextEditorControl"/>.</param>
        /// <param name="pE">Information about the dependency property holding UsedCustomSyntaxHighlighting' (new & old) value.</param>
        private static void OnUsedCustomSyntaxHighlightingPropertyChanged(DependencyObject pD, DependencyPropertyChangedEventArgs pE)
        {
            var mvvmTextEditorControl = (MvvmTextEditorControl)pD;
            var usedCustomSyntaxHighlighting = (CustomSyntaxHighlightings)pE.NewValue;
            // The file name starts empty, so any enum value without a case below loads nothing.
            var syntaxHighlightingFile = string.Empty;
            IHighlightingDefinition syntaxHighlighting;

            switch (usedCustomSyntaxHighlighting)
            {
                case CustomSyntaxHighlightings.None:
                    syntaxHighlightingFile = string.Empty;
                    break;
                case CustomSyntaxHighlightings.MailPlaceholder:
                    syntaxHighlightingFile = cMailPlaceholderSyntaxFile;
                    break;
            }

            // For None, no definition is loaded and the current SyntaxHighlighting stays as it is,
            // so switching back to None does not remove a previously applied custom highlighting.
            if(syntaxHighlightingFile.IsNotNullOrEmpty())
            {
                // The definition is looked up by file name among the resources in the
                // SyntaxHighlightingDefinitions namespace.
                syntaxHighlighting = SyntaxHighlightingDefinitions.SyntaxDefinitionFromResourceLoader.LoadHighlightingDefinition(syntaxHighlightingFile);

                //if syntax highlighting definition was found and loaded, set it.
                if(syntaxHighlighting != null)
                {
                    // A null result from the loader keeps the previous SyntaxHighlighting instead
                    // of clearing it.
                    mvvmTextEditorControl.SyntaxHighlighting = syntaxHighlighting;
                }
            }
        }

        /// <summary>
        /// Is used to set which custom syntax highlighting has to be used. <see cref="cSyntaxHighlightingProperty"/>.
        /// </summary>
        public CustomSyntaxHighlightings UsedCustomSyntaxHighlighting
        {
            get
            {
                return (CustomSyntaxHighlightings)GetValue(cUsedCustomSyntaxHighlightingProperty);
            }
            set
            {
                SetValue(cUsedCustomSyntaxHighlightingProperty, value);
            }
        }

        /// <summary>
        /// The callback triggered if the Encoding property changes.
        /// </summary>
        /// <param name="pD">The container which in our case should be an instance of <see cref="MvvmTextEditorControl"/>.</param>
        /// <param name="pE">Information about the dependency property holding Encoding's (new & old) value.</param>
        private static void OnEncodingPropertyChanged(DependencyObject pD, DependencyPropertyChangedEventArgs pE)
        {
            var mvvmTextEditorControl = (MvvmTextEditorControl)pD;
            var encoding = (Encoding)pE.NewValue;

            // A null Encoding is ignored by this callback, and the stored property value is not
            // reverted here.
            if(encoding != null)
            {
                mvvmTextEditorControl.Encoding = encoding;
            }
        }

        /// <summary>
        /// Is used to set the encoding which is used on the saving of files.
        /// </summary>
        public Encoding Encoding
        {
            get
            {
                return (Encoding)GetValue(cEncodingProperty);
            }
            set
            {
                SetValue(cEncodingProperty, value);
            }
        }

        /// <summary>
        /// Is used to set a command wich should be executed on a first custom toolbar button click.
        /// </summary>
        public ICommand FirstCustomToolbarCommand
        {
            get
            {
                return (ICommand)GetValue(cFirstCustomToolbarCommandProperty);
            }
            set
            {
                SetValue(cFirstCustomToolbarCommandProperty, value);
            }
        }

        #endregion 

        #region Commands

        /// <summary>
        /// Contains a WPF command which can be used on the toolbar to save the current opened file.
        /// </summary>
        public ICommand SaveFileCommand
        {
            get
            {
                // The command is created once and cached, so every binding to this property sees
                // the same instance.
                if(m_SaveFileCommand == null)
                {
                    // Saving is available only with the file toolbar and a visible save button, so
                    // the same command is disabled for the basic toolbar.
                    m_SaveFileCommand = new DelegateCommand((p) =>
                                                                {
                                                                    // Without a loaded path the user is asked for a
                                                                    // target file first. Cancelling that dialog returns
                                                                    // before anything is written, and IsModified stays
                                                                    // unchanged.
                                                                    if (CurrentLoadedFilePath.IsNullOrEmpty())
                                                                    {
                                                                        var saveFileDialog = new SaveFileDialog();

                                                                        // The default extension is applied only when one is
                                                                        // set; otherwise the dialog keeps its own default.
                                                                        if (DefaultExtension.IsNotNullOrEmpty())
                                                                        {
                                                                            saveFileDialog.DefaultExt = DefaultExtension;
                                                                        }

                                                                        var result = saveFileDialog.ShowDialog();
                                                                        // ShowDialog returns a nullable bool. Only an
                                                                        // explicit true counts as confirmation; false or
                                                                        // null is treated as cancel.
                                                                        if (result.HasValue && result.GetValueOrDefault() == true)
                                                                        {
                                                                            // Assigning the path loads an existing file into the
                                                                            // editor, so the text to save is kept and put back.
                                                                            var textToSave = EditorText;
                                                                            CurrentLoadedFilePath = saveFileDialog.FileName;
                                                                            EditorText = textToSave;
                                                                        }
                                                                        else
                                                                        {
                                                                            return;
                                                                        }
                                                                    }

                                                                    // The text is written with the current Encoding
                                                                    // property, which defaults to Encoding.Unicode when
                                                                    // the host never sets it.
                                                                    Files.SaveToTxtFile(EditorText, CurrentLoadedFilePath, true, false, Encoding);
                                                                    // The modified flag is cleared only after
                                                                    // SaveToTxtFile returns. If the save throws, the
                                                                    // flag stays true.
                                                                    IsModified = false;
                                                                },
                                                                (p) => IsToolbarSaveFileButtonVisible && UsedToolbar == CustomEditorToolbars.FileEditorToolbar);
                }

                return m_SaveFileCommand;
            }
            private set
            {
                m_SaveFileCommand = value;

            }
        }

        /// <summary>
        /// Contains a WPF command which can be used on the toolbar to open a new file.
        /// </summary>
        public ICommand OpenFileCommand
        {
            get
            {
                if (m_OpenFileCommand == null)
                {
                    // Opening is allowed under the same toolbar conditions as saving, via the
                    // can-execute delegate below.
                    m_OpenFileCommand = new DelegateCommand((p) =>
                                                                {
                                                                    // CheckFileExists makes the dialog itself reject
                                                                    // paths that do not exist, before LoadFileContent
                                                                    // runs its own check.
                                                                    var openFileDialog = new OpenFileDialog
                                                                                             {CheckFileExists = true};

                                                                    if (CurrentLoadedFilePath.IsNotNullOrEmpty())
                                                                    {
                                                                        // The dialog starts in the folder of the current
                                                                        // file only when that path is valid; otherwise it
                                                                        // uses its own default folder.
                                                                        if (Paths.IsValid(CurrentLoadedFilePath))
                                                                        {
                                                                            openFileDialog.InitialDirectory = Path.GetDirectoryName(CurrentLoadedFilePath);
                                                                        }
                                                                    }

                                                                    var result = openFileDialog.ShowDialog();
                                                                    if (result.HasValue && result.GetValueOrDefault() == true)
                                                                    {
                                                                        // Assigning the path is what loads the file:
                                                                        // OnCurrentLoadedFilePathPropertyChanged reacts to
                                                                        // the change. WPF raises that callback only when the
                                                                        // value actually differs, so choosing the file that
                                                                        // is already loaded does not read it again.
                                                                        CurrentLoadedFilePath = openFileDialog.FileName;
                                                                    }
                                                                },
                                                                (p) => IsToolbarOpenFileButtonVisible && UsedToolbar == CustomEditorToolbars.FileEditorToolbar);
                }

                return m_OpenFileCommand;
            }
            private set
            {
                m_OpenFileCommand = value;
            }
        }

        /// <summary>
        /// Contains a WPF command which can be used on the toolbar to open the find dialog.
        /// </summary>
        public ICommand FindCommand
        {
            get
            {
                if (m_FindCommand == null)
                {
                    m_FindCommand = new DelegateCommand((p) =>
                        {
                            // The command parameter is expected to be the AvalonEdit TextEditor
                            // instance. Any other parameter becomes null through the as-cast. The
                            // second argument is false here, and the control's
                            // HideReplaceTabInFindReplaceDialog setting is passed on.
                            FindAndReplaceWindow.FindReplaceDialog.Show(p as ICSharpCode.AvalonEdit.TextEditor, false, HideReplaceTabInFindReplaceDialog);
                        }, (p) => this != null);
                }

                return m_FindCommand;
            }
            private set
            {
                m_FindCommand = value;
            }
        }

        /// <summary>
        /// Contains a WPF command which can be used on the toolbar to open the replace dialog.
        /// </summary>
        public ICommand ReplaceCommand
        {
            get
            {
                if (m_ReplaceCommand == null)
                {
                    m_ReplaceCommand = new DelegateCommand((p) =>
                        {
                            // Unlike FindCommand, the replace variant passes true as the second
                            // argument and always false for hiding the replace tab, regardless of
                            // HideReplaceTabInFindReplaceDialog.
                            FindAndReplaceWindow.FindReplaceDialog.Show(p as ICSharpCode.AvalonEdit.TextEditor, true, false);
                        }, (p) => this != null);
                }

                return m_ReplaceCommand;
            }
            private set
            {
                m_ReplaceCommand = value;
            }
        }


        #endregion


        #region Private Methods


        /// <summary>
        /// Invoked when the CurrentLoadedFilePathProperty has changed. Will update the file content of the TextEditor control.
        /// </summary>
        /// <param name="pD">Refers to the (Text) EditorControl</param>
        /// <param name="pE">Delivers the before an after Value of the CurrentLoadedFilePathProperty</param>
        private static void OnCurrentLoadedFilePathPropertyChanged(DependencyObject pD, DependencyPropertyChangedEventArgs pE)
        {
            // A null path (for example, when the property is cleared) does nothing, so the text
            // that was already shown stays in the editor.
            if(pE.NewValue == null)
            {
                return;
            }

            // The raw path is normalized by Files.MakePathValid before use, and an empty result
            // leaves the editor content as it is.
            var filePath = Files.MakePathValid(pE.NewValue.ToString());
            var control = (MvvmTextEditorControl)pD;

            if(control != null && filePath.IsNotNullOrEmpty())
            {
                control.LoadFileContent(filePath);
            }
        }

        /// <summary>
        /// Loads the content of the file referenced by pFilePath.
        /// </summary>
        /// <param name="pFilePath">Normalized full qualified file path.</param>
        private void LoadFileContent(string pFilePath)
        {
            // If the file does not exist, the call returns before anything is touched, so
            // EditorText, SyntaxHighlighting and IsModified all keep their previous values.
            if(!File.Exists(pFilePath))
            { return; }

            // The old text is cleared only once the file is known to exist. The highlighting below
            // is chosen before the new text is assigned.
            EditorText = string.Empty;

            var fileExtension = Path.GetExtension(pFilePath);

            // A file without an extension keeps whatever SyntaxHighlighting was active before.
            if(fileExtension.IsNotNullOrEmpty())
            {
                // Dynamic detection is opt-in. When IsDynamicSyntaxHighlightingActive is false,
                // the highlighting set by the host or by UsedCustomSyntaxHighlighting is kept for
                // every file.
                if(IsDynamicSyntaxHighlightingActive)
                {
                    // ".config" and ".cf" are mapped by hand to the XML and C# definitions. Every
                    // other extension goes through the HighlightingManager lookup, whose result
                    // may be null for an unknown extension, which leaves the text without
                    // highlighting.
                    if(fileExtension.Equals(".config", StringComparison.OrdinalIgnoreCase))
                    {
                        SyntaxHighlighting = HighlightingManager.Instance.GetDefinition("XML");
                    }
                    else if(fileExtension.Equals(".cf", StringComparison.OrdinalIgnoreCase))
                    {
                        SyntaxHighlighting = HighlightingManager.Instance.GetDefinition("C#");                    
                    }
                    else
                    {
                        SyntaxHighlighting = HighlightingManager.Instance.GetDefinitionByExtension(fileExtension);
                    }
                }
            }

            // The content is read with Files.ReadFromTxtFile, which takes no encoding argument
            // here. The Encoding property is used only when saving.
            EditorText = Files.ReadFromTxtFile(pFilePath);
            // Assigning EditorText above goes through the two-way binding like an edit would, so
            // the flag is reset afterwards to mark the loaded content as matching the file.
            IsModified = false;
        }

        #endregion
    }
}

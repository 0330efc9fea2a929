/*
 * A WPF user control that holds a file or folder path, edited in a text box or picked through a
 * dialog opened by OpenDialogCommand. FileFolderPath binds two-way by default, and its change
 * callback copies the path, or its parent folder, into DialogRootFolder, which both dialogs then
 * use as their starting location. OpenDialog chooses the file dialog or the folder dialog from
 * IsFileDialog, writes the chosen path back, and then runs ValidationCommand with the control as
 * its parameter. Pressing Tab in the text box completes folder names: m_DirCandidates and
 * m_DirCandidatesCounter keep a list of matches and a position in it from one press to the next.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Jam.ExtensionMethods;
using Jam.UI.Commands;
using Microsoft.Win32;


namespace Jam.UI.Controls
{
  public partial class FileFolderSelectionControl : UserControl
  {
    #region Dependency Properties

    /// <summary>
    /// When false, which is the default, OpenDialog shows the folder browser instead of the file
    /// dialog.
    /// </summary>
    public static readonly DependencyProperty cIsFileDialogProperty =
      DependencyProperty.Register("IsFileDialog", typeof(bool), typeof(FileFolderSelectionControl), new PropertyMetadata(false));
    public bool IsFileDialog
    {
      get { return (bool)GetValue(cIsFileDialogProperty); }
      set { SetValue(cIsFileDialogProperty, value); }
    }


    public static readonly DependencyProperty cTextBoxDescriptionProperty =
      DependencyProperty.Register("TextBoxDescription", typeof(string), typeof(FileFolderSelectionControl));
    public string TextBoxDescription
    {
      get { return (string)GetValue(cTextBoxDescriptionProperty); }
      set { SetValue(cTextBoxDescriptionProperty, value); }
    }


    /// <summary>
    /// Because BindsTwoWayByDefault is set, a XAML binding without an explicit Mode still writes
    /// the dialog result and Tab completions back to its source.
    /// </summary>
    public static readonly DependencyProperty cFileFolderPathProperty =
      DependencyProperty.Register("FileFolderPath", typeof(string), typeof(FileFolderSelectionControl),
                                  new FrameworkPropertyMetadata { BindsTwoWayByDefault = true, PropertyChangedCallback = FileFolderPathChanged });
    public string FileFolderPath
    {
      get { return (string)GetValue(cFileFolderPathProperty); }
      set { SetValue(cFileFolderPathProperty, value); }
    }

    /// <summary>
    /// Runs for every change, from code, XAML or a binding, so DialogRootFolder follows the path.
    /// A value with an extension counts as a file, so "C:\Data\report.txt" gives "C:\Data". A
    /// folder name that contains a dot is treated the same way.
    /// </summary>
    private static void FileFolderPathChanged(DependencyObject pObject, DependencyPropertyChangedEventArgs pArgs)
    {
      // A null or empty new value leaves DialogRootFolder at its previous value.
      var lValue = (string)pArgs.NewValue;
      if(lValue.IsNotNullOrEmpty())
        ((FileFolderSelectionControl)pObject).DialogRootFolder = Path.HasExtension(lValue) ? Path.GetDirectoryName(lValue) : lValue;
    }


    /// <summary>
    /// The default button text is "...".
    /// </summary>
    public static readonly DependencyProperty cOpenDialogButtonTextProperty =
      DependencyProperty.Register("OpenDialogButtonText", typeof(string), typeof(FileFolderSelectionControl),
                                  new PropertyMetadata("..."));
    public string OpenDialogButtonText
    {
      get { return (string)GetValue(cOpenDialogButtonTextProperty); }
      set { SetValue(cOpenDialogButtonTextProperty, value); }
    }


    public static readonly DependencyProperty cDialogDescriptionProperty =
      DependencyProperty.Register("DialogDescription", typeof(string), typeof(FileFolderSelectionControl));
    public string DialogDescription
    {
      get { return (string)GetValue(cDialogDescriptionProperty); }
      set { SetValue(cDialogDescriptionProperty, value); }
    }


    /// <summary>
    /// This is kept in step by FileFolderPathChanged, so a value set here directly is replaced on
    /// the next non-empty path change.
    /// </summary>
    public static readonly DependencyProperty cDialogRootFolderProperty =
      DependencyProperty.Register("DialogRootFolder", typeof(string), typeof(FileFolderSelectionControl));
    public string DialogRootFolder
    {
      get { return (string)GetValue(cDialogRootFolderProperty); }
      set { SetValue(cDialogRootFolderProperty, value); }
    }

    /// <summary>
    /// The default is null, a third state distinct from false.
    /// </summary>
    public static readonly DependencyProperty cHasErrorProperty =
      DependencyProperty.Register("HasError", typeof(bool?), typeof(FileFolderSelectionControl),
                                  new PropertyMetadata(null));
    public bool? HasError
    {
      get { return (bool?)GetValue(cHasErrorProperty); }
      set { SetValue(cHasErrorProperty, value); }
    }

    public static readonly DependencyProperty cValidationStatusIconTooltipProperty =
      DependencyProperty.Register("ValidationStatusIconTooltip", typeof(string), typeof(FileFolderSelectionControl));
    public string ValidationStatusIconTooltip
    {
      get { return (string)GetValue(cValidationStatusIconTooltipProperty); }
      set { SetValue(cValidationStatusIconTooltipProperty, value); }
    }

    public static readonly DependencyProperty cValidationIsRunningProperty =
      DependencyProperty.Register("ValidationIsRunning", typeof(bool), typeof(FileFolderSelectionControl));
    public bool ValidationIsRunning
    {
      get { return (bool)GetValue(cValidationIsRunningProperty); }
      set { SetValue(cValidationIsRunningProperty, value); }
    }

    public static readonly DependencyProperty cButtonMinWidthProperty =
      DependencyProperty.Register("ButtonMinWidth", typeof(int), typeof(FileFolderSelectionControl),
                                  new UIPropertyMetadata(100));
    public int ButtonMinWidth
    {
      get { return (int)GetValue(cButtonMinWidthProperty); }
      set { SetValue(cButtonMinWidthProperty, value); }
    }

    /// <summary>
    /// This is executed with the control as the parameter after the file dialog closes, and after
    /// the folder dialog only when it returns OK.
    /// </summary>
    public static readonly DependencyProperty cValidationCommandProperty =
      DependencyProperty.Register("ValidationCommand", typeof(ICommand), typeof(FileFolderSelectionControl),
                                  new PropertyMetadata(null));
    public ICommand ValidationCommand
    {
      get { return (ICommand)GetValue(cValidationCommandProperty); }
      set { SetValue(cValidationCommandProperty, value); }
    }

    public static readonly DependencyProperty cFolderDialogShowNewFolderButtonProperty =
      DependencyProperty.Register("FolderDialogShowNewFolderButton", typeof(bool), typeof(FileFolderSelectionControl),
                                  new UIPropertyMetadata(false));
    public bool FolderDialogShowNewFolderButton
    {
      get { return (bool)GetValue(cFolderDialogShowNewFolderButtonProperty); }
      set { SetValue(cFolderDialogShowNewFolderButtonProperty, value); }
    }

    /// <summary>
    /// Both file-dialog settings default to an empty string, which OpenDialog's IsNotNullOrEmpty
    /// guards do not pass on, so the dialog keeps its own defaults.
    /// </summary>
    public static readonly DependencyProperty cFileDialogDefaultExtensionProperty =
      DependencyProperty.Register("FileDialogDefaultExtension", typeof(string), typeof(FileFolderSelectionControl),
                                  new PropertyMetadata(string.Empty));
    public string FileDialogDefaultExtension
    {
      get { return (string)GetValue(cFileDialogDefaultExtensionProperty); }
      set { SetValue(cFileDialogDefaultExtensionProperty, value); }
    }

    public static readonly DependencyProperty cFileDialogFilterProperty =
      DependencyProperty.Register("FileDialogFilter", typeof(string), typeof(FileFolderSelectionControl),
                                  new PropertyMetadata(string.Empty));
    public string FileDialogFilter
    {
      get { return (string)GetValue(cFileDialogFilterProperty); }
      set { SetValue(cFileDialogFilterProperty, value); }
    }

    #endregion Dependency Properties
    #region Commands

    private ICommand m_OpenDialogCommand;
    public ICommand OpenDialogCommand
    {
      get
      {
        // The command is created on the first get, and later gets return the same instance.
        if(m_OpenDialogCommand.IsNull())
          m_OpenDialogCommand = new DelegateCommand(OpenDialog);

        return m_OpenDialogCommand;
      }
    }

    #endregion
    #region Constructor

    public FileFolderSelectionControl()
    {
      InitializeComponent();
    }

    #endregion
    #region Methods

    /// <summary>
    /// Each optional setting is copied into the dialog only when its IsNotNullOrEmpty guard holds.
    /// </summary>
    private void OpenDialog()
    {
      if(IsFileDialog)
      {
        OpenFileDialog dialog = new OpenFileDialog();

        if(FileDialogDefaultExtension.IsNotNullOrEmpty())
          dialog.DefaultExt = FileDialogDefaultExtension;

        if(FileDialogFilter.IsNotNullOrEmpty())
          dialog.Filter = FileDialogFilter;

        if(DialogRootFolder.IsNotNullOrEmpty())
          dialog.InitialDirectory = DialogRootFolder;

        if(DialogDescription.IsNotNullOrEmpty())
          dialog.Title = DialogDescription;

        // With a single selection, FileName holds the one chosen file.
        dialog.Multiselect = false;
        Nullable<bool> lResult = dialog.ShowDialog();

        // Only a true result writes the path; false or null keep the current one. The validation
        // command below still runs either way.
        if((lResult != null) && (lResult == true))
          if(dialog.FileName != null)
            FileFolderPath = dialog.FileName;
      }
      else
      {
        // The using block disposes the WinForms dialog once the selected path has been read.
        using(var lDialog = new System.Windows.Forms.FolderBrowserDialog())
        {
          lDialog.ShowNewFolderButton = FolderDialogShowNewFolderButton;

          if(DialogDescription.IsNotNullOrEmpty())
            lDialog.Description = DialogDescription;

          // SelectedPath serves both as the folder highlighted at start and as the result read
          // after OK.
          if(DialogRootFolder.IsNotNullOrEmpty())
            lDialog.SelectedPath = DialogRootFolder;

          System.Windows.Forms.DialogResult lResult = lDialog.ShowDialog();

          if(lResult != System.Windows.Forms.DialogResult.OK)
            return;

          // Setting the path fires FileFolderPathChanged, so the next dialog opens at this folder.
          FileFolderPath = lDialog.SelectedPath;
        }
      }

      if(ValidationCommand.IsNotNull())
        ValidationCommand.Execute(this);
    }

    /// <summary>
    /// Handles Tab in the path text box to complete folder names, cycling through matches on
    /// repeated presses.
    /// </summary>
    private void FilePathPreviewKeyDown(object pSender, KeyEventArgs pEvent)
    {
      // Other keys, and Tab on an empty path, return without setting Handled, so Tab moves focus
      // as usual.
      if(pEvent.Key != Key.Tab)
        return;

      if(FileFolderPath.IsNullOrEmpty())
        return;

      TextBox lSender = pSender as TextBox;

      if(lSender == null)
        return;

      // This gives the index just past the last separator, or 0 when there is none. For
      // "C:\Data\Re" the last '\' is at 7, so the index is 8, which splits into "C:\Data\" and
      // "Re".
      int lIndexOfDirectorySeparatorChar = FileFolderPath.LastIndexOf(Path.DirectorySeparatorChar.ToString(System.Globalization.CultureInfo.CurrentCulture), StringComparison.OrdinalIgnoreCase) + 1;

      string lDirectoryPath, lSubDirectoryName;

      if(lIndexOfDirectorySeparatorChar > 0)
      {
        lDirectoryPath = FileFolderPath.Substring(0, lIndexOfDirectorySeparatorChar);
        lSubDirectoryName = FileFolderPath.Substring(lIndexOfDirectorySeparatorChar);

        if(Directory.Exists(lDirectoryPath))
        {
          // A path ending in a separator lists every subfolder, but only when the counter is 0.
          // While it is nonzero, the list kept from the earlier press keeps cycling.
          if(string.IsNullOrEmpty(lSubDirectoryName))
          {
            if(m_DirCandidatesCounter == 0)
              m_DirCandidates = GetDirectoriesOrEmpty(lDirectoryPath, "*");
          }
          else if(lDirectoryPath != FileFolderPath)
          {
            m_DirCandidatesCounter = 0;
            m_DirCandidates = GetDirectoriesOrEmpty(lDirectoryPath, lSubDirectoryName + "*");
          }

          // When there are no matches the path is left unchanged. Otherwise the next candidate
          // plus a separator replaces it, so the following press sees an empty name.
          if(m_DirCandidatesCounter < m_DirCandidates.Length)
            FileFolderPath = m_DirCandidates[m_DirCandidatesCounter++] + Path.DirectorySeparatorChar;

          // After the last candidate the counter wraps to 0, so the next press lists the
          // subfolders of the folder just completed instead of cycling again.
          if(m_DirCandidatesCounter == m_DirCandidates.Length)
            m_DirCandidatesCounter = 0;
        }
      }

      // Tab is consumed whenever the path is non-empty, even with no separator or a missing
      // folder, so focus stays in the box and the caret moves to the end.
      pEvent.Handled = true;
      lSender.CaretIndex = FileFolderPath.Length;
    }

    /// <summary>
    /// Returns an empty array instead of throwing on access, argument or IO errors. IOException
    /// also covers missing folders and paths that are too long.
    /// </summary>
    private static string[] GetDirectoriesOrEmpty(string pPath, string pPattern)
    {
      try
      {
        return Directory.GetDirectories(pPath, pPattern);
      }
      catch(UnauthorizedAccessException)
      {
        return new string[0];
      }
      catch(ArgumentException)
      {
        return new string[0];
      }
      catch(IOException)
      {
        return new string[0];
      }
    }

    #endregion
    #region Members

    /// <summary>
    /// These are the matches from the last search. They are read while the counter is nonzero and
    /// replaced when the counter is 0 or a partial name is typed.
    /// </summary>
    private string[] m_DirCandidates;
    /// <summary>
    /// This is the index of the next candidate to insert. It returns to 0 after a wrap or a new
    /// partial name.
    /// </summary>
    private int m_DirCandidatesCounter;

    #endregion
  }
}

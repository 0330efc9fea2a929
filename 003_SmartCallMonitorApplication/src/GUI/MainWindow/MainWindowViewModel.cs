/*
 * Drives the main window. It restores and persists window geometry and state through the
 * application settings object. Once a data repository is assigned, it builds the child view models
 * and wires their selection and data events to each other, to the repository and to the call
 * monitor manager. The constructor only prepares settings, title and debug and Outlook hooks, so
 * DataRepository must be assigned before any command that touches the child view models or the
 * repository runs. Commands are created lazily on first read and cached in their backing fields.
 * Outlook and Google imports run inside BeginContactUpdate and EndContactUpdate brackets, and
 * hotkey and command-line messages feed phone numbers into the phone slider.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using Jam.UI.Commands;
using Jam.ExtensionMethods;

using SmartCallMonitorApplication.Adapter;
using SmartCallMonitorApplication.CallMonitorControl.CallPluginWrapper;

using SmartCallMonitorApplication.CallMonitorControl.Helper;
using SmartCallMonitorApplication.Core.ApplicationEventArgs;
using SmartCallMonitorApplication.Core.Helper;
using SmartCallMonitorApplication.Core.Manager;
using SmartCallMonitorApplication.Core.Messenger;
using SmartCallMonitorApplication.Core.ViewModelBase;
using SmartCallMonitorApplication.DataAccess;
using SmartCallMonitorApplication.DataAccess.DataEventArgs;
using SmartCallMonitorApplication.GUI.MainWindow.Contacts;
using SmartCallMonitorApplication.GUI.MainWindow.Journal;
using SmartCallMonitorApplication.GUI.MainWindow.MainMenu;
using SmartCallMonitorApplication.GUI.MainWindow.RibbonBar;
using SmartCallMonitorApplication.GUI.MainWindow.Slider.ContactSlider;
using SmartCallMonitorApplication.GUI.MainWindow.Slider.PhoneSlider;
using SmartCallMonitorApplication.GUI.MainWindow.Statistics;
using SmartCallMonitorApplication.GUI.MainWindow.Switchboard;
using SmartCallMonitorApplication.Models;
using SmartCallMonitorApplication.Models.Interfaces;
using SmartCallMonitorApplication.Properties;
using SmartCallMonitorApplication.GUI.SettingsDialog;
using SmartCallMonitorApplication.Core.Settings;


namespace SmartCallMonitorApplication.GUI.MainWindow
{
  /// <summary>
  /// Represents the Viewmodel of the MainWindow.xaml
  /// </summary>
  public class MainWindowViewModel : ViewModel
  {
    #region Constructors

    /// <summary>
    /// Initialize a new istance of MainWindow viewmodel
    /// </summary>
    public MainWindowViewModel()
    {
      // Records whether either default block below wrote into the stored settings, so Save runs at
      // most once and only when something was filled in.
      bool settingsChanged = false;

      // Without a stored settings object, a default is created with the phone slider shown, the
      // ribbon expanded and a normal window state.
      if (Properties.Settings.Default.MainWindowSettings == null)
      {
        Properties.Settings.Default.MainWindowSettings = new MainWindowSettings
        {
          PhoneSliderVisible = true,
          RibbonBarMinimized = false,
          WindowState = WindowState.Normal,
        };
        settingsChanged = true;
      }

      // A stored width of zero is taken as a first start. The window is sized to 75 percent of the
      // primary screen in each dimension and centred. Example: on a 1920 by 1080 screen, Width is
      // 1440 and Height is 810, Left is 960 - 720 = 240 and Top is 540 - 405 = 135.
      if (Properties.Settings.Default.MainWindowSettings.Width == 0)
      {
        // first start
        Properties.Settings.Default.MainWindowSettings.PositionLeft = SystemParameters.PrimaryScreenWidth / 2 - (SystemParameters.PrimaryScreenWidth * .75) / 2;
        Properties.Settings.Default.MainWindowSettings.PositionTop = SystemParameters.PrimaryScreenHeight / 2 - (SystemParameters.PrimaryScreenHeight * .75) / 2;
        Properties.Settings.Default.MainWindowSettings.Width = SystemParameters.PrimaryScreenWidth * .75;
        Properties.Settings.Default.MainWindowSettings.Height = SystemParameters.PrimaryScreenHeight * .75;
        settingsChanged = true;
      }

      if (settingsChanged)
      {
        // Persists immediately, but only when one of the blocks above filled in defaults.
        Properties.Settings.Default.Save();
      }

      // common window title settings
      this.WindowTitle = Properties.Resources.SmartCallMonitor;
      // The version suffix is appended only when the manager reports a non-empty string, which
      // gives a title of the form "name - version".
      if (!CallMonitorManager.ProductVersionString.IsNullOrEmpty())
      {
        this.WindowTitle = this.WindowTitle + " - " + CallMonitorManager.ProductVersionString;
      }

      // Default zindex settings
      this.ContactSliderCanvasZIndex = 1;
      // The contact slider canvas starts above the phone slider canvas, because 1 is drawn over 0.
      this.PhoneSliderCanvasZIndex = 0;

      // creating ViewModels
      this.VisibilityManager = new VisibilityManager();


      // Later debug toggles rewrite the title through OnDebugModeChanged. The check at the end of
      // the constructor covers a debug mode that is already set at start.
      DebugHelper.DebugModeChanged += this.OnDebugModeChanged;

      // linking viewmodels
      OutlookHelper.Instance.OutlookParsed += this.OnOutlookParsed;

      // In debug mode the whole title is replaced, so the version suffix added above is not shown.
      if (Properties.Settings.Default.DebugMode)
      {
        this.WindowTitle = Properties.Resources.MainWindowTitle_DebugMode;
      }
    }

    #endregion

    #region Base properties


    /// <summary>
    /// Holds the contact created by AddNewContactCommand until OnEditFinish stores its model in the
    /// repository.
    /// </summary>
    private SmartCallMonitorApplication.Adapter.ContactAdapter m_NewContactAdapter;
    private SmartCallMonitorApplication.DataAccess.DataRepository m_DataRepository;
    private string m_WindowTitle;
    private bool m_MainWindowVisible;
    private bool m_MainWindowTopMost;
    /// <summary>
    /// Becomes true on the first window activation. Until then, MainWindowState changes are not
    /// written into settings.
    /// </summary>
    private bool m_WindowLoaded;
    private int m_ContactSliderCanvasZIndex;
    private int m_PhoneSliderCanvasZIndex;
    /// <summary>
    /// Guards OnOutlookParsed so the import on application start happens only once.
    /// </summary>
    private bool m_OlContactsUpdatedOnStartup;

    /// <summary>
    /// Gets or sets the reference to the DataRepository
    /// </summary>
    public SmartCallMonitorApplication.DataAccess.DataRepository DataRepository
    {
      get { return this.m_DataRepository; }
      // Every assignment, including a repeated one, runs InitViewModels and so replaces all child
      // view models built on the repository.
      set
      {
        this.m_DataRepository = value;
        this.InitViewModels();
      }
    }

    /// <summary>
    /// Gets or sets window title
    /// </summary>
    public string WindowTitle
    {
      get { return this.m_WindowTitle; }
      set
      {
        this.m_WindowTitle = value;
        this.OnPropertyChanged(() => this.WindowTitle);
      }
    }


    /// <summary>
    /// Gets or sets whether the MainWindow is visible or not
    /// </summary>
    public bool MainWindowVisible
    {
      get { return this.m_MainWindowVisible; }
      set
      {
        // While the stored state is Minimized, any requested value is turned into false and
        // announced, so the window cannot be marked visible until its state changes.
        if (this.MainWindowState == WindowState.Minimized)
        {
          this.m_MainWindowVisible = false;
          this.OnPropertyChanged(() => this.MainWindowVisible);
        }
        else
        {
          this.m_MainWindowVisible = value;
        }

        // Notification fires in both branches, so a bound view re-reads the value even when the
        // minimized branch has already raised it.
        this.OnPropertyChanged(() => this.MainWindowVisible);
      }
    }

    /// <summary>
    /// Gets or sets whether the main window is TopMost or not
    /// </summary>
    public bool MainWindowTopMost
    {
      get { return this.m_MainWindowTopMost; }
      set
      {
        this.m_MainWindowTopMost = value;
        this.OnPropertyChanged(() => this.MainWindowTopMost);
      }
    }

    /// <summary>
    /// Gets or sets the left position of the mainwindow
    /// </summary>
    public double MainWindowLeft
    {
      // The position and size properties read and write the settings object directly, without
      // change notification. The values reach disk only when Settings.Save is called later, for
      // example in ExecuteExitCommand.
      get { return Properties.Settings.Default.MainWindowSettings.PositionLeft; }
      set { Properties.Settings.Default.MainWindowSettings.PositionLeft = value; }
    }

    /// <summary>
    /// Gets or sets the top position of the mainwindow
    /// </summary>
    public double MainWindowTop
    {
      get { return Properties.Settings.Default.MainWindowSettings.PositionTop; }
      set { Properties.Settings.Default.MainWindowSettings.PositionTop = value; }
    }

    /// <summary>
    /// Gets or sets the window with of the mainwindow
    /// </summary>
    public double MainWindowWidth
    {
      get { return Properties.Settings.Default.MainWindowSettings.Width; }
      set { Properties.Settings.Default.MainWindowSettings.Width = value; }
    }

    /// <summary>
    /// Gets or sets the window height of the mainwindow
    /// </summary>
    public double MainWindowHeight
    {
      get { return Properties.Settings.Default.MainWindowSettings.Height; }
      set { Properties.Settings.Default.MainWindowSettings.Height = value; }
    }

    /// <summary>
    /// Gets or sets the window state of the mainwindow
    /// </summary>
    public WindowState MainWindowState
    {
      get { return Properties.Settings.Default.MainWindowSettings.WindowState; }
      set
      {
        // Before the first activation, state changes coming from the view are not stored, so the
        // state saved in the last session survives the window start-up. The notification still
        // fires, so the binding re-reads the stored value.
        if (this.m_WindowLoaded)
        {
          Properties.Settings.Default.MainWindowSettings.WindowState = value;
        }

        this.OnPropertyChanged(() => this.MainWindowState);
      }
    }

    /// <summary>
    /// Gets or sets the ribbonbarviewmode
    /// </summary>
    public RibbonBarViewModel RibbonBarViewModel { get; private set; }

    /// <summary>
    /// Gets or sets the journallistviewmodel
    /// </summary>
    public JournalListViewModel JournalListViewModel { get; private set; }

    /// <summary>
    /// Gets or sets the contactlistviewmodel
    /// </summary>
    public ContactListViewModel ContactListViewModel { get; private set; }

    /// <summary>
    /// Gets or sets the callswitchboardviewmodel
    /// </summary>
    public CallSwitchboardViewModel CallSwitchboardViewModel { get; private set; }

    /// <summary>
    /// Gets or sets the visibilitymanager
    /// </summary>
    public VisibilityManager VisibilityManager { get; private set; }

    /// <summary>
    /// Gets or sets the contacteditorgridviewmodel
    /// </summary>
    public ContactEditorGridViewModel ContactEditorGridViewModel { get; private set; }

    /// <summary>
    /// Gets or sets the phonesidebarviewmodel
    /// </summary>
    public PhoneSliderViewModel PhoneSideBarViewModel { get; private set; }

    /// <summary>
    /// Gets or sets the mainmenuviewmodel
    /// </summary>
    public MainMenuViewModel MainMenuViewModel { get; private set; }

    /// <summary>
    /// Gets or sets the callstatisticviewmodel
    /// </summary>
    public StatisticsViewModel StatisticsViewModel { get; set; }

    /// <summary>
    /// Gets or sets zindex of the contact editor canvas
    /// </summary>
    public int ContactSliderCanvasZIndex
    {
      get { return this.m_ContactSliderCanvasZIndex; }
      set
      {
        this.m_ContactSliderCanvasZIndex = value;
        this.OnPropertyChanged(() => this.ContactSliderCanvasZIndex);
      }
    }

    /// <summary>
    /// Gets or sets zindex of the phone side bar canvas
    /// </summary>
    public int PhoneSliderCanvasZIndex
    {
      get { return this.m_PhoneSliderCanvasZIndex; }
      set
      {
        this.m_PhoneSliderCanvasZIndex = value;
        this.OnPropertyChanged(() => this.PhoneSliderCanvasZIndex);
      }
    }

    /// <summary>
    /// Signature of the event that OnSettingsChangedEvent forwards.
    /// </summary>
    public delegate void CallMonitorManagerSettingsChangedDelegate(object pSender, EventArgs pE);

    /// <summary>
    /// Raised only through OnSettingsChangedEvent, with this view model as the sender.
    /// </summary>
    public event CallMonitorManagerSettingsChangedDelegate CallMonitorManagerSettingsChangedEvent;

    #endregion

    #region Test Ncid

    /// <summary>
    /// Backing field for the visibility of the test dialog; ToggleNcidTestDialogCommand flips it.
    /// </summary>
    private bool m_NcidTestDialogVisible;

    /// <summary>
    /// Gets or sets wether to show the test ncid dialog or not
    /// </summary>
    public bool NcidTestDialogVisible
    {
      get { return this.m_NcidTestDialogVisible; }
      set
      {
        this.m_NcidTestDialogVisible = value;
        this.OnPropertyChanged(() => this.NcidTestDialogVisible);
      }
    }


    /// <summary>
    /// Plain property without notification. Each of the three test call commands below reads it at
    /// execution time.
    /// </summary>
    public string NcidTestNumber { get; set; }

    private ICommand m_ToggleNcidTestDialogCommand;

    public ICommand ToggleNcidTestDialogCommand
    {
      get
      {
        // Each execution inverts the dialog visibility, so the same command both opens and closes
        // it.
        return this.m_ToggleNcidTestDialogCommand ??
               (this.m_ToggleNcidTestDialogCommand = new DelegateCommand(() => this.NcidTestDialogVisible = !this.NcidTestDialogVisible));
      }
    }

    private ICommand m_TestNcidCommand;

    /// <summary>
    /// Gets the incoming test call command
    /// </summary>
    public ICommand TestNcidCommand
    {
      get
      {
        // This command and the two after it simulate one call's life cycle for NcidTestNumber:
        // ringing, connected and finished, in the order they are triggered.
        return this.m_TestNcidCommand ??
               (this.m_TestNcidCommand =
                 new DelegateCommand(
                   () => { CallMonitorManager.Instance.TestNcidParsing(this.NcidTestNumber, CallInfo.CallStatus.Ringing); }));
      }
    }

    private ICommand m_ConnectNcidTestCall;

    /// <summary>
    /// Gets the connect test call command
    /// </summary>
    public ICommand ConnectNcidTestCall
    {
      get
      {
        // Simulates the connected stage for the same test number.
        return this.m_ConnectNcidTestCall ??
               (this.m_ConnectNcidTestCall =
                 new DelegateCommand(
                   () => { CallMonitorManager.Instance.TestNcidParsing(this.NcidTestNumber, CallInfo.CallStatus.Connected); }));
      }
    }

    private ICommand m_EndNcidTestCall;

    /// <summary>
    /// Gets the end test call command
    /// </summary>
    public ICommand EndNcidTestCall
    {
      get
      {
        // Simulates the finished stage, which ends the simulated call.
        return this.m_EndNcidTestCall ??
               (this.m_EndNcidTestCall =
                 new DelegateCommand(() => { CallMonitorManager.Instance.TestNcidParsing(this.NcidTestNumber, CallInfo.CallStatus.Finished); }));
      }
    }

    #endregion

    #region MainWindow Commands

    private ICommand m_CloseCommand;

    /// <summary>
    /// Gets close mainwindow command
    /// </summary>
    public ICommand CloseCommand
    {
      get
      {
        return this.m_CloseCommand ??
               (this.m_CloseCommand = new DelegateCommand(
                                        () =>
                                        {
                                          // Closing from this command only hides the window; the
                                          // application keeps running.
                                          this.MainWindowVisible = false;
                                        }));
      }
    }

    private ICommand m_ExitCommand;

    /// <summary>
    /// Gets the exit application command
    /// </summary>
    public ICommand ExitCommand
    {
      // The command parameter is ignored.
      get { return this.m_ExitCommand ?? (this.m_ExitCommand = new DelegateCommand(param => this.ExecuteExitCommand())); }
    }

    private void ExecuteExitCommand()
    {
      // Exit order: close the main window, save calls and contacts, clear the first-run flag and
      // save settings (which also writes the geometry held in MainWindowSettings), unhook system
      // events, then shut down with exit code 0.
      System.Windows.Application.Current.MainWindow.Close();
      this.DataRepository.SaveCallsPersistent();
      this.DataRepository.SaveContactsPersistent();
      Properties.Settings.Default.SCM_FirstRun = false;
      Properties.Settings.Default.Save();
      CallMonitorManager.Instance.UnhookSystemEvents();
      System.Windows.Application.Current.Shutdown(0);
    }

    private ICommand m_ClosingMainWindowCommand;

    /// <summary>
    /// Gets closing mainwindow command
    /// </summary>
    public ICommand ClosingMainWindowCommand
    {
      get
      {
        return this.m_ClosingMainWindowCommand ??
               (this.m_ClosingMainWindowCommand = new DelegateCommand(this.ExecuteClosingWindowCommand));
      }
    }

    private void ExecuteClosingWindowCommand(object pArgs)
    {
      // Receives the window's closing event arguments. Cancelling them keeps the window object
      // alive, and it is hidden instead. Arguments of another type lead only to hiding.
      var cancelArgs = pArgs as CancelEventArgs;
      if (cancelArgs != null)
      {
        cancelArgs.Cancel = true;
      }

      this.MainWindowVisible = false;
    }

    private ICommand m_MainWindowLoadedCommand;

    /// <summary>
    /// Gets MainWindowLoaded command
    /// </summary>
    public ICommand MainWindowLoadedCommand
    {
      get
      {
        return this.m_MainWindowLoadedCommand ?? (this.m_MainWindowLoadedCommand = new DelegateCommand(param => this.ExecuteMainWindowLoadedCommand()));
      }
    }

    private void ExecuteMainWindowLoadedCommand()
    {
      // Initialises the hotkey manager and installs the window message hook. The handlers for
      // hotkeys and command-line messages are attached later, in InitializeExternalCopyProcedure,
      // on first activation.
      HotkeyManager.Instance.Init();

      // Subscribe to message hook
      WindowHelper.Instance.SetWindowMsgHook();
    }

    /// <summary>
    /// Because of the Conditional attribute, calls to this method are compiled only when the
    /// InHouse symbol is defined; otherwise the call sites are removed.
    /// </summary>
    [Conditional("InHouse")]
    public void ConditionalInternalCheckForUpdate()
    {
      // The whole check is skipped when automatic update checking on start is switched off.
      if (!CallMonitorManager.AutomaticUpdateCheckOnAppStart)
      {
        return;
      }

      // The version of the installer file at this fixed path is compared with the running
      // assembly.
      string installationpath = @"R:\SmartCallMonitor\internal\SmartCallMonitor-Internal-Setup.exe";

      // A missing installer file is logged and ends the check. Other exceptions are not caught
      // here.
      FileVersionInfo internalUpdate;
      try
      {
        internalUpdate = FileVersionInfo.GetVersionInfo(installationpath);
      }
      catch (FileNotFoundException ex)
      {
        DebugHelper.WriteLine(ex);
        return;
      }
      Version interalVersion = new Version(internalUpdate.FileVersion);
      if (interalVersion > Assembly.GetExecutingAssembly().GetName().Version)
      {
        MessageBoxResult res = MessageBox.Show("Install Update", "Update", MessageBoxButton.YesNo, MessageBoxImage.Information);

        if (res == MessageBoxResult.Yes)
        {
          // On Yes, the installer is launched first, and then the application exits through the
          // same path as the exit command.
          Process.Start(installationpath, "");
          this.ExecuteExitCommand();
        }
      }
    }

    private ICommand m_WindowFirstActiveCommand;

    /// <summary>
    /// Gets command to call when the window is the first time active
    /// </summary>
    public ICommand WindowFirstActiveCommand
    {
      get
      {
        return this.m_WindowFirstActiveCommand ??
               (this.m_WindowFirstActiveCommand = new DelegateCommand(this.ExecuteWindowFirstActiveCommand));
      }
    }

    private void ExecuteWindowFirstActiveCommand()
    {
      // The flag makes this run once: later activations do nothing, so the external listeners are
      // subscribed only a single time.
      if (!this.m_WindowLoaded)
      {
        this.m_WindowLoaded = true;

        // Init Window /MessageBus listener for calledmonitor communication
        this.InitializeExternalCopyProcedure();
      }
    }

    #endregion

    #region Callmonitor Menu Commands

    private ICommand m_AddNewContactCommand;

    /// <summary>
    /// Gets a new empty contact editor command
    /// </summary>
    public ICommand AddNewContactCommand
    {
      get
      {
        // The command parameter is ignored.
        return this.m_AddNewContactCommand ?? (this.m_AddNewContactCommand = new DelegateCommand(param => this.ExecuteAddNewContactCommand()));
      }
    }

    private void ExecuteAddNewContactCommand()
    {
      // A fresh, empty contact is wrapped in an adapter, shown in the editor and put into edit
      // mode. OnEditFinish is subscribed to handle the end of the edit, and it removes itself when
      // it runs.
      this.m_NewContactAdapter = new ContactAdapter(new Contact());
      this.SetContactSliderItemFromCode(this.m_NewContactAdapter);
      this.ContactEditorGridViewModel.BeginEditContactCommand.Execute(this.m_NewContactAdapter);
      this.ContactEditorGridViewModel.EditEventTriggered += this.OnEditFinish;
    }

    private ICommand m_AddContactsFromOutlookCommand;

    /// <summary>
    /// Gets the add Contacts to SCM from outlook command
    /// </summary>
    public ICommand AddContactsFromOutlookCommand
    {
      get
      {
        return this.m_AddContactsFromOutlookCommand ??
               (this.m_AddContactsFromOutlookCommand = new DelegateCommand<bool>(this.ExecuteAddContactsFromOutlook));
      }
    }

    private void ExecuteAddContactsFromOutlook(bool pSilent)
    {
      // pSilent is true when the import is started from OnOutlookParsed, and it suppresses all
      // message boxes. Both early exits happen before the update batch begins, so
      // BeginContactUpdate is never left without its EndContactUpdate.
      if (!OutlookHelper.IsAvailable)
      {
        if (!pSilent)
        {
          MessageBox.Show(RibbonBar.Resources.Outlook_ConnectionFailed);
        }
        return;
      }

      if (OutlookHelper.OutlookContacts.Count == 0)
      {
        if (!pSilent)
        {
          MessageBox.Show(RibbonBar.Resources.Outlook_NoContactsFound);
        }
        return;
      }

      // Marks the contact list as importing while the batch runs; the flag is cleared after
      // EndContactUpdate.
      this.ContactListViewModel.UpdatingContactsFromOutlook = true;

      // make sure that changes in outlook fires only one changed event
      this.DataRepository.BeginContactUpdate();

      // Summary counters. Each Outlook contact increments exactly one of them.
      int contactsAdded = 0;
      int contactsIgnored = 0;
      int contactsUpdated = 0;

      // Invoke runs the loop synchronously on the UI dispatcher, so the counters are final when
      // the summary below is built.
      Application.Current.Dispatcher.Invoke(
        (Action)delegate
                {
                  foreach (var outlookContact in OutlookHelper.OutlookContacts)
                  {
                    // Contacts are matched by their Outlook reference. A match is replaced by a
                    // new Contact built from the Outlook item and counted as updated.
                    var existingContact = this.DataRepository.GetOutlookReferencedContact(outlookContact.OutlookContactReference);
                    Contact updatedContact;
                    if (existingContact != null)
                    {
                      updatedContact = new Contact(outlookContact);
                      updatedContact.IsOutlookContact = true;

                      // Update always
                      this.DataRepository.UpdateContactFromOutlook(outlookContact, updatedContact);
                      contactsUpdated++;
                    }
                    else
                    {
                      var newContact = new Contact(outlookContact);
                      newContact.IsOutlookContact = true;
                      // An unmatched contact is added. When the add returns false, an update by
                      // the Outlook item is tried; success counts as updated and failure as
                      // ignored.
                      bool ret = this.DataRepository.AddContactSync(newContact);

                      if (ret)
                      {
                        contactsAdded++;
                      }
                      else
                      {
                        if (this.DataRepository.UpdateContact(outlookContact))
                        {
                          contactsUpdated++;
                        }
                        else
                        {
                          contactsIgnored++;
                        }
                      }
                    }
                  }
                });

      // ContactItem changed event should fire now to refresh all UI-Contact dependend stuff
      this.DataRepository.EndContactUpdate();

      this.ContactListViewModel.UpdatingContactsFromOutlook = false;

      if (!pSilent)
      {
        // Builds the summary from a heading line, then three lines, each a count followed by its
        // label, for example "\n3 added\n5 updated\n0 ignored" after the heading.
        var info = new object[]
                     {
                       RibbonBar.Resources.Outlook_AddContactsSuccess, "\n", contactsAdded, RibbonBar.Resources.Outlook_ContactsAdded, "\n",
                       contactsUpdated, RibbonBar.Resources.Outlook_ContactsUpdated, "\n", contactsIgnored, RibbonBar.Resources.Outlook_ContactsIgnored
                     };

        MessageBox.Show(String.Concat(info));
      }
    }

    private ICommand m_AddContactsFromGoogleCommand;

    /// <summary>
    /// Gets the add Contacts to SCM from google command
    /// </summary>
    public ICommand AddContactsFromGoogleCommand
    {
      get
      {
        return this.m_AddContactsFromGoogleCommand ??
               (this.m_AddContactsFromGoogleCommand = new DelegateCommand(param => this.ExecuteAddContactsFromGoogle()));
      }
    }

    private void ExecuteAddContactsFromGoogle()
    {
      // The Google import has no silent mode, and the results of AddContactSync are neither
      // checked nor counted.
      if (GoogleHelper.Contacts.Count == 0)
      {
        MessageBox.Show(RibbonBar.Resources.Google_NoContactsFound);
        return;
      }

      this.DataRepository.BeginContactUpdate();
      foreach (Contact googleContact in GoogleHelper.Contacts)
      {
        this.m_DataRepository.AddContactSync(googleContact);
      }
      this.DataRepository.EndContactUpdate();

      MessageBox.Show(RibbonBar.Resources.Google_AddContactsSuccess);
    }

    private ICommand m_HideContactEditorAndShowPhoneSideBarCommand;

    public ICommand HideContactEdtiroAndShowPhoneSideBarCommand
    {
      get
      {
        return this.m_HideContactEditorAndShowPhoneSideBarCommand ??
               (this.m_HideContactEditorAndShowPhoneSideBarCommand =
                 new DelegateCommand(param => this.HideContactEditorAndShowPhoneSideBar()));
      }
    }

    /// <summary>
    /// The edit is ended first, then the editor contact's primary number is passed to the phone
    /// slider, and finally the slider is made visible.
    /// </summary>
    private void HideContactEditorAndShowPhoneSideBar()
    {
      this.ContactEditorGridViewModel.EndEditContactCommand.Execute(null);
      this.PhoneSideBarViewModel.SetPhoneNumberCommand.Execute(this.ContactEditorGridViewModel.ContactEditorItem.PrimaryPhoneNumber);

      // Ensure that phone sider is visibible
      this.PhoneSideBarViewModel.PhoneSideBarVisible = true;
    }

    private ICommand m_ChangeDebugModeCommand;

    public ICommand ChangeDebugModeCommand
    {
      get
      {
        return this.m_ChangeDebugModeCommand ??
               (this.m_ChangeDebugModeCommand = new DelegateCommand(param => this.ExecuteChangeDebugMode()));
      }
    }

    private ICommand m_ShowSettingsDialogCommand;

    /// <summary>
    /// Gets the command to show the settings dialog
    /// </summary>
    public ICommand ShowSettingsDialogCommand
    {
      // Opens a modal settings dialog owned by the main window; the method returns when the dialog
      // closes.
      get { return this.m_ShowSettingsDialogCommand ?? (this.m_ShowSettingsDialogCommand = new DelegateCommand(this.ExecuteShowSettingsDialogCommand)); }
    }

    private void ExecuteShowSettingsDialogCommand()
    {
      SettingsDialog.SettingsDialog settingsDialog = new SettingsDialog.SettingsDialog();
      settingsDialog.Owner = System.Windows.Application.Current.MainWindow;
      settingsDialog.ShowDialog();
    }

    #endregion

    #region Helper methods

    private void ExecuteChangeDebugMode()
    {
      // Flips the global debug flag. Title changes come only through OnDebugModeChanged.
      DebugHelper.Active = !DebugHelper.Active;
    }

    /// <summary>
    /// Initialize the external copy procedure functionality
    /// Listen for Hotkeys and cmdline call commands
    /// </summary>
    private void InitializeExternalCopyProcedure()
    {
      // Each hotkey press starts a new thread in a single-threaded apartment to run GetText, so
      // the text copy runs outside the hotkey callback.
      WindowHelper.Instance.HotkeyPressed +=
        args =>
        {
          var thread = new Thread(GetText);
          thread.SetApartmentState(ApartmentState.STA);
          thread.Start();
        };

      // When text has been copied, the window is shown, brought to the foreground and restored if
      // minimized. The copied text then becomes the phone slider number, and the slider is shown.
      WindowTextManager.TextCopied += () =>
                                        {
                                          // Show MainWindow
                                          this.MainWindowVisible = true;
                                          WindowHelper.Instance.SetForeground();

                                          if (this.MainWindowState == WindowState.Minimized)
                                          {
                                            this.MainWindowState = WindowState.Normal;
                                          }

                                          // Copy content to the phone sidebar
                                          this.PhoneSideBarViewModel.PhoneNumber = WindowTextManager.CopiedText;

                                          // show slider
                                          this.PhoneSideBarViewModel.PhoneSideBarVisible = true;
                                        };

      // A number passed on the command line goes straight to the phone slider and shows it,
      // without bringing the window forward.
      WindowHelper.Instance.CmdLineCallMsgSent += pArgs =>
                                                    {
                                                      // Copy content to the phone sidebar
                                                      this.PhoneSideBarViewModel.PhoneNumber = pArgs;

                                                      // show slider
                                                      this.PhoneSideBarViewModel.PhoneSideBarVisible = true;
                                                    };
    }

    /// <summary>
    /// Static thread entry for the hotkey handler; it passes EventArgs.Empty to the text copy.
    /// </summary>
    private static void GetText()
    {
      WindowTextManager.CopyTextFromWindow(EventArgs.Empty);
    }

    #endregion

    #region Settings changed event

    /// <summary>
    /// Forwards a settings change with this view model as the sender in place of pSender. Nothing
    /// happens when there are no subscribers.
    /// </summary>
    public void OnSettingsChangedEvent(object pSender, EventArgs pE)
    {
      if (this.CallMonitorManagerSettingsChangedEvent != null)
      {
        this.CallMonitorManagerSettingsChangedEvent(this, pE);
      }
    }

    #endregion

    #region Changed contact events

    /// <summary>
    /// The repository is updated before the lists are told, so the contact list and the journal see
    /// the stored contact. The two property notifications make bindings re-read both child view
    /// models.
    /// </summary>
    public void OnChangedContactData(object pSender, ContactUpdatedEventArgs pArgs)
    {
      // Update DataRepository
      this.DataRepository.AddContactSync(pArgs.UpdatedContact);
      this.OnPropertyChanged(() => this.ContactListViewModel);
      this.OnPropertyChanged(() => this.JournalListViewModel);

      // Update ContactListViewModel
      this.ContactListViewModel.OnChangedContact(pArgs.UpdatedContact);

      this.JournalListViewModel.OnChangedContact(pArgs.UpdatedContact);
    }

    #endregion

    #region View events

    private void OnDebugModeChanged(object pSender, DebugModeChangedEventArgs pArgs)
    {
      // A null title is left untouched.
      if (this.WindowTitle == null)
      {
        return;
      }

      // Toggling replaces the whole title with a resource string, so the version suffix from the
      // constructor does not come back.
      if (pArgs.Active)
      {
        this.WindowTitle = Properties.Resources.MainWindowTitle_DebugMode;
      }
      else
      {
        this.WindowTitle = Properties.Resources.MainWindowTitle_Default;
      }
    }

    #region MainWindowMenu events

    /// <summary>
    /// Handles at most one view, checked in the order contacts, journal, switchboard, because each
    /// branch returns. In the shown view, the first item is selected when nothing is, and the
    /// editor and phone slider follow the selection. An empty list leaves everything unchanged.
    /// </summary>
    public void OnMenuSelectionChanged(object pSender, EventArgs pArgs)
    {
      this.OnPropertyChanged(() => this.VisibilityManager);

      if (this.VisibilityManager.Contacts)
      {
        if (this.ContactListViewModel.Items.Count > 0)
        {
          if (this.ContactListViewModel.SelectedListItem == null)
          {
            this.ContactListViewModel.SelectedListItem = this.ContactListViewModel.Items.First();
          }

          this.ContactEditorGridViewModel.SetContactItemCommand.Execute(this.ContactListViewModel.SelectedListItem);
          this.PhoneSideBarViewModel.OnContactSelectionChanged(this.ContactListViewModel.SelectedListItem);
        }
        return;
      }


      if (this.VisibilityManager.Journal)
      {
        if (this.JournalListViewModel.Items.Count > 0)
        {
          if (this.JournalListViewModel.SelectedListItem == null)
          {
            this.JournalListViewModel.SelectedListItem = this.JournalListViewModel.Items.First();
          }

          // For a journal entry, the editor receives the contact adapter of the selected call, not
          // the call itself.
          this.ContactEditorGridViewModel.SetContactItemCommand.Execute(this.JournalListViewModel.SelectedListItem.ContactAdapter);
          this.PhoneSideBarViewModel.OnJournalSelectionChanged(this.JournalListViewModel.SelectedListItem);
        }
        return;
      }

      if (this.VisibilityManager.CallSwitchboard)
      {
        if (this.CallSwitchboardViewModel.CurrentCallViewModel.Items.Count > 0)
        {
          if (this.CallSwitchboardViewModel.CurrentCallViewModel.SelectedListItem == null)
          {
            this.CallSwitchboardViewModel.CurrentCallViewModel.SelectedListItem =
              this.CallSwitchboardViewModel.CurrentCallViewModel.Items.First();
          }

          // The switchboard view updates only the phone slider; the contact editor is left as it
          // is.
          this.PhoneSideBarViewModel.OnCurrentCallSelectionChanged(this.CallSwitchboardViewModel.CurrentCallViewModel.SelectedListItem);
        }
      }
    }

    #endregion

    #region Outlook events

    /// <summary>
    /// Two import paths, both silent. The first is the one-time import when parsing finishes and
    /// importing on start is enabled. The second is a re-import when a change in Outlook triggered
    /// the parse and that option is enabled.
    /// </summary>
    private void OnOutlookParsed()
    {
      // Scenario: Update Outlook Contacts on Application Start
      if (OutlookHelper.ParsingFinished && CallMonitorManager.UpdateOlContactsOnAppStart && !this.m_OlContactsUpdatedOnStartup)
      {
        this.ExecuteAddContactsFromOutlook(true);
        this.m_OlContactsUpdatedOnStartup = true;
      }
      // Scenario: Outlook item changed
      else if (CallMonitorManager.UpdateOlContactsOnOlItemChanges && OutlookHelper.ItemsChangeTriggered)
      {
        this.ExecuteAddContactsFromOutlook(true);
        // This path also marks the start-up import as done, so a later finished parse does not
        // import through the first path.
        this.m_OlContactsUpdatedOnStartup = true;
      }

      // The trigger flag is cleared on every notification, so each change in Outlook causes at
      // most one re-import.
      OutlookHelper.ItemsChangeTriggered = false;
    }

    #endregion

    #region ContactEditor events

    /// <summary>
    /// In Edit state, the new contact is stored, and the editor goes back to the contact selected
    /// in the list. In Cancle state, only the editor is reset to that contact. Any other state only
    /// removes the handler, which happens in every case.
    /// </summary>
    private void OnEditFinish(StaticsEnum.EditableState e)
    {
      if (e.Equals(StaticsEnum.EditableState.Edit))
      {
        this.DataRepository.AddContactSync(this.m_NewContactAdapter.Model);

        this.SetContactSliderItemFromCode(this.ContactListViewModel.SelectedListItem);
      }
      else if (e.Equals(StaticsEnum.EditableState.Cancle))
      {
        this.SetContactSliderItemFromCode(this.ContactListViewModel.SelectedListItem);
      }

      this.ContactEditorGridViewModel.EditEventTriggered -= this.OnEditFinish;
    }

    /// <summary>
    /// Shows the contact of the call selected in the journal in the contact editor, while the journal is shown.
    /// </summary>
    private void OnJournalSelectionChanged(CallAdapter pCall)
    {
      // Acts only while the journal view is shown. A null call passes a null contact to the
      // editor.
      if (this.VisibilityManager.Journal)
      {
        this.SetContactSliderItemFromCode(pCall != null ? pCall.ContactAdapter : null);
      }
    }

    /// <summary>
    /// Shows the contact selected in the contact list in the contact editor, while the list is shown.
    /// </summary>
    private void OnContactSelectionChanged(ContactAdapter pContact)
    {
      // Acts only while the contact list view is shown.
      if (this.VisibilityManager.Contacts)
      {
        this.SetContactSliderItemFromCode(pContact);
      }
    }

    #region Set state methods

    /// <summary>
    /// The single route by which this view model sets the editor contact, always through the
    /// editor's SetContactItemCommand.
    /// </summary>
    private void SetContactSliderItemFromCode(ContactAdapter pNewSliderValue)
    {
      this.ContactEditorGridViewModel.SetContactItemCommand.Execute(pNewSliderValue);
    }

    #endregion

    #endregion

    #endregion

    #region Initiate viewmodels

    /// <summary>
    /// Order matters: the list view models need the repository, and the editor, phone slider, menu
    /// and ribbon must exist before the links below connect them. Statistics are built last.
    /// </summary>
    private void InitViewModels()
    {
      this.ContactListViewModel = new ContactListViewModel(this.DataRepository);
      this.JournalListViewModel = new JournalListViewModel(this.DataRepository);
      this.CallSwitchboardViewModel = new CallSwitchboardViewModel(this.DataRepository);

      this.ContactEditorGridViewModel = new ContactEditorGridViewModel();
      this.ContactEditorGridViewModel.ChangedContactEvent += this.OnChangedContactData;
      // Both handlers run when the editor reports a changed contact, in subscription order:
      // OnChangedContactData first, then the repository's OnContactUpdated.
      this.ContactEditorGridViewModel.ChangedContactEvent += this.DataRepository.OnContactUpdated;


      this.PhoneSideBarViewModel = new PhoneSliderViewModel();
      // Call and hang-up requests from the phone slider go to the call monitor manager singleton.
      this.PhoneSideBarViewModel.MakeCallEvent += CallMonitorManager.Instance.OnMakeCall;
      this.PhoneSideBarViewModel.DropCallEvent += CallMonitorManager.Instance.OnDropCall;

      // ViewSwitching
      this.MainMenuViewModel = new MainMenuViewModel(this.VisibilityManager);

      this.MainMenuViewModel.MenuSelectionChanged += this.OnMenuSelectionChanged;

      // The ribbon receives this view model as a whole, not single commands.
      this.RibbonBarViewModel = new RibbonBarViewModel(this);

      // Linking ViewModels
      this.CallSwitchboardViewModel.CurrentCallViewModel.SelectionChanged += this.PhoneSideBarViewModel.OnCurrentCallSelectionChanged;
      this.JournalListViewModel.SelectionChanged += this.PhoneSideBarViewModel.OnJournalSelectionChanged;
      this.ContactListViewModel.SelectionChanged += this.PhoneSideBarViewModel.OnContactSelectionChanged;
      this.JournalListViewModel.SelectionChanged += this.OnJournalSelectionChanged;
      this.ContactListViewModel.SelectionChanged += this.OnContactSelectionChanged;
      // The editor starts with the contact of the row already selected in the shown list.
      this.OnJournalSelectionChanged(this.JournalListViewModel.SelectedListItem);
      this.OnContactSelectionChanged(this.ContactListViewModel.SelectedListItem);

      this.CallSwitchboardViewModel.LineListViewModel.SelectionChanged += this.PhoneSideBarViewModel.OnLineSelectionChanged;

      // The phone slider hears directly from the repository when a call finishes and when the
      // current line changes.
      this.DataRepository.CallFinished += this.PhoneSideBarViewModel.OnCallFinished;

      this.DataRepository.LineChanged += this.PhoneSideBarViewModel.OnCurrentLineChanged;

      // The journal is told about each view switch made through the visibility manager.
      this.VisibilityManager.ViewChanged += this.JournalListViewModel.OnViewChanged;

      this.StatisticsViewModel = new StatisticsViewModel(this.DataRepository);
    }

    #endregion
  }
}

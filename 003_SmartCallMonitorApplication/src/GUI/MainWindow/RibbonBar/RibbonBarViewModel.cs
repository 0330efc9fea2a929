/*
 * Backs the main window's ribbon with bindable state and commands that are built lazily. Most
 * commands pass the selected adapter, a contact or a call, to OutlookHelper, gated by a shared
 * check that OutlookHelper is available and the parameter is non-null. The add-contact and
 * open-contact commands also inspect OutlookItemRef and raise OutlookReferenceUpdated whenever
 * they change it. Other commands start a configured external application with template-built
 * arguments, queue a synthetic test call for reverse lookup, and open the log, feedback, about and
 * update windows. The constructor subscribes to OutlookHelper's OutlookParsed event so
 * ImportOutlookContactsEnabled follows the parsing state.
 */
#region

using System.Data.SqlTypes;
using Jam.ExtensionMethods;
using Jam.JamUtilsCore;
using Jam.TemplateEngine;
using Jam.UI.Commands;
using Jam.UI.Windows;
using SmartCallMonitorApplication.Adapter;
using SmartCallMonitorApplication.CallMonitorControl.CallPluginNumberParser;
using SmartCallMonitorApplication.CallMonitorControl.Helper;
using SmartCallMonitorApplication.CallMonitorControl.InternetSearch;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.LookUp.Online;
using SmartCallMonitorApplication.Core.Helper;
using SmartCallMonitorApplication.Core.Manager;
using SmartCallMonitorApplication.Core.Support;
using SmartCallMonitorApplication.Core.ViewModelBase;
using SmartCallMonitorApplication.GUI.LogWindow;
using SmartCallMonitorApplication.GUI.MainWindow.Switchboard;
using SmartCallMonitorApplication.GUI.SettingsDialog;
using SmartCallMonitorApplication.Models;
using System;
using System.Diagnostics;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using Application = System.Windows.Application;

#endregion

namespace SmartCallMonitorApplication.GUI.MainWindow.RibbonBar
{
  public class RibbonBarViewModel : ViewModel
  {
    #region Member

    /// <summary>
    /// Used only to read the phone side bar's number when the reverse lookup dialog is shown;
    /// stored as given, even when null.
    /// </summary>
    private MainWindowViewModel m_MainVm;

    /// <summary>
    /// Shared log view model taken from the application resources; CanExecuteOpenProtocol reads it.
    /// It is assigned only when a main view model was passed to the constructor.
    /// </summary>
    private LogViewModel m_LogViewModel;

    /// <summary>
    /// Backing field for ImportOutlookContactsEnabled; it stays false until the first OutlookParsed
    /// event arrives.
    /// </summary>
    private bool m_ImportOutlookContactsEnabled;

    #endregion

    #region Constructor

    public RibbonBarViewModel(MainWindowViewModel pMainVm)
    {
      m_MainVm = pMainVm;
      // The resource lookup runs only when a main view model is supplied. A resource of another
      // type yields null through the as-cast.
      if (pMainVm != null)
      {
        m_LogViewModel = Application.Current.FindResource("LogViewModel") as LogViewModel;
      }

      //Init the static OutlookHelper class properly
      OutlookHelper.Instance.OutlookParsed += OnOutlookParsedEvent;
    }

    #endregion

    #region Public properties

    /// <summary>
    /// No backing field: the value is read from and written to the user settings object on each
    /// access, so it lives wherever those settings are kept.
    /// </summary>
    public bool IsRibbonBarMinimized
    {
      get { return Properties.Settings.Default.MainWindowSettings.RibbonBarMinimized; }
      set
      {
        Properties.Settings.Default.MainWindowSettings.RibbonBarMinimized = value;
       OnPropertyChanged(() => IsRibbonBarMinimized); 
      }
    }

    /// <summary>
    /// Copies ParsingFinished into the property so bindings receive a change notification when
    /// parsing state changes.
    /// </summary>
    private void OnOutlookParsedEvent()
    {
      ImportOutlookContactsEnabled = OutlookHelper.ParsingFinished;
    }

    public bool ImportOutlookContactsEnabled
    {
      get { return m_ImportOutlookContactsEnabled; }
      set
      {
        m_ImportOutlookContactsEnabled = value;
        OnPropertyChanged(() => ImportOutlookContactsEnabled);
      }
    }

    #endregion

    #region Public Events

    /// <summary>
    /// Raised after a contact is added and after a stale reference is cleared, so listeners can
    /// refresh views that depend on OutlookItemRef.
    /// </summary>
    public event EventHandler<EventArgs> OutlookReferenceUpdated;

    #endregion

    #region Commands

    #region AddOutlookContact

    public ICommand AddOutlookContactCommand
    {
      get { return m_AddOutlookContactCommand ?? (m_AddOutlookContactCommand
        = new DelegateCommand(ExecuteAddOutlookContactCommand, CanAddOutlookContact)); }
    }

    /// <summary>
    /// Enabled only when the shared check passes and the contact has no reference yet. This is the
    /// complement of CanExecuteOpenContactInOutlook, so exactly one of the two is enabled for an
    /// eligible contact.
    /// </summary>
    private bool CanAddOutlookContact(object pContact)
    {
      if (CanExecuteOutlookCommand(pContact))
      {
        return (pContact as ContactAdapter).OutlookItemRef == null;
      }

      return false;
    }

    private void ExecuteAddOutlookContactCommand(object pContact)
    {
      ContactAdapter contact = (ContactAdapter)pContact;
      // The event below is raised after this call returns, whatever the call did.
      OutlookHelper.CreateAndAddOutlookContact(contact.Model, null, true);

      if (OutlookReferenceUpdated != null)
      {
        OutlookReferenceUpdated(this, new EventArgs());
      }
    }

    #endregion

    #region OpenContactInOutlook

    public ICommand OpenContactInOutlookCommand
    {
      get { return m_OpenContactInOutlookCommand ?? (m_OpenContactInOutlookCommand
        = new DelegateCommand(ExecuteOpenContactInOutlookCommand, CanExecuteOpenContactInOutlook)); }
    }

    /// <summary>
    /// Enabled only for a contact that already carries a reference to open.
    /// </summary>
    private bool CanExecuteOpenContactInOutlook(object pContact)
    {
      if (pContact == null)
      {
        return false;
      }

      if (!CanExecuteOutlookCommand(pContact))
      {
        return false;
      }

      ContactAdapter contact = (ContactAdapter)pContact;
      return !(contact.OutlookItemRef == null);
    }

    private void ExecuteOpenContactInOutlookCommand(object pContact)
    {
      ContactAdapter contact = (ContactAdapter)pContact;

      try
      {
        OutlookHelper.OpenContactItemFromReference(contact.OutlookItemRef, IntPtr.Zero);
      }
      catch (NullReferenceException)
      {
        DialogResult result = System.Windows.Forms.MessageBox.Show(Resources.Outlook_ContactNotFoundMessage,
          Resources.Outlook_ContactNotFoundCaption, MessageBoxButtons.OKCancel);
        if (result == DialogResult.OK)
        {
          contact.OutlookItemRef = null;
          if (OutlookReferenceUpdated != null)
          {
            OutlookReferenceUpdated(this, new EventArgs());
          }
        }
      }
    }

    #endregion

    #region SendOutlookMail

    public ICommand NewOutlookMailCommand
    {
      get { return m_NewOutlookMailCommand ?? (m_NewOutlookMailCommand
        = new DelegateCommand(ExecuteNewOutlookMailCommand, CanExecuteNewOutlookMailCommand)); }
    }

    /// <summary>
    /// Same conditions as CanExecuteOutlookCommand, in reverse order.
    /// </summary>
    private bool CanExecuteNewOutlookMailCommand(object pAdapter)
    {
      if (pAdapter == null)
      {
        return false;
      }

      if (!OutlookHelper.IsAvailable)
      {
        return false;
      }

      return true;
    }

    private void ExecuteNewOutlookMailCommand(object pAdapter)
    {
      OutlookHelper.ShowSendMailDialog(pAdapter, true);
    }

    #endregion

    #region NewOutlookTask

    public ICommand NewOutlookTaskCommand
    {
      get
      {
        // Uses the shared CanExecuteOutlookCommand, so any non-null parameter enables it while
        // OutlookHelper is available.
        return m_NewOutlookTaskCommand ??
               (m_NewOutlookTaskCommand =
                 new DelegateCommand(p => ExecuteNewOutlookTaskCommand(p), CanExecuteOutlookCommand));
      }
    }

    private void ExecuteNewOutlookTaskCommand(object pAdapter)
    {
      OutlookHelper.CreateOutlookTask(pAdapter, true);
    }

    #endregion

    #region NewOutlookJournalEntry

    public ICommand NewOutlookJournalEntryCommand
    {
      get
      {
        // The lambda casts the parameter to CallAdapter before calling the execute method.
        return m_NewOutlookJournalEntryCommand ??
               (m_NewOutlookJournalEntryCommand =
                 new DelegateCommand(p => ExecuteNewOutlookJournalEntryCommand((CallAdapter)p), CanExecuteOutlookCommand));
      }
    }

    private void ExecuteNewOutlookJournalEntryCommand(CallAdapter pCallAdapter)
    {
      OutlookHelper.CreateJournalEntry(pCallAdapter, true);
    }

    #endregion

    #region OpenInExternalApp

    public ICommand OpenInExternalAppCommand
    {
      get
      {
        return m_OpenInExternalAppCommand ??
               (m_OpenInExternalAppCommand =
                 new DelegateCommand<object>(ExecuteOpenInExternalAppCommand, CanExecuteExternalApp));
      }
    }

    private bool CanExecuteExternalApp(object pAdapter)
    {
      string matchingConditions;
      // The conditions template is rendered against the adapter on every CanExecute query, before
      // the executable check.
      matchingConditions = TemplateEngineProcessor.Default.Apply(CallMonitorManager.ExternalApplicationConditions,
        pAdapter);

      // Example: with the app executable and conditions configured, a render that yields empty
      // text disables the command and a non-empty render enables it. With no conditions
      // configured, the command is enabled whenever the app is executable.
      if (!(CallMonitorManager.IsExternalApplicationExecutable))
      {
        return false;
      }

      if (!string.IsNullOrEmpty(matchingConditions))
      {
        return true;
      }

      return string.IsNullOrEmpty(CallMonitorManager.ExternalApplicationConditions);
    }

    private void ExecuteOpenInExternalAppCommand(object pAdapter)
    {
      Process process;
      ProcessStartInfo startInfo;
      string commandParameters;

      process = new Process();
      startInfo = new ProcessStartInfo();
      // With UseShellExecute false, FileName must name an executable file, not a document or a
      // URL.
      startInfo.UseShellExecute = false;

      startInfo.FileName = CallMonitorManager.ExternalApplicationPath;
      // The parameter template is rendered against the same adapter used by CanExecuteExternalApp.
      commandParameters = TemplateEngineProcessor.Default.Apply(CallMonitorManager.ExternalApplicationParams,
        pAdapter);

      startInfo.Arguments = commandParameters;
      process.StartInfo = startInfo;
      process.Start();
    }
    #endregion

    #region ReverseLookup

    /// <summary>
    /// Number edited in the reverse lookup dialog; ShowReverseLookupDialogCommand prefills it.
    /// </summary>
    public string ReverseLookupNumber
    {
      get { return m_ReverseLookupNumber; }
      set
      {
        m_ReverseLookupNumber = value;
        OnPropertyChanged(() => ReverseLookupNumber);
      }
    }

    public bool IsReverseLookupDialogVisible
    {
      get { return m_IsReverseLookupDialogVisible; }
      set
      {
        m_IsReverseLookupDialogVisible = value;
        OnPropertyChanged(() => IsReverseLookupDialogVisible);
      }
    }

    public ICommand ShowReverseLookupDialogCommand
    {
      get
      {
        return m_ShowReverseLookupDialogCommand ?? (m_ShowReverseLookupDialogCommand
          = new DelegateCommand(() =>
          {
            // Reads through m_MainVm, so this command needs a non-null main view model.
            ReverseLookupNumber = m_MainVm.PhoneSideBarViewModel.PhoneNumber;
            IsReverseLookupDialogVisible = true;
          }));
      }
    }

    public ICommand HideReverseLookupDialogCommand
    {
      get
      {
        return m_HideReverseLookupDialogCommand
               ?? (m_HideReverseLookupDialogCommand = new DelegateCommand(() => { IsReverseLookupDialogVisible = false; }));
      }
    }

    public ICommand ReverseLookupCommand
    {
      get
      {
        return m_ReverseLookupCommand ?? (m_ReverseLookupCommand = new DelegateCommand(ExecuteReverseLookupCommand,
          CanExecuteReverseLookupCommand));
      }
    }

    private bool CanExecuteReverseLookupCommand()
    {
      // An empty number disables the lookup before any parsing happens.
      if (ReverseLookupNumber.IsNullOrEmpty())
      {
        return false;
      }

      string number = TapiNumberParser.Instance.ResolveNumber(ReverseLookupNumber);

      // The pattern accepts only digits and also accepts an empty string. Any other character left
      // in the resolved number disables the command.
      Regex numberRegex = new Regex(@"^[0-9]*$");
      return numberRegex.IsMatch(number);
    }

    private void ExecuteReverseLookupCommand()
    {
      // Builds a synthetic Test call on a "TEST" line with permanent id -1 and start and end set
      // to now. It carries the raw, unresolved number as both the called number and the contact's
      // phone number.
      Call call = new Call();
      call.CallInfo.CalledNumber = ReverseLookupNumber;
      call.CallInfo.StartTime = DateTime.Now;
      call.CallInfo.EndTime = DateTime.Now;
      call.CallInfo.Type = CallInfo.CallType.Test;
      call.CallInfo.CallingLinePermanentId = -1;
      call.CallInfo.LineName = "TEST";
      call.CallInfo.Status = CallInfo.CallStatus.Unknown;
      call.ContactModel.AddPhoneNumber(ReverseLookupNumber);
      // Parses the contact's primary number before queuing, so the call enters processing already
      // parsed.
      TapiNumberParser.Instance.ParseNumber(call.ContactModel.ContactData.PrimaryPhoneNumber);

      // Queued to the monitor control so the lookup goes through the same processing as a real
      // call.
      CallMonitorManager.Instance.MonitorControl.QueueProcessCall(call);

      // Closes the dialog by running the hide command rather than setting the flag directly.
      HideReverseLookupDialogCommand.Execute(null);
    }
    #endregion

    #region OpenSettings

    public ICommand OpenSettingsCommand
    {
      get
      {
        return m_OpenSettingsCommand ?? (m_OpenSettingsCommand = new DelegateCommand(p => ExecuteOpenSettingsCommand(), p => CanExecuteOpenSettings()));
      }
    }

    /// <summary>
    /// Always enabled.
    /// </summary>
    private bool CanExecuteOpenSettings()
    {
      return true;
    }

    private void ExecuteOpenSettingsCommand()
    {
    }
    #endregion

    #region OpenProtocol

    public ICommand OpenProtocolCommand
    {
      get
      {
        return m_OpenProtocolCommand ?? (m_OpenProtocolCommand = new DelegateCommand(p => ExecuteOpenProtocolCommand(), p=> CanExecuteOpenProtocol()));
      }
    }

    private bool CanExecuteOpenProtocol()
    {
      // Disabled while the log view is visible, so only one log window is opened from here. It
      // depends on m_LogViewModel being set in the constructor.
      return !m_LogViewModel.IsLogViewVisible;
    }
    
    private void ExecuteOpenProtocolCommand()
    {
      // Owned by the main window and shown modeless, so the ribbon stays usable.
      LogView view = new LogView {Owner = Application.Current.MainWindow};
      view.Show();
    }
    #endregion

    #region OpenContactSupport

    public ICommand OpenContactSupportCommand
    {
      get
      {
        return m_OpenContactSupportCommand ?? (m_OpenContactSupportCommand
          = new DelegateCommand(p => ExecuteOpenContactSupportCommand()));
      }
    }

    private void ExecuteOpenContactSupportCommand()
    {
      Version coreVersion = CoreObject.Version;
      // The current culture formats the core version into the Support_URL resource, and the result
      // is handed to Process.Start.
      Process.Start(string.Format(CultureInfo.CurrentCulture, Properties.Resources.Support_URL, coreVersion));
    }
    #endregion

    #region OpenFeedback

    public ICommand OpenFeedbackCommand
    {
      get
      {
        return m_OpenFeedbackCommand ?? (m_OpenFeedbackCommand
          = new DelegateCommand(p => ExecuteOpenFeedbackCommand()));
      }
    }

    private void ExecuteOpenFeedbackCommand()
    {
      // Modeless, owned by the main window.
      FeedbackDialog feedbackWindow = new FeedbackDialog {Owner = Application.Current.MainWindow};
      feedbackWindow.Show();
    }
    #endregion

    #region OpenAbout

    public ICommand OpenAboutCommand
    {
      get
      {
        return m_OpenAboutCommand ?? (m_OpenAboutCommand = new DelegateCommand(p => ExecuteOpenAboutCommand()));
      }
    }

    private void ExecuteOpenAboutCommand()
    {
      AboutWindow about = new AboutWindow();
      // Owner is set only for a main window that exists and is loaded, because WPF rejects an
      // owner window that has not been shown.
      if (Application.Current.MainWindow != null
          && (Application.Current.MainWindow.IsLoaded))
      {
        about.Owner = Application.Current.MainWindow;
      }
      // Modal, so this command blocks until the about window closes.
      about.ShowDialog();
    }
    #endregion

    #region CheckForUpdate

    public ICommand CheckForUpdateCommand
    {
      get
      {
        return m_CheckForUpdateCommand ?? (m_CheckForUpdateCommand
          = new DelegateCommand(() =>
          {
            // Delegates to the shared predefined command, passing the main window as its
            // parameter.
            PredefinedCommands.CheckForUpdateCommand.Execute(Application.Current.MainWindow);
          }));
      }
    }
    #endregion

    #endregion

    #region Private Methods

    /// <summary>
    /// Shared can-execute rule: OutlookHelper must be available and the parameter non-null. Several
    /// commands build on it.
    /// </summary>
    private bool CanExecuteOutlookCommand(object pContact)
    {
      if (!OutlookHelper.IsAvailable)
      {
        return false;
      }
      if (pContact == null)
      {
        return false;
      }

      return true;
    }

    #endregion

    #region Member

    /// <summary>
    /// Cache fields for the lazily created commands; each command property fills its field on first
    /// access and returns the same instance afterwards.
    /// </summary>
    private ICommand m_AddOutlookContactCommand;
    private ICommand m_OpenContactInOutlookCommand;
    private ICommand m_NewOutlookMailCommand;
    private ICommand m_NewOutlookTaskCommand;
    private ICommand m_NewOutlookJournalEntryCommand;
    private ICommand m_OpenInExternalAppCommand;
    /// <summary>
    /// Backing fields for the reverse lookup dialog's number and visibility.
    /// </summary>
    private string m_ReverseLookupNumber;
    private bool m_IsReverseLookupDialogVisible;
    private ICommand m_ShowReverseLookupDialogCommand;
    private ICommand m_HideReverseLookupDialogCommand;
    private ICommand m_ReverseLookupCommand;
    private ICommand m_OpenSettingsCommand;
    private ICommand m_OpenProtocolCommand;
    private ICommand m_OpenContactSupportCommand;
    private ICommand m_OpenFeedbackCommand;
    private ICommand m_OpenAboutCommand;
    private ICommand m_CheckForUpdateCommand;
    #endregion
  }
}

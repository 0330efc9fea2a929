/*
 * Checks for a newer release of the product and leads the user from the result to download and
 * installation. It works either as a WPF behavior attached to a window or as a command. The check
 * runs on a worker task. Its continuation returns to the calling synchronization context, stores
 * the CheckForUpdate result in m_CheckForUpdate and chooses which dialog to show. From the
 * update-available dialog the user can visit the site or download at once; downloading first asks
 * for a new license key when the major version rises, and the download's completion handler starts
 * installation with that key.
 */
using Jam.ExtensionMethods;
using Jam.Text;
using Jam.UI.Behaviors;
using Jam.UI.Commands;
using Jam.UI.ErrorReporting.Controllers;
using Jam.UI.StartupModes;
using Jam.UI.TaskDialogs;
using Jam.UI.Views;
using Jam.Utils;
using Jam.JamUtilsCore;
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace Jam.UI
{
  /// <summary>
  /// Serves two roles: as a behavior it starts the automatic check when its window loads, and as an
  /// ICommand it runs a manual check whose options depend on the modifier keys held.
  /// </summary>
  public class CheckForUpdateManager : Behavior<Window>, ICommand
  {
    /// <summary>
    /// Result of the last completed check. The update dialog, the key request and the download all
    /// read it, so they run only after Check has stored a result that did not fault.
    /// </summary>
    private CheckForUpdate m_CheckForUpdate;
    /// <summary>
    /// Owner of every dialog shown here; it is set by the constructor, by OnAttached, or by a
    /// Window passed to Execute.
    /// </summary>
    private Window         m_OwnerWindow;



    /// <summary>
    /// Leaves the owner null; OnAttached fills it in when the instance is used as a behavior.
    /// </summary>
    public CheckForUpdateManager()
    //===========================
    {
    }

    public CheckForUpdateManager(Window pOwnerWindow)
    //===============================================
    {
      m_OwnerWindow = pOwnerWindow;
    }

    protected override void OnAttached()
    //==================================
    {
      // Je ne peux pas utiliser m_OwnerWindow car il vaut null au moment de l'attachement du behavior
      this.AssociatedObject.Loaded += (_, __) => // Attach and check for updates when window is loaded
      {
        // The automatic check runs only when CheckForUpdate reports it is due. It passes true, so
        // neither the progress dialog nor the "no update" message appears.
        if (CheckForUpdate.IsAutomaticCheckDue())
        {
          this.Check(true);
        }
      };
      // By the time Loaded fires this assignment has run, so the check started above gets the
      // window as owner.
      m_OwnerWindow = this.AssociatedObject;

      base.OnAttached();
    }

    #region ICommand

    /// <summary>
    /// Forwarding to CommandManager.RequerySuggested lets WPF query CanExecute again when it
    /// chooses; since CanExecute always returns true, the command's state never changes.
    /// </summary>
    public event EventHandler CanExecuteChanged
    //=========================================
    {
      add    {                                     CommandManager.RequerySuggested += value; }
      remove {                                     CommandManager.RequerySuggested -= value; }
    }

    public bool CanExecute(object pParameter)
    //========================================
    {
      return true;
    }

    public void Execute(object pParameter)
    //====================================
    {
      CheckForUpdateQaOption QaOption;

      // Only the left-hand modifiers are tested and the first match wins. Ctrl beats Alt and Alt
      // beats Shift, so holding Ctrl+Shift gives CtrlKeyDown. The option is passed on to
      // CheckForUpdate.Check.
      if (Keyboard.IsKeyDown(Key.LeftCtrl))
        QaOption = CheckForUpdateQaOption.CtrlKeyDown;
      else if (Keyboard.IsKeyDown(Key.LeftAlt))
        QaOption = CheckForUpdateQaOption.AltKeyDown;
      else if (Keyboard.IsKeyDown(Key.LeftShift))
        QaOption = CheckForUpdateQaOption.ShiftKeyDown;
      else
        QaOption = CheckForUpdateQaOption.NoSpecialKeyDown;

      // A Window parameter replaces the owner for this dialog and for later ones; any other
      // parameter, including null, keeps the current owner.
      Window OwnerWindow = pParameter as Window;
      if (OwnerWindow != null)
        m_OwnerWindow = OwnerWindow;

      this.Check(false, QaOption);
    }

    #endregion

    private void Check(bool pIsAutomaticCheck, CheckForUpdateQaOption pOption = CheckForUpdateQaOption.NoSpecialKeyDown)
    //==================================================================================================================
    {
      // Cancelling the progress dialog cancels this source. The token goes to StartNew and is
      // checked again after CheckForUpdate.Check returns, so a cancel during the check ends the
      // task as Canceled and its result is dropped. The check call itself receives no token.
      CancellationTokenSource tokenSource = new CancellationTokenSource();
      CancellationToken       token = tokenSource.Token;
      TaskDialog              taskDialog = new TaskDialog() { Header = CheckForUpdateManagerResources.UpdateCheck_Header, Buttons = TaskDialogButtons.Cancel, CancelAction = () => tokenSource.Cancel(), Owner = m_OwnerWindow };

      taskDialog.Content.Add(new TaskDialogProgressBar());

      // For an automatic check the dialog is created but never shown; the continuation still calls
      // Close on it.
      if (!pIsAutomaticCheck) // Don't display if it is an automatic check
      {
        taskDialog.Show();
      }

      Task<CheckForUpdate> task = Task.Factory.StartNew(() =>
                                                        {
                                                          CheckForUpdate CheckForUpdate = CheckForUpdate.Check(pOption);

                                                          token.ThrowIfCancellationRequested();

                                                          return CheckForUpdate;
                                                        }, token);
      task.ContinueWith((Task<CheckForUpdate> t) =>
                        {
                          // Closed first in every branch so the progress dialog never stays open
                          // behind an error or result dialog.
                          taskDialog.Close();

                          // A canceled check shows nothing, even when it was started manually.
                          if (t.IsCanceled)
                          {
                            return;
                          }
                          else if (t.IsFaulted)
                          {
                            // A fault wraps the thrown exception in an AggregateException. The
                            // first inner exception is logged in full to the event log under the
                            // product's source, and its message is shown to the user.
                            Exception exception = t.Exception.InnerExceptions.First();

                            EventLog.WriteEntry(CoreObject.Product, CheckForUpdateManagerResources.UpdateCheckError_EventLogMessage.FormatString(exception), EventLogEntryType.Error);

                            TaskDialog.ShowDialog(m_OwnerWindow, CheckForUpdateManagerResources.UpdateCheckError_Header, CheckForUpdateManagerResources.Error_Message.FormatString(exception.Message), TaskDialogButtons.Ok, TaskDialogIcon.Error);
                          }
                          else
                          {
                            m_CheckForUpdate = t.Result;

                            // An available update is announced even for an automatic check; the
                            // "no update" dialog appears only for manual checks.
                            if (m_CheckForUpdate.IsUpdateAvailable)
                            {
                              ShowUpdateAvailable();
                            }
                            else if (!pIsAutomaticCheck) // Don't display if it is an automatic check
                            {
                              ShowNoUpdateAvailable();
                            }
                          }
                        }
                        , TaskScheduler.FromCurrentSynchronizationContext()); // allows to join the task completion with the main GUI method to update and close the window
    }

    /// <summary>
    /// Reports that the installed version is current and lets the user toggle automatic checks. The
    /// checkbox starts from the stored setting, and its state is written back after the modal
    /// dialog closes, whatever closed it.
    /// </summary>
    private void ShowNoUpdateAvailable()
    //==================================
    {
      TaskDialog TaskDialog = new TaskDialog()
                              {
                                Header          = CheckForUpdateManagerResources.NoUpdateAvailable_Header,
                                Message         = CheckForUpdateManagerResources.NoUpdateAvailable_Message.FormatString(CoreObject.Product),
                                Icon            = TaskDialogIcon.Information,
                                Buttons         = TaskDialogButtons.Ok,
                                CheckBoxText    = CheckForUpdateManagerResources.AutomaticCheck,
                                CheckBoxChecked = CheckForUpdate.AutomaticChecksEnabled,
                                Owner           = m_OwnerWindow,
                              };

      TaskDialog.ShowDialog();

      CheckForUpdate.AutomaticChecksEnabled = TaskDialog.CheckBoxChecked;
    }

    /// <summary>
    /// Offers up to three actions for an available update, then writes the automatic-check checkbox
    /// back once the modal dialog returns. The command lambdas capture the dialog and close it
    /// themselves.
    /// </summary>
    private void ShowUpdateAvailable()
    //================================
    {
      TaskDialog            TaskDialog = new TaskDialog()
                                         {
                                           Header          = CheckForUpdateManagerResources.UpdateAvailable_Header,
                                           Icon            = TaskDialogIcon.Information,
                                           CheckBoxText    = CheckForUpdateManagerResources.AutomaticCheck,
                                           CheckBoxChecked = CheckForUpdate.AutomaticChecksEnabled,
                                           Owner           = m_OwnerWindow,
                                         };
      TaskDialogCommand DownloadUrlLink;
      TaskDialogCommand ManualDownloadLink;
      TaskDialogCommand Cancel;

      // Message
      if (m_CheckForUpdate.IsOperatingSystemSupported)
        TaskDialog.Message = CheckForUpdateManagerResources.UpdateAvailable_Message.FormatString(m_CheckForUpdate.NewVersion, CoreObject.Product);
      else
        TaskDialog.Message = CheckForUpdateManagerResources.UpdateAvailable_MessageOsNotSupported.FormatString(m_CheckForUpdate.NewVersion, CoreObject.Product);

      // Download Now Button
      DownloadUrlLink = new TaskDialogCommand(CheckForUpdateManagerResources.UpdateAvailable_DownloadNow_Caption, CheckForUpdateManagerResources.UpdateAvailable_DownloadNow_Description.FormatString(CoreObject.Product), () =>
                                                                                                                                                                                                                  {
                                                                                                                                                                                                                    // Stays null unless the major version rises; a null
                                                                                                                                                                                                                    // key is then passed to the download and to the
                                                                                                                                                                                                                    // installation.
                                                                                                                                                                                                                    string newKey = null;

                                                                                                                                                                                                                    // A new major version requires a new serial number
                                                                                                                                                                                                                    if (CoreObject.Version.Major < m_CheckForUpdate.NewVersion.Major)
                                                                                                                                                                                                                    {
                                                                                                                                                                                                                      // Example: version 3.2 offered 4.0 gives 3 < 4, so a
                                                                                                                                                                                                                      // new key is requested, while 4.1 offered 4.5 skips
                                                                                                                                                                                                                      // this. A null or empty key means the user gave up,
                                                                                                                                                                                                                      // and returning here leaves the update dialog open.
                                                                                                                                                                                                                      newKey = this.GetNewKey();

                                                                                                                                                                                                                      if (String.IsNullOrEmpty(newKey))
                                                                                                                                                                                                                        return;
                                                                                                                                                                                                                    }

                                                                                                                                                                                                                    // The update dialog is closed before the non-modal
                                                                                                                                                                                                                    // download dialog is shown, so only the progress
                                                                                                                                                                                                                    // dialog stays on screen.
                                                                                                                                                                                                                    TaskDialog.Close();
                                                                                                                                                                                                                    this.ShowDownloadDialog(newKey);
                                                                                                                                                                                                                  });

      // Download from site Button
      ManualDownloadLink = new TaskDialogCommand(CheckForUpdateManagerResources.UpdateAvailable_DownloadArea_Caption, CheckForUpdateManagerResources.UpdateAvailable_DownloadArea_Description, () =>
                                                                                                                                                                                          {
                                                                                                                                                                                            TaskDialog.Close();
                                                                                                                                                                                            // VisitSite is also what GetNewKey falls back to
                                                                                                                                                                                            // when the user declines to enter a password.
                                                                                                                                                                                            m_CheckForUpdate.VisitSite();
                                                                                                                                                                                          });

      // Cancel Button
      Cancel = new TaskDialogCommand(CheckForUpdateManagerResources.UpdateAvailable_Cancel_Caption, CheckForUpdateManagerResources.UpdateAvailable_Cancel_Description, () => TaskDialog.Close());

      // Hide "Download Now" button for the express edition and when the OS is no longer supported
      if (CoreObject.ProductType != ProductType.Express && m_CheckForUpdate.IsOperatingSystemSupported)
      {
        TaskDialog          .Content.Add(DownloadUrlLink);
      }
      // The site link and Cancel are always added, so the dialog still offers an action when
      // Download Now is hidden.
      TaskDialog            .Content.Add(ManualDownloadLink);
      TaskDialog            .Content.Add(Cancel);

      TaskDialog.ShowDialog();

      CheckForUpdate.AutomaticChecksEnabled = TaskDialog.CheckBoxChecked;
    }

    /// <summary>
    /// Asks for the license password until a key is obtained or the user leaves. OK with a password
    /// that GetNewLicenseKey accepts returns its key. If that call throws, the error is logged and
    /// shown, and a fresh dialog is built for another try. Any other result opens the site and
    /// returns null, which the caller treats as abort.
    /// </summary>
    private string GetNewKey()
    //========================
    {
      TaskDialog               TaskDialog;
      TaskDialogAuthorization  authorization;
      bool?                    authorizationDialogResult;

      while (true)
      {
        TaskDialog = new TaskDialog() { Header = CheckForUpdateManagerResources.NewKeyRequired_Header, Message = CheckForUpdateManagerResources.NewKeyRequired_Message, Icon = TaskDialogIcon.Information, Buttons = TaskDialogButtons.Ok | TaskDialogButtons.Cancel, Owner = m_OwnerWindow };
        // The username is prefilled from Jam.Security.Armadillo's embedded user ID; only the
        // password the user types is passed to GetNewLicenseKey.
        authorization = new TaskDialogAuthorization() { Username = Jam.Security.Armadillo.Instance.EmbeddedUserIDAsString() };
        TaskDialog.Content.Add(authorization);

        // ShowDialog returns bool?, so comparing with true treats false and null alike as a
        // decline.
        authorizationDialogResult = TaskDialog.ShowDialog();
        if (authorizationDialogResult == true)
        {
          string newKey;

          try
          {
            newKey = m_CheckForUpdate.GetNewLicenseKey(authorization.Password);

            return newKey;
          }
          catch (Exception ex)
          {
            EventLog.WriteEntry(CoreObject.Product, CheckForUpdateManagerResources.NewKeyRequiredError_EventLogMessage.FormatString(ex), EventLogEntryType.Error);

            TaskDialog.ShowDialog(m_OwnerWindow, CheckForUpdateManagerResources.NewKeyRequiredError_Header, CheckForUpdateManagerResources.NewKeyRequiredError_Message, TaskDialogButtons.Ok, TaskDialogIcon.Error);
          }
        }
        else
        {
          m_CheckForUpdate.VisitSite();

          return null;
        }
      }
    }

    /// <summary>
    /// Shows a non-modal progress dialog while the new version downloads. When the download
    /// completes without error or cancellation, it starts installation with pNewKey, which is null
    /// when no new key was needed.
    /// </summary>
    private void ShowDownloadDialog(String pNewKey)
    //=============================================
    {
      // Example: a Professional product named Jam gives Jam-Full.exe in the temp folder, and any
      // other product type gives Jam-Demo.exe. This path appears in the progress text and is
      // inspected after completion.
      String            filePath   = Path.Combine(Path.GetTempPath(), String.Format(CultureInfo.InvariantCulture, CoreObject.ProductType == ProductType.Professional ? "{0}-Full.exe" : "{0}-Demo.exe", CoreObject.Product));
      // "0" and "?" stand in for the received and total sizes until the first progress event.
      TaskDialogProgressBar progressBar = new TaskDialogProgressBar() { Description = CheckForUpdateManagerResources.Download_ProgressDescription.FormatString(CoreObject.Product, m_CheckForUpdate.NewVersion, filePath, "0", "?") };
      // Cancel only requests cancellation through the download client; if the completion event
      // then reports Cancelled, the handler returns without installing.
      TaskDialog            taskDialog  = new TaskDialog() { Header = CheckForUpdateManagerResources.Download_Header, CancelAction = () => m_CheckForUpdate.DownloadClient.CancelAsync() };

      taskDialog.Content.Add(progressBar);

      DownloadProgressChangedEventHandler  downloadProgressChangedHandler = (b, eventArgs) =>
                                                                            {
                                                                              // Byte counts are formatted in megabytes for the
                                                                              // text; the bar itself uses ProgressPercentage
                                                                              // against a maximum of 100.
                                                                              var received = UnitFormatter.FormatByte(eventArgs.BytesReceived       , ByteUnit.MB).Value;
                                                                              var tobereceived = UnitFormatter.FormatByte(eventArgs.TotalBytesToReceive, ByteUnit.MB).Value;

                                                                              progressBar.Description = CheckForUpdateManagerResources.Download_ProgressDescription.FormatString(CoreObject.Product, m_CheckForUpdate.NewVersion, filePath, received, tobereceived);

                                                                              progressBar.Value = eventArgs.ProgressPercentage; 
                                                                              progressBar.Maximum = 100;
                                                                            };
      AsyncCompletedEventHandler           downloadCompleteHandler = null;
      // Assigned after the null declaration so the lambda can refer to itself when unsubscribing.
      downloadCompleteHandler = (b, eventArgs) =>
                                {
                                  String d;

                                  taskDialog.Close();

                                  // Both handlers are removed on completion, so a later download
                                  // through the same client object does not also drive this closed
                                  // dialog.
                                  m_CheckForUpdate.DownloadClient.DownloadProgressChanged -= downloadProgressChangedHandler;
                                  m_CheckForUpdate.DownloadClient.DownloadFileCompleted -= downloadCompleteHandler;

                                  // A completion error, or a file at filePath that is exactly 5
                                  // bytes long, counts as a failure: it is logged and reported,
                                  // and installation is skipped. The dialog falls back to
                                  // UnknownError when there is no error object.
                                  if (eventArgs.Error != null || new FileInfo(filePath).Length == 5)
                                  {
                                    EventLog.WriteEntry(CoreObject.Product, CheckForUpdateManagerResources.DownloadError_EventLogMessage.FormatString(eventArgs.Error), EventLogEntryType.Error);

                                    if (eventArgs.Error!=null)
                                    {
                                      d = eventArgs.Error.Message;
                                    }
                                    else
                                    {
                                      d = CheckForUpdateManagerResources.UnknownError;
                                    }

                                    TaskDialog.ShowDialog(m_OwnerWindow, CheckForUpdateManagerResources.DownloadError_Header, CheckForUpdateManagerResources.Error_Message.FormatString(d), TaskDialogButtons.Ok, TaskDialogIcon.Error);

                                    return;
                                  }

                                  // Reached only when no error was reported, so a canceled
                                  // download ends here without installing.
                                  if (eventArgs.Cancelled)
                                  {
                                    return;
                                  }

                                  try
                                  {
                                    // Installation failures are caught, logged and shown; the
                                    // download dialog is already closed at this point.
                                    m_CheckForUpdate.StartInstallation(pNewKey);
                                  }
                                  catch (Exception e)
                                  {
                                    EventLog.WriteEntry(CoreObject.Product, CheckForUpdateManagerResources.InstallError_EventLogMessage.FormatString(e), EventLogEntryType.Error);

                                    TaskDialog.ShowDialog(m_OwnerWindow, CheckForUpdateManagerResources.InstallError_Header, CheckForUpdateManagerResources.Error_Message.FormatString(e.Message), TaskDialogButtons.Ok, TaskDialogIcon.Error);
                                  }
                                };

      // Handlers are attached before the dialog is shown and the download starts, so no progress
      // or completion event is missed.
      m_CheckForUpdate.DownloadClient.DownloadProgressChanged += downloadProgressChangedHandler;
      m_CheckForUpdate.DownloadClient.DownloadFileCompleted += downloadCompleteHandler;

      // Show is non-modal, so this method returns at once and the rest of the flow runs in the
      // event handlers.
      taskDialog.Show();
      m_CheckForUpdate.DownloadNewVersionAsync(pNewKey);
    }



  }
}

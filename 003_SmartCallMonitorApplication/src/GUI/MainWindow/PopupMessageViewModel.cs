/*
 * Backs the popup shown when TAPI initialization fails: a visibility flag, the message text, a
 * do-not-show-again choice and three lazily created commands. The show command only makes the
 * popup visible. Cancel hides it and writes the choice into the application settings. Confirm asks
 * the call monitor manager for a new TAPI init request and then runs cancel, so the same hide and
 * save happen.
 */
using System.Windows.Input;
using Jam.Observables;
using Jam.UI.Commands;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.General.Application;
using SmartCallMonitorApplication.Core.Manager;

namespace SmartCallMonitorApplication.GUI.MainWindow
{
   public class PopupMessageViewModel : ObservableObject
   {
      private bool m_TapiInitFailedVisible;
      private string m_TapiFailedMessage;
      private bool m_DoNotShowTapiInitFailedDialogAgain;

      private ICommand m_ShowTapiInitFailedDialogCommand;
      private ICommand m_CancelTapiInitFailedDialogCommand;
      private ICommand m_ConfirmTapiInitFailedDialogCommand;

      public bool TapiInitFailedVisible
      {
         get
         {
            return this.m_TapiInitFailedVisible;
         }
         set
         {
            this.m_TapiInitFailedVisible = value;
            this.OnPropertyChanged(() => this.TapiInitFailedVisible);
         }
      }

      public string TapiFailedMessage
      {
         get
         {
            return this.m_TapiFailedMessage;
         }
         set
         {
            this.m_TapiFailedMessage = value;
            this.OnPropertyChanged(() => this.TapiFailedMessage);
         }
      }

      public bool DoNotShowTapiInitFailedDialogAgain
      {
         get
         {
            return this.m_DoNotShowTapiInitFailedDialogAgain;
         }
         set
         {
            this.m_DoNotShowTapiInitFailedDialogAgain = value;
            this.OnPropertyChanged(() => this.DoNotShowTapiInitFailedDialogAgain);
         }
      }

      public ICommand ShowTapiInitFailedDialog
      {
         get
         {
            // Each command is created on first read and then cached, so every binding gets the
            // same instance.
            return this.m_ShowTapiInitFailedDialogCommand ??
                   (this.m_ShowTapiInitFailedDialogCommand = new DelegateCommand(() => { this.TapiInitFailedVisible = true; }));
         }
      }

      public ICommand CancelTapiInitFailedDialogCommand
      {
         get
         {
            return this.m_CancelTapiInitFailedDialogCommand ??
                   (this.m_CancelTapiInitFailedDialogCommand = new DelegateCommand(this.CancelTapiInitFailedDialog));
         }
      }

      private void CancelTapiInitFailedDialog()
      {
         this.TapiInitFailedVisible = false;
         // The stored setting is the inverse of the check box: ticking DoNotShow saves
         // ShowTapiInitFailedDialog as false, and leaving it clear saves true.
         CallMonitorManager.Instance.SettingPlugInRepository.UpdateSettings<ApplicationSettingsPlugInSettingModel>(
            model => { model.ShowTapiInitFailedDialog = !this.DoNotShowTapiInitFailedDialogAgain; });
      }

      public ICommand ConfirmTapiInitFailedDialogCommand
      {
         get
         {
            return this.m_ConfirmTapiInitFailedDialogCommand ??
                   (this.m_ConfirmTapiInitFailedDialogCommand = new DelegateCommand(this.ExecuteConfirmTapiInitFailedDialog));
         }
      }

      private void ExecuteConfirmTapiInitFailedDialog()
      {
         // The init request is sent first, so the popup is hidden and the setting saved only after
         // Execute returns. If it throws, the popup stays open.
         CallMonitorManager.Instance.SendTapiInitRequestCommand.Execute(null);
         this.CancelTapiInitFailedDialogCommand.Execute(null);
      }
   }
}

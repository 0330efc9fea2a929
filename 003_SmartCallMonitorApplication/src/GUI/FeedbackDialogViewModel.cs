/*
 * Collects the feedback text, the telephone hardware and the OS version string, and turns them
 * into a mailto URI. That URI is handed to the shell, which opens the user's default mail program
 * with subject and body filled in. The URI is rebuilt from the current property values each time
 * ExecuteCreateEmail runs.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Windows;
using Jam.JamUtilsCore;
using SmartCallMonitorApplication.CallMonitorControl.Helper;
using SmartCallMonitorApplication.Core.Manager;
using SmartCallMonitorApplication.GUI.MainWindow;
using SmartCallMonitorApplication.Properties;
using ApplicationSettingsPlugInSettingModel = SmartCallMonitorApplication.CallMonitorPlugInSetting.General.Application.ApplicationSettingsPlugInSettingModel;
using Jam.Observables;
using SmartCallMonitorApplication.DataAccess;
using Jam.UI.Commands;

namespace SmartCallMonitorApplication.GUI
{
   public class FeedbackDialogViewModel : ObservableObject
   {
      private string m_OperatingSystem;

      public FeedbackDialogViewModel()
      {
         this.OperatingSystem = Environment.OSVersion.VersionString;
         this.WindowWidth = 550;
         this.WindowHeight = 650;

         var mainVm = Application.Current.FindResource("MainWindowViewModel") as MainWindowViewModel;
      }

      public double WindowWidth
      { get; set; }

      public double WindowHeight
      { get; set; }

      public string OperatingSystem
      {
         get
         {
            return this.m_OperatingSystem;
         }
         set
         {
            this.m_OperatingSystem = value;
            this.OnPropertyChanged(() => this.OperatingSystem);
         }
      }

      public string TelephoneHardware
      { get; set; }

      public string FeedbackString
      { get; set; }

      private string MailString
      {
         get
         {
            return "mailto:feedback@vendor.example?subject=" + this.MailSubject + "&body=" + this.MailBody;
         }
      }

      private string MailSubject
      {
         get
         {
            // The subject combines the app name and the short version; for example, App and 1.0
            // give User Feedback App 1.0.
            return "User Feedback " + Properties.Resources.AppName + " " + CoreObject.VersionShort;
         }
      }

      private string MailBody
      {
         get
         {
            var bodyStringBuilder = new StringBuilder();

            // %0A is an encoded line feed, so each label and value lands on its own line in the
            // mail body, with a blank line between sections.
            bodyStringBuilder.Append(Resources.Feedback_TelephoneHardware + "%0A");
            // User text is escaped with EscapeDataString, so a value of A B&C becomes A%20B%26C
            // and cannot split the query. A null field becomes an empty line.
            bodyStringBuilder.Append(Uri.EscapeDataString(this.TelephoneHardware ?? string.Empty) + "%0A%0A");

            bodyStringBuilder.Append(Resources.Feedback_OperatingSystem + "%0A");
            bodyStringBuilder.Append(Uri.EscapeDataString(this.OperatingSystem ?? string.Empty) + "%0A%0A");

            bodyStringBuilder.Append(Resources.Feedback_Comment + "%0A");
            bodyStringBuilder.Append(Uri.EscapeDataString(this.FeedbackString ?? string.Empty));

            // Escaped values no longer contain raw line breaks, so this replacement only affects
            // CRLF pairs inside the resource label texts.
            var mailBody = bodyStringBuilder.ToString().Replace("\r\n", "%0A");
            return mailBody;
         }
      }

      public void ExecuteCreateEmail()
      {
         Process.Start(this.MailString);
      }
   }
}

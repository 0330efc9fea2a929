/*
 * Downloads the update installer to the temp folder and exposes progress and completion flags for
 * the dialog to bind to. ExecuteStartDownload runs DoWork on a BackgroundWorker, which only starts
 * an asynchronous WebClient download. Progress and completion then arrive through the WebClient
 * events. The installer can be launched only after FileDownloadCompleted has set
 * DownloadCompleted, and ExecuteCancelDownload stops both the worker and the client and removes
 * the file on a separate thread.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows;
using Jam.JamUtilsCore;
using Jam.Observables;
using SmartCallMonitorApplication.CallMonitorControl.Helper;
using SmartCallMonitorApplication.GUI.MainWindow;
using SmartCallMonitorApplication.Properties;

namespace SmartCallMonitorApplication.GUI
{
   public class DownloadUpdateDialogViewModel : ObservableObject
   {
      private readonly string m_FilePath;
      private readonly string m_DownloadUrl;
      private readonly BackgroundWorker m_DownloadWorker;
      private WebClient m_WebClient;

      private int m_DownloadedPercentage;
      /// <summary>
      /// DownloadCompleted and DownloadIncomplete are kept as opposites: the constructor sets
      /// Incomplete to true, and only a successful download flips both.
      /// </summary>
      private bool m_DownloadCompleted;
      private bool m_DownloadIncomplete;

      public DownloadUpdateDialogViewModel()
      {
         DownloadIncomplete = true;

         // The installer goes to the user temp folder, named AppName followed by Version. For
         // example, temp path C:\Temp\ with AppName App and Version 1.0 gives C:\Temp\App1.0.exe,
         // so a second download of the same version writes the same file.
         m_FilePath = Path.Combine(Path.GetTempPath(), Resources.AppName + CoreObject.Version + ".exe");
         m_DownloadUrl = Resources.Update_DownloadPath;

         m_DownloadWorker = new BackgroundWorker();
         m_DownloadWorker.WorkerSupportsCancellation = true;
         m_DownloadWorker.DoWork += this.DoWork;

         this.WindowWidth = 520;
         this.WindowHeight = 150;
         var mainVm = Application.Current.FindResource("MainWindowViewModel") as MainWindowViewModel;
      }

      public double WindowWidth
      { get; set; }

      public double WindowHeight
      { get; set; }

      public int DownloadedPercentage
      {
         get
         {
            return this.m_DownloadedPercentage;
         }
         set
         {
            this.m_DownloadedPercentage = value;
            this.OnPropertyChanged(() => this.DownloadedPercentage);
         }
      }

      public bool DownloadCompleted
      {
         get
         {
            return this.m_DownloadCompleted;
         }
         set
         {
            this.m_DownloadCompleted = value;
            this.OnPropertyChanged(() => this.DownloadCompleted);
         }
      }

      public bool DownloadIncomplete
      {
         get
         {
            return this.m_DownloadIncomplete;
         }
         set
         {
            this.m_DownloadIncomplete = value;
            this.OnPropertyChanged(() => this.DownloadIncomplete);
         }
      }

      public void ExecuteCancelDownload()
      {
         if (this.m_DownloadWorker.IsBusy)
            this.m_DownloadWorker.CancelAsync();

         if (this.m_WebClient != null && this.m_WebClient.IsBusy)
            this.m_WebClient.CancelAsync();

         // Deletion runs on its own thread and repeats until the file is gone, because the file
         // may still be held open while the cancelled download winds down. Each failed attempt is
         // logged and retried.
         var thread = new Thread(() =>
         {
            while (File.Exists(this.m_FilePath))
            {
               try
               {
                  File.Delete(this.m_FilePath);
               }
               catch (Exception ex)
               {
                  DebugHelper.WriteLine(ex);
               }
            }
         });
         thread.Start();
      }

      public void ExecuteStartDownload()
      {
         // RunWorkerAsync throws InvalidOperationException if the worker is still busy, so this
         // must not be called again while a previous DoWork is running.
         this.m_DownloadWorker.RunWorkerAsync();
      }

      public void ExecuteCompleteDownload()
      {
         // Before a successful download there is no complete installer at m_FilePath to run.
         if (!this.DownloadCompleted)
            return;

         // run update installer
         Process.Start(this.m_FilePath);
      }

      private void DoWork(object pSender, DoWorkEventArgs pE)
      {
         // A new client is created for each download. DoWork returns as soon as DownloadFileAsync
         // has started, so the worker itself is busy only briefly.
         this.m_WebClient = new WebClient();
         this.m_WebClient.DownloadProgressChanged += this.DownloadProgressChanged;
         this.m_WebClient.DownloadFileCompleted += this.FileDownloadCompleted;

         var address = new Uri(this.m_DownloadUrl);
         this.m_WebClient.DownloadFileAsync(address, this.m_FilePath);
      }

      private void DownloadProgressChanged(object pSender, DownloadProgressChangedEventArgs pArgs)
      {
         // Calculate the download progress in percentages.
         this.DownloadedPercentage = pArgs.ProgressPercentage;
      }

      private void FileDownloadCompleted(object pSender, AsyncCompletedEventArgs pArgs)
      {
         // The client is disposed on every outcome, before the cancelled, failed and successful
         // branches split.
         this.m_WebClient.Dispose();

         // A cancelled download leaves file cleanup to ExecuteCancelDownload and leaves both
         // completion flags unchanged.
         if (pArgs.Cancelled)
            return;

         if (pArgs.Error != null)
         {
            DebugHelper.WriteLine(pArgs.Error);
            try
            {
               if (File.Exists(this.m_FilePath))
                  File.Delete(this.m_FilePath);
            }
            catch (Exception ex)
            {
               DebugHelper.WriteLine(ex);
            }
            this.DownloadedPercentage = 0;
            // The message is copied to a local before the lambda. The MessageBox is queued on the
            // UI dispatcher because this event is not guaranteed to arrive on the UI thread.
            var message = pArgs.Error.Message;
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
               MessageBox.Show(message, Resources.AppName, MessageBoxButton.OK, MessageBoxImage.Error)));
            return;
         }

         // download is completed
         this.DownloadCompleted = true;
         this.DownloadIncomplete = false;
      }
   }
}

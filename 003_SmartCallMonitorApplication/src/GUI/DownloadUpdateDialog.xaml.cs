using System.Windows;
using System.Windows.Controls;


namespace SmartCallMonitorApplication.GUI
{
   /// <summary>
   /// Interaction logic for DownloadUpdateDialog.xaml
   /// </summary>
   public partial class DownloadUpdateDialog : Window
   {
      public DownloadUpdateDialog()
      {
         InitializeComponent();
      }

      /// <summary>
      /// Starts the download once the dialog is shown.
      /// </summary>
      private void DownloadUpdateDialog_OnLoaded(object pSender, RoutedEventArgs pArgs)
      {
         ((DownloadUpdateDialogViewModel)this.DataContext).ExecuteStartDownload();
      }

      /// <summary>
      /// Starts the downloaded installer and closes the dialog.
      /// </summary>
      private void InstallButton_OnClick(object pSender, RoutedEventArgs pArgs)
      {
         ((DownloadUpdateDialogViewModel)this.DataContext).ExecuteCompleteDownload();
         // The dialog closes even when the download is not finished, because
         // ExecuteCompleteDownload then returns without starting anything.
         this.Close();
      }

      /// <summary>
      /// Cancels the download and deletes the partial file.
      /// </summary>
      private void CancelButton_OnClick(object pSender, RoutedEventArgs pArgs)
      {
         ((DownloadUpdateDialogViewModel)this.DataContext).ExecuteCancelDownload();
      }
   }
}

using System.Windows;
using System.Windows.Controls;


namespace SmartCallMonitorApplication.GUI
{
   /// <summary>
   /// Interaction logic for FeedbackDialog.xaml
   /// </summary>
   public partial class FeedbackDialog : Window
   {
      public FeedbackDialog()
      {
         InitializeComponent();
      }

      /// <summary>
      /// Creates the feedback e-mail and closes the dialog.
      /// </summary>
      private void SendMailButton_OnClick(object pSender, RoutedEventArgs pArgs)
      {
         ((FeedbackDialogViewModel)this.DataContext).ExecuteCreateEmail();
         // Closes right after the mailto link is handed to the shell; nothing waits for the mail
         // client.
         this.Close();
      }
   }
}

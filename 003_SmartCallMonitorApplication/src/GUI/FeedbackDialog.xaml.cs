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
   }
}

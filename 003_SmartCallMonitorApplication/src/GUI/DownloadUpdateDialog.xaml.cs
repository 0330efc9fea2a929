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
   }
}

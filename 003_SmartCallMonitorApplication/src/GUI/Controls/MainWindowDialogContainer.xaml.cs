namespace SmartCallMonitorApplication.GUI.Controls
{
   /// <summary>
   /// Interaction logic for MainWindowDialogContainer.xaml
   /// </summary>
   public partial class MainWindowDialogContainer
   {
      public MainWindowDialogContainer()
      {
         // InitializeComponent loads the XAML; named elements stay null until it has run.
         InitializeComponent();
      }
   }
}

/*
 * Shows a message in a ModelessMessageDialogView. The constructor writes the text into the view's
 * MessageTextBlock, and ShowNonModal calls the view's Show.
 */
using System.Windows.Controls;

namespace SmartCallMonitorApplication.GUI { 
    public class ModelessMessageDialog { 
        private readonly ModelessMessageDialogView m_DialogView; 
        public ModelessMessageDialog(string msg) { 
            m_DialogView = new ModelessMessageDialogView();
            
		var messageTextBlock = (TextBlock)(m_DialogView.FindName("MessageTextBlock")); 
            messageTextBlock.Text = msg; 
        } 
        public void ShowNonModal() { 
            m_DialogView.Show(); 
        } 
    } 
}

using System.Linq.Expressions;
using Jam.Observables;

namespace SmartCallMonitorApplication.GUI.PopUp
{
    /// <summary>
    /// Holds the data bound by CustomizableDialog; HideDialog is read back after the dialog closes.
    /// </summary>
    public class CustomizableDialogParams : ObservableObject
    {
        private string m_Message;

        public string Message
        {
            get { return m_Message; }
            set
            {
                m_Message = value;
                // Only Message raises change notification, so only it can be updated while the
                // dialog is open; the other properties must be set before it is shown.
                OnPropertyChanged(() => Message);
            }
        }

        public string Title { get; set; }

        /// <summary>
        /// Flag if option "Hide dialog in the future?" should be visible or not
        /// </summary>
        public bool IsHideDialogVisible { get; set; }

        /// <summary>
        /// Result flag to query for, if the dialog should be hidden in the future
        /// </summary>
        public bool HideDialog { get; set; }
    }
}

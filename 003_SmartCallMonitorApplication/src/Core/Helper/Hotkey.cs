/*
 * Holds a serializable pairing of a key gesture text and a numeric id, and formats both for
 * display.
 */
using System.Text;

namespace SmartCallMonitorApplication.Core.Helper
{
    /// <summary>
    ///     Saves a Hotkey for shortcuts
    /// </summary>
    [System.Serializable]
    public class Hotkey
    {
        private string m_KeyGesture;

        public Hotkey()
        {
        }

        public Hotkey(string pKeyGestrue, int pId)
        {
            KeyGestureString = pKeyGestrue;
            Id = pId;
        }

        public string KeyGestureString
        {
            // A null gesture is replaced by "None" on read and kept, so the getter never returns
            // null.
            get { return m_KeyGesture ?? (m_KeyGesture = "None"); }
            set { m_KeyGesture = value; }
        }

        public int Id { get; set; }

        /// <summary>
        /// For gesture "Ctrl+F1" and id 3 this gives "Hotkey combination: Ctrl+F1 - HotkeyId: 3".
        /// </summary>
        public override string ToString()
        {
            StringBuilder fSb = new StringBuilder();
            fSb.Append("Hotkey combination: ");
            fSb.Append(KeyGestureString);
            fSb.Append(" - ");
            fSb.Append("HotkeyId: ");
            fSb.Append(Id);
            return fSb.ToString();
        }
    }
}

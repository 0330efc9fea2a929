/*
 * Holds the pop-up and sound options of a journal plug-in as an XML-serializable model. Each
 * public property wraps a private field, stores the value on every assignment and then calls the
 * base OnPropertyChanged with a lambda naming that property. XmlSerializer fills these properties
 * through the same setters when settings are loaded, so loading makes these calls too.
 */
using System.Xml.Serialization;
using Jam.Utils;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.Journal.PopUpAndSound;

namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.Journal.PopUpAndSound
{
    [XmlType( "PopUpAndSoundPlugInSettingModel" )]
    public class PopUpAndSoundPlugInSettingModel : JournalPlugInSettingModelBase, IPopUpAndSoundPlugInSetting
    {
        private bool m_Popup_Enabled;
        /// <summary>
        /// Stored as given with no range check; a model that was never loaded keeps the int default
        /// of 0.
        /// </summary>
        private int m_Popup_ShowingInterval;
        private bool m_Sound_PlaySystemSoundOnIncomingCall_Enabled;
        private bool m_Sound_MuteSystemSoundOnCalls_Enabled;

        public bool PopUp_Enabled
        {
            get
            {
                return m_Popup_Enabled;
            }
            set
            {
                m_Popup_Enabled = value;
                // Called after the field is written, so a listener that reads the property gets
                // the new value; the call is made even when the value is unchanged.
                OnPropertyChanged( () => this.PopUp_Enabled );
            }
        }

        public int PopUp_ShowingInterval
        {
            get
            {
                return m_Popup_ShowingInterval;
            }
            set
            {
                m_Popup_ShowingInterval = value;
                OnPropertyChanged( () => this.PopUp_ShowingInterval );
            }
        }

        public bool Sound_PlaySystemSoundOnIncomingCall_Enabled
        {
            get
            {
                return m_Sound_PlaySystemSoundOnIncomingCall_Enabled;
            }
            set
            {
                m_Sound_PlaySystemSoundOnIncomingCall_Enabled = value;
                OnPropertyChanged( () => this.Sound_PlaySystemSoundOnIncomingCall_Enabled );
            }
        }

        public bool Sound_MuteSystemSoundOnCalls_Enabled
        {
            get
            {
                return m_Sound_MuteSystemSoundOnCalls_Enabled;
            }
            set
            {
                m_Sound_MuteSystemSoundOnCalls_Enabled = value;
                OnPropertyChanged( () => this.Sound_MuteSystemSoundOnCalls_Enabled );
            }
        }
    }
}

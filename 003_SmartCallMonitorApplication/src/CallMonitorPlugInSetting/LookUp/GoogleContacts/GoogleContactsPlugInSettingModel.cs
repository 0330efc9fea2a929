/*
 * Holds the Google contacts lookup settings: the token pair, an authorization flag and an import
 * flag, each of which calls OnPropertyChanged when assigned.
 */
using System.Linq.Expressions;
using System.Xml.Serialization;

namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.LookUp.GoogleContacts
{
    [XmlType( "GoogleContactsPlugInSettingModel" )]
    public class GoogleContactsPlugInSettingModel : LookUpPlugInSettingModelBase, IGoogleContactsPlugInSetting
    {
        private GoogleAuthParameters m_GoogleParameters;
        /// <summary>
        /// Stored apart from the tokens, and nothing in this class sets it when GoogleParameters
        /// changes, so the two have to be kept in step from outside.
        /// </summary>
        private bool m_IsAccessAuthorized;
        private bool m_ImportContactsToInternal;

        public GoogleAuthParameters GoogleParameters
        {
            get
            {
                return m_GoogleParameters;
            }
            set
            {
                m_GoogleParameters = value;
                // Called only when the GoogleAuthParameters reference is replaced; changing
                // AccessToken or RefreshToken on the same object raises nothing, because those are
                // plain auto-properties.
                OnPropertyChanged( () => this.GoogleParameters );
            }
        }

        public bool IsAccessAuthorized
        {
            get
            {
                return m_IsAccessAuthorized;
            }
            set
            {
                m_IsAccessAuthorized = value;
                OnPropertyChanged( () => this.IsAccessAuthorized );
            }
        }

        public bool ImportContactsToInternal
        {
            get
            {
                return m_ImportContactsToInternal;
            }
            set
            {
                m_ImportContactsToInternal = value;
                OnPropertyChanged( () => this.ImportContactsToInternal );
            }
        }
    }
}

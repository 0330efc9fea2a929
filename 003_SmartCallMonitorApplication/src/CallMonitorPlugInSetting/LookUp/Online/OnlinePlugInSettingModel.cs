/*
 * Holds the settings of an online lookup plug-in: an international prefix, a URL, a timeout and
 * one pattern string per named field (first and last name, street, company, city code and name,
 * phone region and local part, address). Every property except the description wraps a private
 * field and, after storing the value, calls OnPropertyChanged with a lambda naming itself,
 * including when XmlSerializer sets it on load. No value is validated or transformed here: strings
 * start null and the timeout starts at 0.
 */
using Jam.UI;
using Jam.Utils;
using System.Windows.Controls;
using System.Xml.Serialization;

namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.LookUp.Online
{
    [XmlType( "OnlinePlugInSettingModel" )]
    public class OnlinePlugInSettingModel : LookUpPlugInSettingModelBase, IOnlinePlugInSetting
    {
        /// <summary>
        /// Free text; this class neither adds nor strips characters, so the stored form is exactly
        /// what was assigned.
        /// </summary>
        private string m_Plugin_Online_InternationalPrefix;
        private string m_Plugin_Online_Url;
        /// <summary>
        /// A decimal with no unit given here; XmlSerializer writes it in invariant-culture form, so
        /// a value such as 2.5 is saved as 2.5 whatever the user's locale.
        /// </summary>
        private decimal m_Plugin_Online_Timeout;
        /// <summary>
        /// The nine pattern fields are independent of one another; a null pattern is left out of
        /// the saved XML and comes back null on load.
        /// </summary>
        private string m_Plugin_Online_Pattern_FirstName;
        private string m_Plugin_Online_Pattern_LastName;
        private string m_Plugin_Online_Pattern_Street;
        private string m_Plugin_Online_Pattern_Company;
        private string m_Plugin_Online_Pattern_CityRegionCode;
        private string m_Plugin_Online_Pattern_CityName;
        private string m_Plugin_Online_Pattern_PhoneRegion;
        private string m_Plugin_Online_Pattern_PhoneLocal;
        private string m_Plugin_Online_Pattern_Address;

        /// <summary>
        /// Because of XmlAttribute, this value is written as an attribute of the model's element,
        /// not as a child element. As an auto-property it raises no change notification, so a bound
        /// view is not told when code sets it.
        /// </summary>
        [XmlAttribute]
        public string OnlinePlugInSettingSpecificDescription { get; set; }
        
        public string Plugin_Online_InternationalPrefix
        {
            get
            {
                return m_Plugin_Online_InternationalPrefix;
            }
            set
            {
                m_Plugin_Online_InternationalPrefix = value;
                OnPropertyChanged( () => this.Plugin_Online_InternationalPrefix );
            }
        }

        public string Plugin_Online_Url
        {
            get
            {
                return m_Plugin_Online_Url;
            }
            set
            {
                m_Plugin_Online_Url = value;
                // The notification comes after the assignment, so a handler that reads
                // Plugin_Online_Url gets the new address.
                OnPropertyChanged( () => this.Plugin_Online_Url );
            }
        }

        public decimal Plugin_Online_Timeout
        {
            get
            {
                return m_Plugin_Online_Timeout;
            }
            set
            {
                m_Plugin_Online_Timeout = value;
                // Any decimal is accepted, including 0 and negative values; this setter passes
                // them through unchanged.
                OnPropertyChanged( () => this.Plugin_Online_Timeout );
            }
        }

        public string Plugin_Online_Pattern_FirstName
        {
            get
            {
                return m_Plugin_Online_Pattern_FirstName;
            }
            set
            {
                m_Plugin_Online_Pattern_FirstName = value;
                OnPropertyChanged( () => this.Plugin_Online_Pattern_FirstName );
            }
        }

        public string Plugin_Online_Pattern_LastName
        {
            get
            {
                return m_Plugin_Online_Pattern_LastName;
            }
            set
            {
                m_Plugin_Online_Pattern_LastName = value;
                OnPropertyChanged( () => this.Plugin_Online_Pattern_LastName );
            }
        }

        public string Plugin_Online_Pattern_Street
        {
            get
            {
                return m_Plugin_Online_Pattern_Street;
            }
            set
            {
                m_Plugin_Online_Pattern_Street = value;
                OnPropertyChanged( () => this.Plugin_Online_Pattern_Street );
            }
        }

        public string Plugin_Online_Pattern_Company
        {
            get
            {
                return m_Plugin_Online_Pattern_Company;
            }
            set
            {
                m_Plugin_Online_Pattern_Company = value;
                OnPropertyChanged( () => this.Plugin_Online_Pattern_Company );
            }
        }

        public string Plugin_Online_Pattern_CityRegionCode
        {
            get
            {
                return m_Plugin_Online_Pattern_CityRegionCode;
            }
            set
            {
                m_Plugin_Online_Pattern_CityRegionCode = value;
                OnPropertyChanged( () => this.Plugin_Online_Pattern_CityRegionCode );
            }
        }

        public string Plugin_Online_Pattern_CityName
        {
            get
            {
                return m_Plugin_Online_Pattern_CityName;
            }
            set
            {
                m_Plugin_Online_Pattern_CityName = value;
                OnPropertyChanged( () => this.Plugin_Online_Pattern_CityName );
            }
        }

        public string Plugin_Online_Pattern_PhoneRegion
        {
            get
            {
                return m_Plugin_Online_Pattern_PhoneRegion;
            }
            set
            {
                m_Plugin_Online_Pattern_PhoneRegion = value;
                OnPropertyChanged( () => this.Plugin_Online_Pattern_PhoneRegion );
            }
        }

        public string Plugin_Online_Pattern_PhoneLocal
        {
            get
            {
                return m_Plugin_Online_Pattern_PhoneLocal;
            }
            set
            {
                m_Plugin_Online_Pattern_PhoneLocal = value;
                OnPropertyChanged( () => this.Plugin_Online_Pattern_PhoneLocal );
            }
        }

        public string Plugin_Online_Pattern_Address
        {
            get
            {
                return m_Plugin_Online_Pattern_Address;
            }
            set
            {
                m_Plugin_Online_Pattern_Address = value;
                OnPropertyChanged( () => this.Plugin_Online_Pattern_Address );
            }
        }
    }
}

/*
 * Carries an access token string and a refresh token string, which XmlSerializer writes as child
 * elements because they are public read/write properties.
 */
using System;
using System.Linq.Expressions;

namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.LookUp.GoogleContacts
{
    /// <summary>
    /// Setting Parameters for Google
    /// </summary>
    [Serializable()]
    public class GoogleAuthParameters
    {
        public String AccessToken { get; set; }

        public String RefreshToken { get; set; }
    }
}

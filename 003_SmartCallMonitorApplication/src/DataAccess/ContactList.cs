using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using SmartCallMonitorApplication.Models;

namespace SmartCallMonitorApplication.DataAccess
{
    /// <summary>
    /// The stored contacts: the list of contacts kept between runs.
    /// </summary>
    [Serializable]
    [XmlRoot("Contacts")]
    public class ContactList : List<Contact>
    {
    }
}

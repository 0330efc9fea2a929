using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using SmartCallMonitorApplication.Models;

namespace SmartCallMonitorApplication.DataAccess
{
    /// <summary>
    /// The stored journal: the list of calls kept between runs.
    /// </summary>
    [Serializable]
    [XmlRoot("Calls")]
    public class CallList : List<Call>
    {
    }
}

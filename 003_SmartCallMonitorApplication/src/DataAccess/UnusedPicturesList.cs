using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace SmartCallMonitorApplication.DataAccess
{
    /// <summary>
    /// Represents a list of Pictures that are no longer used by this program.
    /// </summary>
    [Serializable]
    [XmlRoot("UnusedPictures")]
    [XmlInclude(typeof(String))]
    public class UnusedPicturesList : List<string>
    {
    }
}

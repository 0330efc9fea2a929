/*
 * Adds no members; it only gives this journal plug-in's settings their own type and XML type name
 * for serialization.
 */
using Jam.UI;
using System.Xml.Serialization;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.Journal.WriteInAddressbook;

namespace SmartCallMonitorApplication.CallMonitorPlugInSetting.Journal.WriteInAddressbook
{
    [XmlType( "WriteInAddressbookPlugInSettingModel" )]
    public class WriteInAddressbookPlugInSettingModel : JournalPlugInSettingModelBase, IWriteInSettingAddressbookPlugInSetting
    {
    }
}

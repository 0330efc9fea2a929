using System;
using System.Xml.Serialization;
using SmartCallMonitorApplication.Core.Settings;
using System.Linq;
using System.Reflection;

namespace SmartCallMonitorApplication.CallMonitorPlugInSetting
{
    /// <summary>
    /// the model base class for all plugin settings
    /// <remarks>As this class is used in the ObservableCollection that is serialized, it must either
    /// implement IXmlSerializable or declare known types, see
    /// http://stackoverflow.com/questions/8118382/can-i-serialize-derived-classes-with-xmlserializer
    /// The serializer can then deserialize it.
    /// Ok, next problem: Using XmlElement, which is needed in the plugins, as a type in XmlSerializer 
    /// raises the error "XmlElement" with XmlRoot attribute ... , see 
    /// http://stackoverflow.com/questions/757323/what-makes-the-strongly-typed-xmlelement-types-in-this-generated-class-file-a-p
    /// and http://stackoverflow.com/questions/7716918/how-do-you-serialize-an-xmlelement-object-as-part-of-your-regular-class
    /// </remarks>
    /// </summary>
    [Serializable]
    [XmlType("CallMonitorPlugInSettingModelBase")]
    public class CallMonitorPlugInSettingModelBase : Jam.Observables.ObservableObject, ICallMonitorPlugInSettingBase
    {
        /// <summary>
        /// decription of the plugin that is shown in the plugin list
        /// Must be set to each created plugin setting class individually.
        /// Do NOT set it in the default constructor as the deserializer uses this constructor and overwrites
        /// the value that has been deserialized from the data file
        /// </summary>
        [IgnoreSettingsChange("ListDescription")]
        public string ListDescription { get; set; }

        /// <summary>
        ///
        /// Version of the model which is present in the data file.
        /// </summary>
        [IgnoreSettingsChange("Version")]
        public string Version { get; set; }

        /// <summary>
        /// view model of this model
        /// Must be set to each created plugin setting class individually.
        /// Do NOT set it in the default constructor as the deserializer uses this constructor and overwrites
        /// the value that has been deserialized from the data file
        /// </summary>
        [IgnoreSettingsChange("ViewModel")]
        [XmlIgnore] // cannot be serialized
        public CallMonitorPlugInSettingViewModelBase ViewModel { get; set; }

        private bool m_IsPlugInSettingActivated;
        /// <summary>
        /// is plugin activated?
        /// </summary>
        public bool IsPlugInSettingActivated 
        {
            get { return m_IsPlugInSettingActivated; }
            set { m_IsPlugInSettingActivated = value; }
        }

        /// <summary>
        /// Compare values (if reference is not the same) of the public properties of the setting
        /// to check whether two settings are different or not
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // A null argument or any object that is not a settings model counts as different.
            var settingModel = obj as CallMonitorPlugInSettingModelBase;

            if (settingModel == null || settingModel.GetType() != GetType())
            {
                return false;
            }

            // The properties come from the argument's runtime type. Each one is then read from
            // both objects, so both should be the same model type.
            foreach (var property in settingModel.GetType().GetProperties())
            {
                // Properties marked with IgnoreSettingsChange, such as ListDescription, Version
                // and ViewModel, never make two settings differ.
                if(IgnoreSettingsChangeAttribute.IgnoreSettingsList.Contains(property.Name))
                {
                    continue;
                }

                var localValue = property.GetValue(this, null);
                var comperValue = property.GetValue(settingModel, null);

                // A property that is null on this instance is skipped. So null here against any
                // value on the other side does not count as a difference.
                if (localValue == null)
                {
                    continue;
                }

                // This uses the value's own Equals. Reference-type properties without value
                // equality only match when they are the same instance.
                if (!localValue.Equals(comperValue))
                {
                    return false;
                }
            }

            // This is reached when every compared property matched, or when there was nothing left
            // to compare.
            return true;
        }

        /// <summary>
        /// for removing compiler warning
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // This keeps the inherited hash code and does not use the property values that Equals
            // compares.
            return base.GetHashCode();
        }
    }
}

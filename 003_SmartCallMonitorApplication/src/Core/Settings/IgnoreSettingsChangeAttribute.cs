using System;
using System.Collections.Generic;

namespace SmartCallMonitorApplication.Core.Settings
{
    // Add this Attribute To a Property of type ObservableBase to Ignore
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class IgnoreSettingsChangeAttribute : System.Attribute
    {
        #region Static Fields

        // Settings of Properties, that should not trigger a Settings Change Event
        public static List<string> IgnoreSettingsList = new List<string>();

        #endregion Static Fields

        #region Constructors

        /// <summary>
        /// Attribute constructors run only when the attribute is fetched through reflection, so
        /// names reach the shared list lazily. Duplicate names are added once.
        /// </summary>
        public IgnoreSettingsChangeAttribute(string PropertyName)
        {
            if (!IgnoreSettingsList.Contains(PropertyName))
                IgnoreSettingsList.Add(PropertyName);
        }

        #endregion Constructors
    }
}

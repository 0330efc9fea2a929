using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Jam.Configuration;
using SmartCallMonitorApplication.CallMonitorControl;
using SmartCallMonitorApplication.CallMonitorPlugInSetting;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.Action;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.General;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.Journal;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.Journal.OutlookJournal;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.Journal.TextFile;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.Journal.WriteInAddressbook;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.LookUp;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.LookUp.Database;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.LookUp.GoogleContacts;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.LookUp.NoLookUp;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.LookUp.Online;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.LookUp.OutlookContacts;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.MissedCalls;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.MissedCalls.OutlookTask;
using SmartCallMonitorApplication.CallMonitorPlugInSetting.MissedCalls.SendMail;
using SmartCallMonitorApplication.Models;

namespace SmartCallMonitorApplication.Core.Settings
{
    /// <summary>
    /// Converts the files of the previous program version on the first start: the journal
    /// (journal.xml), the contacts (contacts.xml), the journal and lookup plug-ins
    /// (journal_plugins.xml, lookup_plugins.xml) and the other settings (config.settings).
    /// The old journal, contacts and plug-in files are XML lists with one element per item, named
    /// after the item's class, whose child elements hold the item's properties. Values are carried
    /// over by name; old values that fit no property of the new classes are left out.
    /// </summary>
    public static class SettingsConverter
    {
        #region Constants

        /// <summary>
        /// Namespaces of the program that hold the journal and lookup plug-in classes.
        /// </summary>
        private static readonly string[] cPlugInNamespaces =
        {
            "SmartCallMonitorApplication.CallMonitorControl.CallPluginJournal.",
            "CallMonitorControl.CallPluginJournal.",
            "SmartCallMonitorApplication.CallMonitorControl.CallPluginLookup.",
            "CallMonitorControl.CallPluginLookup."
        };

        /// <summary>
        /// Plug-in property whose old value becomes the on/off switch of the plug-in's settings.
        /// </summary>
        private const string cEnabledProperty = "Enabled";

        #endregion

        #region Journal and contacts

        /// <summary>
        /// Reads the contacts of the old contacts file.
        /// </summary>
        /// <param name="pFilePath">Path of the old contacts.xml.</param>
        /// <returns>The contacts, in the order of the file.</returns>
        public static IEnumerable<Contact> ConvertOldContacts(string pFilePath)
        {
            List<Contact> contacts = new List<Contact>();

            foreach (XElement item in ReadOldItems(pFilePath))
            {
                Contact contact = new Contact();

                ReadProperties(contact, item);
                // Names of the contact data (numbers, addresses, e-mails) may also stand directly
                // on the old contact.
                ReadProperties(contact.ContactData, item);

                contacts.Add(contact);
            }

            return contacts;
        }

        /// <summary>
        /// Reads the calls of the old journal file.
        /// </summary>
        /// <param name="pFilePath">Path of the old journal.xml.</param>
        /// <returns>The calls, in the order of the file.</returns>
        public static IEnumerable<Call> ConvertOldCalls(string pFilePath)
        {
            List<Call> calls = new List<Call>();

            foreach (XElement item in ReadOldItems(pFilePath))
            {
                Call call = new Call();

                ReadProperties(call, item);
                // Names of the call information (numbers, times, state) may also stand directly on
                // the old call.
                ReadProperties(call.CallInfo, item);
                // A stored call keeps no transient state.
                call.Flags.Clear();

                calls.Add(call);
            }

            return calls;
        }

        #endregion

        #region Plug-in settings

        /// <summary>
        /// Merges the old journal plug-in list into the stored journal and missed-calls plug-in
        /// settings, and saves them.
        /// </summary>
        /// <param name="pFilePath">Path of the old journal_plugins.xml.</param>
        /// <param name="pRepository">The plug-in settings.</param>
        public static void ConvertJournalSettings(string pFilePath, SettingPlugInRepository pRepository)
        {
            foreach (XElement plugIn in ReadOldItems(pFilePath))
            {
                switch (plugIn.Name.LocalName)
                {
                    case "TextCallJournal":
                        MigratePlugIn(plugIn, FindModel(pRepository.JournalPlugInSettingListRef, typeof(TextFilePlugInSettingModel)),
                                      "FileName", "TextFile_Path", "Content", "TextFile_Row");
                        break;
                    case "OutlookJournal":
                        MigratePlugIn(plugIn, FindModel(pRepository.JournalPlugInSettingListRef, typeof(OutlookJournalPlugInSettingModel)));
                        break;
                    case "AddContactBookJournal":
                        MigratePlugIn(plugIn, FindModel(pRepository.JournalPlugInSettingListRef, typeof(WriteInAddressbookPlugInSettingModel)));
                        break;
                    case "OutlookTaskOnMissedCalls":
                        MigratePlugIn(plugIn, FindModel(pRepository.MissedCallsPlugInSettingListRef, typeof(OutlookTaskPlugInSettingModel)));
                        break;
                    case "SendMailOnMissedCallJournal":
                        MigratePlugIn(plugIn, FindModel(pRepository.MissedCallsPlugInSettingListRef, typeof(SendMailPlugInSettingModel)));
                        break;
                }
            }

            SavePlugInSettings();
        }

        /// <summary>
        /// Merges the old lookup plug-in list into the stored lookup plug-in settings, and saves
        /// them. An online lookup is matched by its service name.
        /// </summary>
        /// <param name="pFilePath">Path of the old lookup_plugins.xml.</param>
        /// <param name="pRepository">The plug-in settings.</param>
        public static void ConvertLookupSettings(string pFilePath, SettingPlugInRepository pRepository)
        {
            foreach (XElement plugIn in ReadOldItems(pFilePath))
            {
                switch (plugIn.Name.LocalName)
                {
                    case "LookupStopLookup":
                        MigratePlugIn(plugIn, FindModel(pRepository.LookupPlugInSettingListRef, typeof(NoLookUpPlugInSettingModel)));
                        break;
                    case "LookupOutlook":
                        MigratePlugIn(plugIn, FindModel(pRepository.LookupPlugInSettingListRef, typeof(OutlookContactsPlugInSettingModel)));
                        break;
                    case "LookupGoogleContacts":
                        MigratePlugIn(plugIn, FindModel(pRepository.LookupPlugInSettingListRef, typeof(GoogleContactsPlugInSettingModel)));
                        break;
                    case "LookupDatabase":
                        MigratePlugIn(plugIn, FindModel(pRepository.LookupPlugInSettingListRef, typeof(DatabasePlugInSettingModel)));
                        break;
                    case "LookupOnline":
                        string serviceName = (string)plugIn.Element("ServiceName");

                        MigratePlugIn(plugIn, pRepository.LookupPlugInSettingListRef.OfType<OnlinePlugInSettingModel>()
                                                  .FirstOrDefault(model => model.OnlinePlugInSettingSpecificDescription == serviceName));
                        break;
                }
            }

            SavePlugInSettings();
        }

        /// <summary>
        /// Carries the values of the old settings file over to the plug-in settings that have a
        /// setting of the same name (e.g. Main_RunInSystemTray, Common_PhonePrefix), and saves
        /// them. The old file has the format of the XML settings files.
        /// </summary>
        /// <param name="pFilePath">Path of the old config.settings.</param>
        /// <param name="pRepository">The plug-in settings.</param>
        public static void ConvertMiscSettings(string pFilePath, SettingPlugInRepository pRepository)
        {
            List<CallMonitorPlugInSettingModelBase> models = new List<CallMonitorPlugInSettingModelBase>();
            // A rooted file name makes the provider read exactly the given file.
            XmlFileSettingsProviderEx provider = new XmlFileSettingsProviderEx { SettingsFileName = pFilePath };
            SettingsPropertyCollection properties = new SettingsPropertyCollection();

            models.AddRange(pRepository.GeneralPlugInSettingListRef);
            models.AddRange(pRepository.JournalPlugInSettingListRef);
            models.AddRange(pRepository.ActionPlugInSettingListRef);
            models.AddRange(pRepository.LookupPlugInSettingListRef);
            models.AddRange(pRepository.MissedCallsPlugInSettingListRef);

            provider.Initialize(null, null);

            // Only the settings a plug-in declares itself; the common ones (activation, list
            // description, version) belong to the new version.
            foreach (PropertyInfo property in models.SelectMany(model => model.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)))
            {
                if (property.CanWrite && property.GetSetMethod() != null && properties[property.Name] == null)
                {
                    properties.Add(CreateSettingsProperty(property, provider));
                }
            }

            foreach (SettingsPropertyValue value in provider.GetPropertyValues(new SettingsContext(), properties))
            {
                // Reading PropertyValue deserializes the old text; a value that did not fit falls
                // back to the default and is left out.
                if (value.SerializedValue == null || value.PropertyValue == null || value.UsingDefaultValue)
                {
                    continue;
                }

                foreach (CallMonitorPlugInSettingModelBase model in models)
                {
                    PropertyInfo property = model.GetType().GetProperty(value.Name, BindingFlags.Public | BindingFlags.Instance);

                    if (property != null && property.CanWrite && property.PropertyType.IsInstanceOfType(value.PropertyValue))
                    {
                        property.SetValue(model, value.PropertyValue, null);
                    }
                }
            }

            SavePlugInSettings();
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Returns the item elements of an old list file (the children of its root element).
        /// </summary>
        private static IEnumerable<XElement> ReadOldItems(string pFilePath)
        {
            return XDocument.Load(pFilePath).Root.Elements().ToList();
        }

        /// <summary>
        /// Returns the first model of the given type in a plug-in settings list, or null.
        /// </summary>
        private static CallMonitorPlugInSettingModelBase FindModel(IEnumerable<CallMonitorPlugInSettingModelBase> pModels, Type pModelType)
        {
            return pModels.FirstOrDefault(model => model.GetType() == pModelType);
        }

        /// <summary>
        /// Copies the values of an old plug-in onto its settings model. Only the properties that
        /// the program's plug-in class of the same name marks with MigrateSettings(Migrate) are
        /// carried over: Enabled becomes the activation of the plug-in, the others go to the model
        /// property named in pPropertyMap (pairs of plug-in and model property names). Properties
        /// without a counterpart in the new settings are left out.
        /// </summary>
        /// <param name="pOldPlugIn">Element of the old plug-in.</param>
        /// <param name="pModel">The settings model; nothing happens when it is null.</param>
        /// <param name="pPropertyMap">Plug-in property name, model property name, ...</param>
        private static void MigratePlugIn(XElement pOldPlugIn, CallMonitorPlugInSettingModelBase pModel, params string[] pPropertyMap)
        {
            Type plugInType = cPlugInNamespaces.Select(nameSpace => typeof(SettingsConverter).Assembly.GetType(nameSpace + pOldPlugIn.Name.LocalName))
                                               .FirstOrDefault(type => type != null);

            if (pModel == null || plugInType == null)
            {
                return;
            }

            foreach (PropertyInfo plugInProperty in plugInType.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                MigrateSettingsAttribute migrate = (MigrateSettingsAttribute)Attribute.GetCustomAttribute(plugInProperty, typeof(MigrateSettingsAttribute));
                XElement oldValue = pOldPlugIn.Element(plugInProperty.Name);
                string modelPropertyName = null;

                if (migrate == null || migrate.HowToMigrate != MigrationBehaviour.Migrate || oldValue == null)
                {
                    continue;
                }

                if (plugInProperty.Name == cEnabledProperty)
                {
                    modelPropertyName = "IsPlugInSettingActivated";
                }

                for (int i = 0; i + 1 < pPropertyMap.Length; i += 2)
                {
                    if (pPropertyMap[i] == plugInProperty.Name)
                    {
                        modelPropertyName = pPropertyMap[i + 1];
                    }
                }

                if (modelPropertyName != null)
                {
                    PropertyInfo modelProperty = pModel.GetType().GetProperty(modelPropertyName);
                    object value = ReadValue(modelProperty.PropertyType, oldValue, null);

                    if (value != null)
                    {
                        modelProperty.SetValue(pModel, value, null);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the public properties of pTarget from the child elements of the same name
        /// (case-insensitive). Child elements without a matching property are skipped.
        /// </summary>
        private static void ReadProperties(object pTarget, XElement pElement)
        {
            foreach (XElement child in pElement.Elements())
            {
                PropertyInfo property = pTarget.GetType().GetProperty(child.Name.LocalName, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);

                if (property == null || property.GetIndexParameters().Length > 0 || property.GetGetMethod() == null)
                {
                    continue;
                }

                object current = property.GetValue(pTarget, null);
                object value = ReadValue(property.PropertyType, child, current);

                // Objects and lists already set on the target are filled in place.
                if (value != null && property.CanWrite && property.GetSetMethod() != null && value != current)
                {
                    property.SetValue(pTarget, value, null);
                }
            }
        }

        /// <summary>
        /// Reads a value of the given type from an element: text for simple types, child elements
        /// for lists (one per item) and for objects (one per property). Returns null when the text
        /// does not fit the type.
        /// </summary>
        /// <param name="pType">Type of the value.</param>
        /// <param name="pElement">Element holding the value.</param>
        /// <param name="pCurrent">The current value, filled in place for objects and lists; may be null.</param>
        private static object ReadValue(Type pType, XElement pElement, object pCurrent)
        {
            TypeConverter converter = TypeDescriptor.GetConverter(pType);

            if (pType.IsEnum)
            {
                // Flag values are written as names separated by spaces.
                try
                {
                    return Enum.Parse(pType, pElement.Value.Trim().Replace(' ', ','), true);
                }
                catch (ArgumentException)
                {
                    return null;
                }
            }

            if (pType == typeof(string) || pType.IsPrimitive || pType == typeof(decimal) || pType == typeof(DateTime))
            {
                try
                {
                    return converter.ConvertFromInvariantString(pElement.Value.Trim());
                }
                catch (Exception)
                {
                    return null;
                }
            }

            if (typeof(IList).IsAssignableFrom(pType) && pType.IsGenericType)
            {
                Type itemType = pType.GetGenericArguments()[0];
                IList list = (IList)(pCurrent ?? Activator.CreateInstance(pType));

                list.Clear();

                foreach (XElement itemElement in pElement.Elements())
                {
                    object item = ReadValue(itemType, itemElement, null);

                    if (item != null)
                    {
                        list.Add(item);
                    }
                }

                return list;
            }

            if (pType.IsClass && pType.GetConstructor(Type.EmptyTypes) != null)
            {
                object value = pCurrent ?? Activator.CreateInstance(pType);

                ReadProperties(value, pElement);

                return value;
            }

            return null;
        }

        /// <summary>
        /// Describes a plug-in setting for the settings provider, serialized like the settings
        /// classes do: as text when the type converts to and from text, otherwise as XML.
        /// </summary>
        private static SettingsProperty CreateSettingsProperty(PropertyInfo pProperty, SettingsProvider pProvider)
        {
            TypeConverter converter = TypeDescriptor.GetConverter(pProperty.PropertyType);
            bool asString = converter.CanConvertTo(typeof(string)) && converter.CanConvertFrom(typeof(string));

            return new SettingsProperty(pProperty.Name, pProperty.PropertyType, pProvider, false, null,
                                        asString ? SettingsSerializeAs.String : SettingsSerializeAs.Xml,
                                        new SettingsAttributeDictionary(), false, false);
        }

        /// <summary>
        /// Saves the five plug-in settings stores.
        /// </summary>
        private static void SavePlugInSettings()
        {
            GeneralPlugInSettings.Default.Save();
            JournalPlugInSettings.Default.Save();
            ActionPlugInSettings.Default.Save();
            LookupPlugInSettings.Default.Save();
            MissedCallsPlugInSetting.Default.Save();
        }

        #endregion
    }
}

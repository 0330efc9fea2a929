using System;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Jam.IO;

namespace Jam.Configuration
{
    /// <summary>
    /// Keeps settings in an XML file of the product folder (&lt;ApplicationData&gt;\JAM Software\&lt;product&gt;).
    /// Derived classes name the file in <see cref="SettingsFileName"/>. Each setting is stored in its
    /// serialized form (text or XML); a setting missing from the file takes its default value.
    /// </summary>
    public class XmlFileSettingsProviderEx : SettingsProvider
    {
        #region constants

        /// <summary>
        /// Root element of the file.
        /// </summary>
        private const string cRootElement = "settings";

        /// <summary>
        /// Element of one setting.
        /// </summary>
        private const string cSettingElement = "setting";

        /// <summary>
        /// Attribute with the setting's name.
        /// </summary>
        private const string cNameAttribute = "name";

        /// <summary>
        /// Attribute marking a Base64-encoded binary value.
        /// </summary>
        private const string cBinaryAttribute = "binary";

        #endregion

        #region fields

        /// <summary>
        /// Guards reading and writing the file.
        /// </summary>
        private static readonly object m_FileLock = new object();

        #endregion

        #region properties

        /// <summary>
        /// Name of the settings file in the product folder.
        /// </summary>
        public string SettingsFileName { get; set; }

        /// <summary>
        /// The application the settings belong to.
        /// </summary>
        public override string ApplicationName { get; set; }

        /// <summary>
        /// Full path of the settings file.
        /// </summary>
        private string SettingsFilePath
        {
            get
            {
                return Path.Combine(Paths.GetProductPath(Environment.SpecialFolder.ApplicationData), String.IsNullOrEmpty(SettingsFileName) ? GetType().Name + ".xml" : SettingsFileName);
            }
        }

        #endregion

        #region methods

        /// <summary>
        /// Initializes the provider; the settings classes pass no name, so the type name is used.
        /// </summary>
        /// <param name="pName">Name of the provider, or null.</param>
        /// <param name="pConfig">Configuration values, or null.</param>
        public override void Initialize(string pName, NameValueCollection pConfig)
        {
            if (String.IsNullOrEmpty(ApplicationName))
                ApplicationName = Paths.GetDefaultProductName();

            base.Initialize(String.IsNullOrEmpty(pName) ? GetType().Name : pName, pConfig);
        }

        /// <summary>
        /// Reads the values of the settings from the file.
        /// </summary>
        /// <param name="pContext">The settings context.</param>
        /// <param name="pProperties">The settings to read.</param>
        /// <returns>Their values.</returns>
        public override SettingsPropertyValueCollection GetPropertyValues(SettingsContext pContext, SettingsPropertyCollection pProperties)
        {
            SettingsPropertyValueCollection lValues = new SettingsPropertyValueCollection();
            XElement lRoot = Load();

            foreach (SettingsProperty lProperty in pProperties)
            {
                SettingsPropertyValue lValue = new SettingsPropertyValue(lProperty);
                XElement lElement = Find(lRoot, lProperty.Name);

                // Without an entry the value comes from the property's default.
                if (lElement != null)
                {
                    if ((string)lElement.Attribute(cBinaryAttribute) == "true")
                        lValue.SerializedValue = Convert.FromBase64String(lElement.Value);
                    else
                        lValue.SerializedValue = lElement.Value;
                }

                lValue.IsDirty = false;
                lValues.Add(lValue);
            }

            return lValues;
        }

        /// <summary>
        /// Writes the values of the settings to the file, keeping the other entries of the file.
        /// </summary>
        /// <param name="pContext">The settings context.</param>
        /// <param name="pValues">The values to write.</param>
        public override void SetPropertyValues(SettingsContext pContext, SettingsPropertyValueCollection pValues)
        {
            lock (m_FileLock)
            {
                XElement lRoot = Load();

                foreach (SettingsPropertyValue lValue in pValues)
                {
                    XElement lElement = Find(lRoot, lValue.Name);
                    object lSerialized = lValue.SerializedValue;

                    if (lElement != null)
                        lElement.Remove();

                    // A null value is not stored, so it reads back as the default.
                    if (lSerialized == null)
                        continue;

                    lElement = new XElement(cSettingElement, new XAttribute(cNameAttribute, lValue.Name));

                    byte[] lBytes = lSerialized as byte[];
                    if (lBytes != null)
                    {
                        lElement.SetAttributeValue(cBinaryAttribute, "true");
                        lElement.Value = Convert.ToBase64String(lBytes);
                    }
                    else
                    {
                        lElement.Value = lSerialized.ToString();
                    }

                    lRoot.Add(lElement);
                    lValue.IsDirty = false;
                }

                string lPath = SettingsFilePath;
                string lTemporary = lPath + ".tmp";

                new XDocument(lRoot).Save(lTemporary);
                if (File.Exists(lPath))
                    File.Delete(lPath);
                File.Move(lTemporary, lPath);
            }
        }

        /// <summary>
        /// Loads the root element of the file; an empty one when the file is missing or unreadable.
        /// </summary>
        private XElement Load()
        {
            lock (m_FileLock)
            {
                string lPath = SettingsFilePath;

                if (File.Exists(lPath))
                {
                    try
                    {
                        XElement lRoot = XDocument.Load(lPath).Root;
                        if (lRoot != null && lRoot.Name == cRootElement)
                            return lRoot;
                    }
                    catch (System.Xml.XmlException)
                    {
                    }
                }

                return new XElement(cRootElement);
            }
        }

        /// <summary>
        /// Finds the entry of a setting.
        /// </summary>
        private static XElement Find(XElement pRoot, string pName)
        {
            return pRoot.Elements(cSettingElement).FirstOrDefault(e => (string)e.Attribute(cNameAttribute) == pName);
        }

        #endregion
    }
}

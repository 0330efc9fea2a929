using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Jam.Reflection
{
    /// <summary>
    /// Helpers around settings, XML serialization and property attributes.
    /// </summary>
    public static class ReflectionUtils
    {
        #region fields

        /// <summary>
        /// Serializers cached per type; a serializer built with overrides is not cached by the framework.
        /// </summary>
        private static readonly Dictionary<Type, XmlSerializer> m_CloneSerializers = new Dictionary<Type, XmlSerializer>();

        #endregion

        #region properties

        /// <summary>
        /// The user settings of the program, where window positions are kept.
        /// </summary>
        public static ApplicationSettingsBase UserSettings { get; set; }

        /// <summary>
        /// The settings of the program; window positions are saved only when it is set.
        /// </summary>
        public static ApplicationSettingsBase Settings { get; set; }

        #endregion

        #region methods

        /// <summary>
        /// Adds a user-scoped setting at run time, stored by the provider of the existing settings.
        /// Does nothing when the setting exists.
        /// </summary>
        /// <param name="pName">Name of the setting.</param>
        /// <param name="pType">Type of its value.</param>
        /// <param name="pSettings">The settings to add it to.</param>
        public static void CreateAndAddSetting(string pName, Type pType, ApplicationSettingsBase pSettings)
        {
            if (pSettings.Properties[pName] != null)
                return;

            SettingsProvider lProvider = pSettings.Properties.Cast<SettingsProperty>().Select(p => p.Provider).FirstOrDefault(p => p != null);
            if (lProvider == null)
                lProvider = pSettings.Providers.Cast<SettingsProvider>().FirstOrDefault();
            if (lProvider == null)
            {
                lProvider = new LocalFileSettingsProvider();
                lProvider.Initialize(null, null);
            }
            if (pSettings.Providers[lProvider.Name] == null)
                pSettings.Providers.Add(lProvider);

            SettingsAttributeDictionary lAttributes = new SettingsAttributeDictionary();
            UserScopedSettingAttribute lScope = new UserScopedSettingAttribute();
            lAttributes.Add(lScope.GetType(), lScope);

            SettingsProperty lProperty = new SettingsProperty(pName, pType, lProvider, false, null, GetSerializeAs(pType), lAttributes, false, false);
            pSettings.Properties.Add(lProperty);
        }

        /// <summary>
        /// Serializes an object to XML with an XmlSerializer for its runtime type.
        /// </summary>
        /// <param name="pObject">The object.</param>
        /// <returns>The XML text.</returns>
        public static string SerializeAsXML(object pObject)
        {
            return Serialize(pObject, new XmlSerializer(pObject.GetType()));
        }

        /// <summary>
        /// Deserializes an object from XML.
        /// </summary>
        /// <typeparam name="T">Type of the object.</typeparam>
        /// <param name="pXml">The XML text.</param>
        /// <param name="pExtraTypes">Further types that may occur in the XML.</param>
        /// <returns>The object.</returns>
        public static T DeserializeFromXML<T>(string pXml, List<Type> pExtraTypes)
        {
            XmlSerializer lSerializer = new XmlSerializer(typeof(T), (pExtraTypes ?? new List<Type>()).ToArray());

            return (T)Deserialize(pXml, lSerializer);
        }

        /// <summary>
        /// Serializes an object to XML with attribute overrides.
        /// </summary>
        /// <param name="pObject">The object.</param>
        /// <param name="pType">The type to serialize as.</param>
        /// <param name="pExtraTypes">Further types that may occur.</param>
        /// <param name="pOverrides">The attribute overrides.</param>
        /// <returns>The XML text.</returns>
        public static string SerializeAsXMLWithOverrides(object pObject, Type pType, List<Type> pExtraTypes, XmlAttributeOverrides pOverrides)
        {
            return Serialize(pObject, GetOverridesSerializer(pType, pExtraTypes, pOverrides));
        }

        /// <summary>
        /// Deserializes an object from XML with attribute overrides.
        /// </summary>
        /// <param name="pXml">The XML text.</param>
        /// <param name="pType">The type to deserialize.</param>
        /// <param name="pExtraTypes">Further types that may occur.</param>
        /// <param name="pOverrides">The attribute overrides.</param>
        /// <returns>The object.</returns>
        public static object DeserializeFromXMLWithOverrides(string pXml, Type pType, List<Type> pExtraTypes, XmlAttributeOverrides pOverrides)
        {
            return Deserialize(pXml, GetOverridesSerializer(pType, pExtraTypes, pOverrides));
        }

        /// <summary>
        /// Returns the cached serializer of a type, or null when none is cached.
        /// </summary>
        /// <param name="pType">The type; null gives null.</param>
        /// <returns>The serializer or null.</returns>
        public static XmlSerializer GetCloneSerializer(Type pType)
        {
            if (pType == null)
                return null;

            lock (m_CloneSerializers)
            {
                XmlSerializer lSerializer;
                return m_CloneSerializers.TryGetValue(pType, out lSerializer) ? lSerializer : null;
            }
        }

        /// <summary>
        /// Caches a serializer for a type.
        /// </summary>
        /// <param name="pSerializer">The serializer.</param>
        /// <param name="pType">The type; null caches nothing.</param>
        public static void AddCloneSerializer(XmlSerializer pSerializer, Type pType)
        {
            if (pType == null)
                return;

            lock (m_CloneSerializers)
            {
                m_CloneSerializers[pType] = pSerializer;
            }
        }

        /// <summary>
        /// Tells whether a property is browsable, that is, not marked <c>[Browsable(false)]</c>.
        /// </summary>
        /// <param name="pProperty">The property.</param>
        /// <returns>False when marked not browsable.</returns>
        public static bool IsBrowsable(this PropertyInfo pProperty)
        {
            BrowsableAttribute lBrowsable = (BrowsableAttribute)Attribute.GetCustomAttribute(pProperty, typeof(BrowsableAttribute), true);

            return lBrowsable == null || lBrowsable.Browsable;
        }

        /// <summary>
        /// How a settings value of a type is stored: as given by the type's attribute, as a string
        /// when a type converter handles strings, else as XML.
        /// </summary>
        /// <param name="pType">The type.</param>
        /// <returns>The serialization kind.</returns>
        internal static SettingsSerializeAs GetSerializeAs(Type pType)
        {
            SettingsSerializeAsAttribute lAttribute = (SettingsSerializeAsAttribute)Attribute.GetCustomAttribute(pType, typeof(SettingsSerializeAsAttribute));
            if (lAttribute != null)
                return lAttribute.SerializeAs;

            TypeConverter lConverter = TypeDescriptor.GetConverter(pType);
            if (lConverter.CanConvertTo(typeof(string)) && lConverter.CanConvertFrom(typeof(string)))
                return SettingsSerializeAs.String;

            return SettingsSerializeAs.Xml;
        }

        /// <summary>
        /// Returns a cached serializer for a type with overrides, so no assembly is generated twice.
        /// </summary>
        private static XmlSerializer GetOverridesSerializer(Type pType, List<Type> pExtraTypes, XmlAttributeOverrides pOverrides)
        {
            XmlSerializer lSerializer = GetCloneSerializer(pType);

            if (lSerializer == null)
            {
                lSerializer = new XmlSerializer(pType, pOverrides, (pExtraTypes ?? new List<Type>()).ToArray(), null, null);
                AddCloneSerializer(lSerializer, pType);
            }

            return lSerializer;
        }

        /// <summary>
        /// Writes an object with a serializer to an XML string.
        /// </summary>
        private static string Serialize(object pObject, XmlSerializer pSerializer)
        {
            using (StringWriter lWriter = new StringWriter(System.Globalization.CultureInfo.InvariantCulture))
            {
                pSerializer.Serialize(lWriter, pObject);
                return lWriter.ToString();
            }
        }

        /// <summary>
        /// Reads an object with a serializer from an XML string.
        /// </summary>
        private static object Deserialize(string pXml, XmlSerializer pSerializer)
        {
            using (StringReader lReader = new StringReader(pXml))
            {
                return pSerializer.Deserialize(lReader);
            }
        }

        #endregion
    }
}

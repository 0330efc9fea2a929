using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Jam.TemplateEngine
{
    /// <summary>
    /// Fills templates: each placeholder "[$Name$]" is replaced by the value of the source object's
    /// property that carries <c>[TemplateEngineSource("Name")]</c>. Placeholders without such a
    /// property stay as they are; a null value gives empty text.
    /// </summary>
    public class TemplateEngineProcessor
    {
        #region fields

        /// <summary>
        /// The shared instance.
        /// </summary>
        private static readonly TemplateEngineProcessor m_Default = new TemplateEngineProcessor();

        /// <summary>
        /// A placeholder, "[$Name$]".
        /// </summary>
        private static readonly Regex m_Placeholder = new Regex(@"\[\$(?<name>[^\[\]$]+)\$\]", RegexOptions.Compiled);

        /// <summary>
        /// Per registered type, its placeholder names and the properties behind them.
        /// </summary>
        private readonly Dictionary<Type, Dictionary<string, PropertyInfo>> m_Types = new Dictionary<Type, Dictionary<string, PropertyInfo>>();

        #endregion

        #region properties

        /// <summary>
        /// The shared instance.
        /// </summary>
        public static TemplateEngineProcessor Default
        {
            get { return m_Default; }
        }

        #endregion

        #region methods

        /// <summary>
        /// Registers a source type: its properties marked with <see cref="TemplateEngineSourceAttribute"/> become placeholders.
        /// </summary>
        /// <param name="pType">The source type.</param>
        public void AddType(Type pType)
        {
            lock (m_Types)
            {
                m_Types[pType] = GetSources(pType);
            }
        }

        /// <summary>
        /// Fills a template from a source object. A null template gives an empty string; without a source every placeholder becomes empty text.
        /// </summary>
        /// <param name="pTemplate">The template.</param>
        /// <param name="pSource">The source object.</param>
        /// <returns>The filled text.</returns>
        public string Apply(string pTemplate, object pSource)
        {
            if (pTemplate == null)
                return String.Empty;

            // Without a source every placeholder has no value.
            if (pSource == null)
                return m_Placeholder.Replace(pTemplate, String.Empty);

            Dictionary<string, PropertyInfo> lSources = GetRegisteredSources(pSource.GetType());

            return m_Placeholder.Replace(pTemplate, pMatch =>
                                                    {
                                                        PropertyInfo lProperty;

                                                        if (!lSources.TryGetValue(pMatch.Groups["name"].Value, out lProperty))
                                                            return pMatch.Value;

                                                        return Convert.ToString(lProperty.GetValue(pSource, null), CultureInfo.CurrentCulture) ?? String.Empty;
                                                    });
        }

        /// <summary>
        /// Returns the placeholders of the registered type nearest to the given type; an unregistered type is read directly.
        /// </summary>
        private Dictionary<string, PropertyInfo> GetRegisteredSources(Type pType)
        {
            lock (m_Types)
            {
                for (Type lType = pType; lType != null; lType = lType.BaseType)
                {
                    Dictionary<string, PropertyInfo> lSources;

                    if (m_Types.TryGetValue(lType, out lSources))
                        return lSources;
                }
            }

            return GetSources(pType);
        }

        /// <summary>
        /// Collects the public readable properties of a type that carry <see cref="TemplateEngineSourceAttribute"/>.
        /// </summary>
        private static Dictionary<string, PropertyInfo> GetSources(Type pType)
        {
            Dictionary<string, PropertyInfo> lSources = new Dictionary<string, PropertyInfo>(StringComparer.Ordinal);

            foreach (PropertyInfo lProperty in pType.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                TemplateEngineSourceAttribute lAttribute = (TemplateEngineSourceAttribute)Attribute.GetCustomAttribute(lProperty, typeof(TemplateEngineSourceAttribute), true);

                if (lAttribute != null && lProperty.CanRead && lProperty.GetIndexParameters().Length == 0)
                    lSources[lAttribute.Name] = lProperty;
            }

            return lSources;
        }

        #endregion
    }
}

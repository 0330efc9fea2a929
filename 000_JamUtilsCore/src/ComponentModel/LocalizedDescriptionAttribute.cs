using System;
using System.ComponentModel;
using Jam.Properties;

namespace Jam.ComponentModel
{
    /// <summary>
    /// A description read from the core's resources by key, in the current UI language.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class LocalizedDescriptionAttribute : DescriptionAttribute
    {
        /// <summary>
        /// The resource key.
        /// </summary>
        private readonly string m_ResourceKey;

        /// <summary>
        /// Creates the attribute.
        /// </summary>
        /// <param name="pResourceKey">The resource key of the description.</param>
        public LocalizedDescriptionAttribute(string pResourceKey)
        {
            m_ResourceKey = pResourceKey;
        }

        /// <summary>
        /// The localized description; empty when the key is unknown.
        /// </summary>
        public override string Description
        {
            get { return Resources.ResourceManager.GetString(m_ResourceKey, Resources.Culture) ?? String.Empty; }
        }
    }
}

using System;
using Jam.Utils.Data;

namespace Jam.Utils.PlugIn.Serialization
{
    /// <summary>
    /// Marks a plug-in property whose value is carried over when old settings are converted.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class MigrateSettingsAttribute : Attribute
    {
        /// <summary>
        /// Creates the attribute.
        /// </summary>
        /// <param name="pBehaviour">What happens to the value on conversion.</param>
        public MigrateSettingsAttribute(MigrationBehaviour pBehaviour)
        {
            Behaviour = pBehaviour;
        }

        /// <summary>
        /// What happens to the value on conversion.
        /// </summary>
        public MigrationBehaviour Behaviour { get; private set; }
    }
}

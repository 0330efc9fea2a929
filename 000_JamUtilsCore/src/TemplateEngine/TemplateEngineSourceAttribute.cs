using System;

namespace Jam.TemplateEngine
{
    /// <summary>
    /// Names a property as the source of the template placeholder "[$Name$]".
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class TemplateEngineSourceAttribute : Attribute
    {
        /// <summary>
        /// Creates the attribute.
        /// </summary>
        /// <param name="pName">The placeholder name.</param>
        public TemplateEngineSourceAttribute(string pName)
        {
            Name = pName;
        }

        /// <summary>
        /// The placeholder name.
        /// </summary>
        public string Name { get; private set; }
    }
}

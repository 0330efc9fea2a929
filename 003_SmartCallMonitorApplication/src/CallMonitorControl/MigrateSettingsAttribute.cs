/*
 * Attaches a MigrationBehaviour value to a property; only properties may carry it, and the value
 * given to the constructor is exposed through HowToMigrate for code that reads the attribute.
 */
using System;

namespace SmartCallMonitorApplication.CallMonitorControl
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class MigrateSettingsAttribute : Attribute
    {
        private MigrationBehaviour m_HowToMigrate;

        public MigrationBehaviour HowToMigrate
        {
            get { return m_HowToMigrate; }
            set { m_HowToMigrate = value; }
        }

        public MigrateSettingsAttribute(MigrationBehaviour pHowToMigrate)
        {
            m_HowToMigrate = pHowToMigrate;
        }
    }
}

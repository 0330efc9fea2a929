namespace Jam.Utils.Data
{
    /// <summary>
    /// What happens to a setting when old settings are converted.
    /// </summary>
    public enum MigrationBehaviour
    {
        /// <summary>The value is carried over into the new settings.</summary>
        Migrate
    }
}

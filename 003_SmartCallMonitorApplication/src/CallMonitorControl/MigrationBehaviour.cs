/*
 * Two-value choice whose default, value zero, is Migrate.
 */
namespace SmartCallMonitorApplication.CallMonitorControl
{
   public enum MigrationBehaviour
   {
      Migrate,
      Overwrite
   }
}

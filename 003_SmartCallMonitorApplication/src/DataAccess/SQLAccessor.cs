/*
 * Declares SQLAccessor, a public class with no fields, properties or methods.
 */
namespace SmartCallMonitorApplication.DataAccess
{
    public class SQLAccessor
    {
    }
}

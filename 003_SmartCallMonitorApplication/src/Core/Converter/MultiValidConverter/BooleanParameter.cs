/*
 * Picks how several boolean inputs combine: AND, OR, or the inverse of either.
 */
namespace SmartCallMonitorApplication.Core.Converter.MultiValidConverter
{
    public enum BooleanParameter
    {
        AND,
        OR,
        InversAND,
        InversOR
    }
}

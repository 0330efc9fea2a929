// Stand-in for the TAPI 3 COM interop (TAPI3Lib): the address interface, which the program names only as a type argument.

namespace TAPI3Lib
{
    /// <summary>
    /// A TAPI 3 address; no member is used.
    /// </summary>
    public interface ITAddress
    {
    }
}

/*
 * Flags for contact address kinds: Business is 1 and Home is 2, so both together give 3, while
 * Misc is 0, meaning no flag is set.
 */
namespace SmartCallMonitorApplication.Models.ContactData
{
    using System;

    /// <summary>
    /// The address type.
    /// </summary>
    [Serializable]
    [Flags]
    public enum AddressType
    {
        Home = (1 << 1),
        Business = (1 << 0),
        Misc = 0
    }
}

using System;
using System.Collections.Generic;
using System.Linq;

namespace Jam.ExtensionMethods
{
    /// <summary>
    /// Extension methods for enumerations.
    /// </summary>
    public static class EnumExtensions
    {
        /// <summary>
        /// Returns the single flags (values with one bit) set in a flags value, in ascending order.
        /// </summary>
        /// <typeparam name="T">The flags enumeration.</typeparam>
        /// <param name="pFlags">The flags value.</param>
        /// <returns>The set single flags.</returns>
        public static List<T> ToList<T>(this T pFlags) where T : struct, Enum
        {
            ulong lValue = Convert.ToUInt64(pFlags);

            return Enum.GetValues(typeof(T))
                       .Cast<T>()
                       .Select(f => new { Flag = f, Bits = Convert.ToUInt64(f) })
                       .Where(f => f.Bits != 0 && (f.Bits & (f.Bits - 1)) == 0 && (lValue & f.Bits) == f.Bits)
                       .OrderBy(f => f.Bits)
                       .Select(f => f.Flag)
                       .Distinct()
                       .ToList();
        }
    }
}

using System.ComponentModel;
using System.Windows;

namespace Jam.UI
{
    /// <summary>
    /// Extension methods for WPF elements.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Tells whether the element is shown in a WPF designer rather than in the running program.
        /// </summary>
        /// <param name="pElement">The element to ask; null asks a fresh <see cref="DependencyObject"/>, which carries
        /// the designer state of the whole process.</param>
        /// <returns>True inside a designer.</returns>
        public static bool IsInDesignMode(this DependencyObject pElement)
        {
            return DesignerProperties.GetIsInDesignMode(pElement ?? new DependencyObject());
        }
    }
}

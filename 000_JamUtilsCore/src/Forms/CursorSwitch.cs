using System;
using System.Windows.Input;

namespace Jam.Forms
{
    /// <summary>
    /// Shows the wait cursor while it lives: <c>using (new CursorSwitch()) { ... }</c>. Dispose restores the previous cursor.
    /// Uses WPF (PresentationCore), so it runs only where WPF does.
    /// </summary>
    public sealed class CursorSwitch : IDisposable
    {
        /// <summary>
        /// The override cursor set before, or null.
        /// </summary>
        private readonly Cursor m_PreviousCursor;

        /// <summary>
        /// Switches to the wait cursor.
        /// </summary>
        public CursorSwitch()
        {
            m_PreviousCursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;
        }

        /// <summary>
        /// Restores the previous cursor.
        /// </summary>
        public void Dispose()
        {
            Mouse.OverrideCursor = m_PreviousCursor;
        }
    }
}

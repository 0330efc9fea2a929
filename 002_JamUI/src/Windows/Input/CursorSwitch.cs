/*
 * Temporarily replaces the WPF mouse override cursor, the wait cursor by default, and puts the
 * previous override back when disposed, so it fits a using block. Nested switches must be disposed
 * in reverse order, since each restores the cursor it saw when created.
 */
using System;
using System.Windows.Input;

namespace Jam.UI.Windows.Input
{
    public class CursorSwitch : IDisposable
    {
        #region Field members
        private readonly Cursor m_OldCursor;
        private bool m_disposed = false;        
        #endregion Field members

        #region Constructor
        public CursorSwitch() : this(Cursors.Wait)
        {
        }

        public CursorSwitch(Cursor pCursorToSet)
        {
            m_OldCursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = pCursorToSet;
        }
        #endregion Constructor

        #region Destructor
        /// <summary>
        /// The finalizer passes false, so a switch that is never disposed never restores the
        /// cursor.
        /// </summary>
        ~CursorSwitch()
        {
            Dispose(false);
        }
        #endregion Destructor

        #region Protected Methods
        /// <summary>
        /// Explicitly called
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // This guard makes any repeated Dispose call do nothing.
            if (!m_disposed)
            {
                if (disposing)
                {
                    // dispose of managed resources
                    Mouse.OverrideCursor = m_OldCursor;                                      
                }

                m_disposed = true;
            }
        }
        #endregion Protected Methods
    }
}

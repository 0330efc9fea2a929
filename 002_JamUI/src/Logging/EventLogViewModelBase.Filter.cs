using System;
using System.Diagnostics.Eventing.Reader;
using Jam.Diagnostics.Logging.WindowsEventLog;

namespace Jam.UI.Logging
{
    public abstract partial class EventLogViewModelBase<T, TData>
    {
        #region filter

        /// <summary>
        /// Filter of the entries' view: true when the entry passes <see cref="MessageFilter"/> (by its level) and
        /// <see cref="FilterString"/> (an empty filter passes all, otherwise the entry's message or source must
        /// contain it, ignoring case).
        /// </summary>
        /// <param name="pItem">An entry of the view.</param>
        /// <returns>True to show the entry.</returns>
        private bool ApplyFilter(object pItem)
        {
            T lEntry = pItem as T;
            if (lEntry == null)
            {
                return false;
            }

            switch (MessageFilter)
            {
                case MessageFilter.Errors:
                    if (lEntry.Level != StandardEventLevel.Critical && lEntry.Level != StandardEventLevel.Error)
                    {
                        return false;
                    }

                    break;

                case MessageFilter.WarningsAndErrors:
                    if (lEntry.Level != StandardEventLevel.Critical && lEntry.Level != StandardEventLevel.Error
                        && lEntry.Level != StandardEventLevel.Warning)
                    {
                        return false;
                    }

                    break;
            }

            if (string.IsNullOrEmpty(FilterString))
            {
                return true;
            }

            return Contains(lEntry.Message, FilterString) || Contains(lEntry.Source, FilterString);
        }

        /// <summary>
        /// Tells whether a text contains another, ignoring case.
        /// </summary>
        /// <param name="pText">The text to search; may be null.</param>
        /// <param name="pPart">The text to find.</param>
        /// <returns>True when found.</returns>
        private static bool Contains(string pText, string pPart)
        {
            return pText != null && pText.IndexOf(pPart, StringComparison.CurrentCultureIgnoreCase) >= 0;
        }

        #endregion
    }
}

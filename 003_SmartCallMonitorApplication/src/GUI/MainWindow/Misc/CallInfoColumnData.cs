/*
 * Holds the data of one call-list cell, a text and three bitmaps for direction, type and status,
 * as an observable object. Each property setter stores the value and then raises a change
 * notification so bound views refresh.
 */
using System.Drawing;
using Jam.Observables;
using SmartCallMonitorApplication.Core;
using Jam.ExtensionMethods;

namespace SmartCallMonitorApplication.GUI.MainWindow.Misc
{
    public class CallInfoColumnData : ObservableObject
    {
        #region member vars

        private string m_Text;
        private Bitmap m_CallDirectionImage;
        private Bitmap m_CallTypeImage;
        private Bitmap m_CallStatusImage;

        #endregion member vars

        public string Text
        {
            get { return m_Text; }
            set
            {
                // The notification is raised on every assignment, even when the same value is set
                // again, since no comparison is made first.
                m_Text = value;
                OnPropertyChanged(() => Text);
            }
        }

        public Bitmap CallDirectionImage
        {
            get { return m_CallDirectionImage; }
            set
            {
                m_CallDirectionImage = value;
                OnPropertyChanged(() => CallDirectionImage);
            }
        }

        public Bitmap CallTypeImage
        {
            get { return m_CallTypeImage; }
            set
            {
                m_CallTypeImage = value;
                OnPropertyChanged(() => CallTypeImage);
            }
        }

        public Bitmap CallStatusImage
        {
            get { return m_CallStatusImage; }
            set
            {
                m_CallStatusImage = value;
                OnPropertyChanged(() => CallStatusImage);
            }
        }

        /// <summary>
        /// Returns Text only when the Jam IsNullOrEmpty check finds content; otherwise an empty
        /// string, so an unset cell prints as "" rather than the type name.
        /// </summary>
        public override string ToString()
        {
            if (!Text.IsNullOrEmpty())
                return Text;

            return string.Empty;
        }
    }
}

/*
 * A cell value that carries either a bitmap with a tooltip or a fallback text, and raises a
 * property-change notification whenever one of the three is set. Sorting and string display both
 * use only Text, so the image plays no part in ordering.
 */
using System;
using System.Drawing;
using Jam.ExtensionMethods;
using Jam.Utils.SerializeHelper;
using Jam.Observables;

namespace SmartCallMonitorApplication.GUI.MainWindow.Misc
{
    public class TextOrImageTemplateData : 
      ObservableObject,
      IComparable
    {
        string m_ImageToolTip = null;
        Bitmap m_Image = null;
        string m_Text = null;

        /// <summary>
        /// Assigns the fields directly, so no change notification is raised during construction.
        /// </summary>
        public TextOrImageTemplateData(Bitmap pImage,
                                       string pImageTooltip,
                                       string pFallbackText)
        {
            m_Image = pImage;
            m_ImageToolTip = pImageTooltip;
            m_Text = pFallbackText;
        }

        public string ImageToolTip
        {
            get { return m_ImageToolTip; }
            set 
            {
                m_ImageToolTip = value;
                OnPropertyChanged<string>(() => ImageToolTip);
            }
        }

        public Bitmap Image
        {
            get { return m_Image; }
            set 
            {
                m_Image = value;
                OnPropertyChanged<Bitmap>(() => Image);
            }
        }
        public string Text
        {
            get { return m_Text; }
            set
            {
                m_Text = value;
                OnPropertyChanged<string>(() => Text);
            }
        }

        public override string ToString()
        {
            // Returns an empty string when Text is null, so display code never receives null.
            return Text.IsNullOrEmpty() ? string.Empty : Text;
        }

        #region IComparable Members

        public int CompareTo(object obj)
        {
            TextOrImageTemplateData data = obj as TextOrImageTemplateData;

            // A null argument also lands here, because the as-cast yields null for it.
            if (data == null)
                throw new ArgumentException("Cannot compare TextOrImageTemplateData to different type.");

            // Culture-aware comparison where a null Text sorts before any string, e.g. null
            // against "A" gives a negative result.
            return string.Compare(Text, data.Text);
        }

        #endregion
    }
}

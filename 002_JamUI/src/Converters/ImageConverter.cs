using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using Jam.ExtensionMethods;

namespace Jam.UI.Converters
{
    /// <summary>
    /// Converts a <see cref="T:System.Drawing.Bitmap"/> into a 
    /// <see cref="T:System.Windows.Media.Imaging.BitmapImage"/>.
    /// </summary>
    public sealed class ImageConverter : IValueConverter
    {
        #region IValueConverter Members

        /// <summary>
        /// Converts a value.
        /// </summary>
        /// <param name="pValue">The value produced by the binding source.</param>
        /// <param name="pTargetType">The type of the binding target property.</param>
        /// <param name="pParameter">The converter parameter to use.</param>
        /// <param name="pCulture">The culture to use in the converter.</param>
        /// <returns>A converted value. If the method returns null, the valid null value is used.</returns>
        public Object Convert(Object pValue, Type pTargetType, Object pParameter, CultureInfo pCulture)
        {
            // Every failure is swallowed. The binding always receives a BitmapImage and never sees
            // an exception.
            try
            {
                // Anything other than a System.Drawing.Bitmap, including null, gives an empty
                // BitmapImage.
                var bitmap = pValue as System.Drawing.Bitmap;

                return (bitmap != null) ? bitmap.ToBitmapImage() : new BitmapImage();
            }
            catch (Exception)
            {
                // Return an empty BitmapImage if the conversion failed.
                return new BitmapImage();
            }
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        /// <param name="pValue">The value that is produced by the binding target.</param>
        /// <param name="pTargetType">The type to convert to.</param>
        /// <param name="pParameter">The converter parameter to use.</param>
        /// <param name="pCulture">The culture to use in the converter.</param>
        /// <returns>Throws <see cref="InvalidOperationException"/>.</returns>
        /// <exception cref="T:System.InvalidOperationException">Converter cannot convert back.</exception>
        public Object ConvertBack(Object pValue, Type pTargetType, Object pParameter, CultureInfo pCulture)
        {
            // A displayed image is never turned back into a Bitmap.
            throw new InvalidOperationException("Converter cannot convert back.");
        }

        #endregion
    }
}

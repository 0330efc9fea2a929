using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Media.Imaging;

namespace Jam.ExtensionMethods
{
    /// <summary>
    /// Converts System.Drawing pictures to WPF pictures. Kept apart because it uses WPF (PresentationCore).
    /// </summary>
    public static class BitmapExtensions
    {
        /// <summary>
        /// Converts a bitmap to a WPF bitmap image (encoded as PNG and loaded at once, then frozen).
        /// </summary>
        /// <param name="pBitmap">The bitmap.</param>
        /// <returns>The WPF image.</returns>
        public static BitmapImage ToBitmapImage(this Bitmap pBitmap)
        {
            using (MemoryStream lStream = new MemoryStream())
            {
                pBitmap.Save(lStream, ImageFormat.Png);
                lStream.Position = 0;

                BitmapImage lImage = new BitmapImage();
                lImage.BeginInit();
                lImage.CacheOption = BitmapCacheOption.OnLoad;
                lImage.StreamSource = lStream;
                lImage.EndInit();
                lImage.Freeze();

                return lImage;
            }
        }

        /// <summary>
        /// Converts an icon to a WPF bitmap source.
        /// </summary>
        /// <param name="pIcon">The icon.</param>
        /// <returns>The WPF image.</returns>
        public static BitmapSource ToBitmapSource(this Icon pIcon)
        {
            using (Bitmap lBitmap = pIcon.ToBitmap())
            {
                return lBitmap.ToBitmapImage();
            }
        }
    }
}

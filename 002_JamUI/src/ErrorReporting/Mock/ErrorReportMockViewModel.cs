/*
 * Builds a sample error report around a test exception and, where it can, attaches a bundled
 * example image as its screenshot.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Media.Imaging;


namespace Jam.UI.ErrorReporting.Mock
{
	public class ErrorReportMockViewModel : Jam.ErrorReporting.ErrorReportViewModel
	{
		private static readonly object cDummySender = new object();

		public ErrorReportMockViewModel()
			: base(Jam.ErrorReporting.ErrorReport.CreateReport(cDummySender, new TestException("MOCKING A TESTEXCEPTION")))
		{
			try
			{
				BitmapImage _Source = new BitmapImage();
				_Source.BeginInit();
				// OnLoad decodes the whole image during EndInit, so any load failure surfaces here
				// and leaves the screenshot unset.
				_Source.CacheOption = BitmapCacheOption.OnLoad;
				_Source.UriSource = new Uri("pack://application:,,,/Jam.UI;component/Resources/example_screenshot.jpg");
				_Source.EndInit();

				ExceptionDetail.Screenshot = BitmapImage2Bitmap(_Source);
			}
			catch (Exception e)
			{
			}
		}

		private static Bitmap BitmapImage2Bitmap(BitmapImage pBitmapImage)
		{
			MemoryStream _Stream = new MemoryStream();
			try
			{
				BitmapEncoder _Encoder = new BmpBitmapEncoder();
				_Encoder.Frames.Add(BitmapFrame.Create(pBitmapImage));
				_Encoder.Save(_Stream);

				// A Bitmap made from a stream needs that stream for its lifetime, so it is copied
				// into a new Bitmap before the stream is disposed.
				Bitmap _Bitmap = new Bitmap(_Stream);
				var _Bmp = new Bitmap(_Bitmap);
				return _Bmp;
			}
			finally
			{
				if (_Stream != null)
				{
					_Stream.Dispose();
				}
			}
		}
	}
}

using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Jam.UI.Converters
{
	/// <summary>
	/// Converts empty values and strings into <see cref="Visibility"/>.
	/// </summary>
	/// <remarks>
	/// Can convert an empty string or a null reference to a <see cref="Visibility"/> value that can be used by <see cref="DependencyProperty"/> or a binding.
	/// </remarks>
	[ValueConversion(typeof(object), typeof(Visibility))]
	public sealed class NullOrWhiteSpaceToVisibilityConverter : IValueConverter
	{
		#region Properties

		/// <summary>
		/// Gets or Sets wether or not to invert the returned visibility.
		/// </summary>
		public bool InvertVisibility
		{
			get;
			set;
		}

		#endregion Properties

		#region IValueConverter Members

		public object Convert(object pValue, Type pTargetType, object pParameter, CultureInfo pCulture)
		{
			bool _IsNullOrEmpty = pValue == null;
			if (pValue != null)
			{
				// Non-null values are judged by their ToString text, so an object printing only
				// whitespace counts as empty.
				_IsNullOrEmpty = string.IsNullOrWhiteSpace(pValue.ToString());
			}

			if (InvertVisibility)
			{
				_IsNullOrEmpty = !_IsNullOrEmpty;
			}

			if (_IsNullOrEmpty)
			{
				// Hidden keeps the element's layout space. With InvertVisibility, filled values
				// are hidden and empty ones shown.
				return Visibility.Hidden;
			}
			return Visibility.Visible;
		}

		public object ConvertBack(object pValue, Type pTargetType, object pParameter, CultureInfo pCulture)
		{
			throw new InvalidOperationException("Converter cannot convert back.");
		}

		#endregion IValueConverter Members
	}
}

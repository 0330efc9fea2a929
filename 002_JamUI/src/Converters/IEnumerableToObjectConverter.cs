/*
 * Passes a sequence through unchanged toward the view. On the way back it returns null for null,
 * an IEnumerable<T> as is, and casts any other reference-type sequence to T; any other value
 * raises an ArgumentException.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Jam.ExtensionMethods;

namespace Jam.UI.Converters
{
	public class IEnumerableToObjectConverter<T> : IValueConverter
	{
		#region IValueConverter Members

		public object Convert(object pValue, Type pTargetType, object pParameter, CultureInfo pCulture)
		{
			return pValue;
		}

		public object ConvertBack(object pValue, Type pTargetType, object pParameter, CultureInfo pCulture)
		{
			if (pValue.IsNull()) { return null; }

			{
				var _Conv = pValue as IEnumerable<T>;

				if (_Conv.IsNotNull())
				{
					return _Conv;
				}
			}
			{
				var _Conv = pValue as IEnumerable<object>;
				if (_Conv.IsNotNull())
				{
					// Cast is deferred, so an element that is not a T throws only when the result
					// is enumerated.
					return _Conv.Cast<T>();
				}
			}
			throw new ArgumentException(string.Format(CultureInfo.CurrentCulture,
													"Cannot convert to IEnumerable<{0}>.",
													typeof(T).Name),
													pValue.ToString());
		}

		#endregion IValueConverter Members
	}
}

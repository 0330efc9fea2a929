/*
 * Combines the bool values of a WPF multi-binding into one bool, and the BooleanParameter passed
 * as converter parameter picks the operation. With inputs {true, false}, AND gives false, OR gives
 * true, InversAND gives false and InversOR gives true. Conversion runs one way only.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;

namespace SmartCallMonitorApplication.Core.Converter.MultiValidConverter
{
    [ValueConversion(typeof(System.Collections.ObjectModel.ReadOnlyObservableCollection<Boolean>), typeof(Boolean))]
    public class MultiBooleanConverter : IMultiValueConverter
    {
        public Object Convert(Object[] pValues, Type pTargetType, Object pParameter, CultureInfo pCulture)
        {
            if (pParameter != null)
            {
                if (pParameter is BooleanParameter)
                {
                    switch ((BooleanParameter)pParameter)
                    {
                        case BooleanParameter.AND:
                            if (pValues != null)
                            {
                                // Each value must be a bool, because Cast throws on anything else.
                                // An empty array yields true here.
                                return pValues.Cast<Boolean>().All(valueItem => valueItem);
                            }
                            break;

                        case BooleanParameter.OR:
                            if (pValues != null)
                            {
                                return pValues.Cast<Boolean>().Any(valueItem => valueItem);
                            }
                            break;

                        case BooleanParameter.InversAND:
                            if (pValues != null)
                            {
                                // True only when every value is false, and, like AND, true for an
                                // empty array.
                                return pValues.Cast<Boolean>().All(valueItem => !valueItem);
                            }
                            break;

                        case BooleanParameter.InversOR:
                            if (pValues != null)
                            {
                                // True when at least one value is false, and, like OR, false for
                                // an empty array.
                                return pValues.Cast<Boolean>().Any(valueItem => !valueItem);
                            }
                            break;
                    }
                }
            }
            // Reached when there is no parameter, the parameter has another type, or the value
            // array is null.
            return null;
        }

        public Object[] ConvertBack(Object pValue, Type[] pTargetTypes, Object pParameter, CultureInfo pCulture)
        {
            throw new InvalidOperationException("cannot convert back");
        }
    }
}

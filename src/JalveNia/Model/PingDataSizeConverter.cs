/*
 * Compares a bound value with a converter parameter to give a per-option flag, and turns a checked
 * flag back into the parameter as a uint. For example, a bound value of 64 with parameter "64"
 * reads as true.
 */
using System;
using System.Windows.Data;

namespace JalveNia.Model
{
    public class PingDataSizeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null || parameter == null)
                return false;
            string checkValue = value.ToString();
            string targetValue = parameter.ToString();            
            // Both sides are compared as text, ignoring case, so a number and its string form
            // count as equal.
            bool res = checkValue.Equals(targetValue, StringComparison.InvariantCultureIgnoreCase);
            return res;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null || parameter == null)
                return null;
            // Unboxing throws if the value is not a bool. An unchecked option returns null rather
            // than a number.
            bool useValue = (bool)value;
            if (useValue)
                return System.Convert.ToUInt32(parameter);
            return null;
        }
    }
}

/*
 * Inverts visibility for bindings: a bool or a Visibility value maps to the opposite Visibility,
 * and null or any other type gives Collapsed.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace CortexTools3.Converters
{
    /// <summary>
    /// Value converter that translates true to <see cref="Visibility.Collapsed"/> and false to
    /// <see cref="Visibility.Visible"/>.
    /// </summary>
    public class InverseVisibilityConverter : IValueConverter
    {

		#region IValueConverter Members

        /// <summary cref="IValueConverter.Convert" />
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture )
        {
            if (value == null) return Visibility.Collapsed;

            if (value is bool)
            {
                // With the "RMTab" parameter, true gives Hidden instead of Collapsed, so the
                // element keeps its layout space while invisible.
                if (parameter != null && parameter.ToString() == "RMTab")
                {
                    return (bool)value ? Visibility.Hidden : Visibility.Visible;
                }
                else
                {
                    return (bool)value ? Visibility.Collapsed : Visibility.Visible;
                }
            }
            else if (value is Visibility)
            {
                Visibility visibility = (Visibility)value;
                // Hidden and Collapsed input both give Visible; only Visible gives Collapsed.
                return (visibility == Visibility.Visible) ? Visibility.Collapsed : Visibility.Visible;
            }

            return Visibility.Collapsed; // error

        }

        /// <summary cref="IValueConverter.ConvertBack" />
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only one-way bindings can use this converter.
            throw new NotSupportedException();
        }
		#endregion IValueConverter Members
	}
}

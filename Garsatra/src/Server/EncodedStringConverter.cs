/*
 * A WPF binding converter: a stored encrypted string is shown decrypted in the bound control, and
 * the text typed there is encrypted again on the way back. Both directions go through
 * CryptoHelper.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Garsatra.Infrastructure.Helpers;

namespace Garsatra.Server
{
    [ValueConversion(typeof(string), typeof(string))]
    public class EncodedStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return CryptoHelper.Decrypt((string) value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return CryptoHelper.Encrypt((string) value);
        }
    }
}

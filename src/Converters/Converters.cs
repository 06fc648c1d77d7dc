/*
 * One-way XAML value converters; each ConvertBack returns null.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;
using System.Globalization;

namespace HostShare.Converters {
    public class ConverterPath2Img : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            // Prefixes a relative path with the HostShare component pack URI and turns backslashes
            // into slashes, so Images\a.png ends in component/Images/a.png. A null value throws.
            return "pack://application:,,,/HostShare;component/" + ((string)value).Replace("\\", "/");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            return null;
        }
    }

    public class ConverterStr2Brush : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            byte r, g, b, a;
            // Expects exactly #AARRGGBB. Character 0 is skipped unchecked and alpha is always
            // read, so "#FF00FF00" gives opaque green while a six-digit "#RRGGBB" throws in
            // Substring; UIHelper.Str2Color accepts both forms.
            a = System.Convert.ToByte(((string)value).Substring(1, 2), 16);
            r = System.Convert.ToByte(((string)value).Substring(3, 2), 16);
            g = System.Convert.ToByte(((string)value).Substring(5, 2), 16);
            b = System.Convert.ToByte(((string)value).Substring(7, 2), 16);
            Color cl = new Color();
            cl.A = a;
            cl.R = r;
            cl.G = g;
            cl.B = b;
            return new SolidColorBrush(cl);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            return null;
        }
    }
}

/*
 * WPF converter that shows an AHU type as localized text: a value printing as X is looked up under
 * key "labelX". Converting back throws.
 */
using Ac.Mui;
using System;
using System.Globalization;
using System.Windows.Data;

namespace GalleTor.VentmasterImporter.UI.Converter
{
    public class AhuTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string result = Localization.GetString("label" + value.ToString());
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}

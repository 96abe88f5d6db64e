/*
 * Turns bound values into display strings for WPF bindings through three one-way converters: a
 * numeric state becomes a color name, any value becomes its own text, and a numeric flag becomes
 * the string "true" or "false". Each catches any exception and returns a fixed fallback string
 * instead. All three ConvertBack methods return DependencyProperty.UnsetValue, so values are never
 * pushed back to the source.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace SP_CAN
{
    public class StateToColor : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                int flag = 0;
                // A null or non-numeric value leaves flag at 0 because TryParse writes 0 on
                // failure, so such values show green rather than grey; e.g. "abc" gives green, "1"
                // black and "2" #cccccc.
                int.TryParse(value == null ? "0" : value.ToString(), out flag);


                String color = "";
                if (flag == 0)
                {
                    color = "green";

                }
                else if (flag == 1)
                {
                    color = "black";
                }
                else
                {
                    color = "#cccccc";

                }

                return color;
            }
            catch (Exception)
            {
                return "#cccccc";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }
    }


    public class StateToColor2 : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {


                // A null value makes ToString throw NullReferenceException, which the catch turns
                // into an empty string.
                return value.ToString();
            }
            catch (Exception)
            {
                return "";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }
    }



    public class SaveFlagToBool : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                int flag = 0;
                // The string "true" comes back only for exactly 1; null, text that is not an
                // integer, 0 and every other number all yield "false".
                int.TryParse(value == null ? "0" : value.ToString(), out flag);

                if (flag == 0)
                {
                    return "false";
                }
                else if (flag == 1)
                {
                    return "true";
                }
                else
                {
                    return "false";
                }

            }
            catch (Exception)
            {
                return "false";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return DependencyProperty.UnsetValue;
        }
    }
}

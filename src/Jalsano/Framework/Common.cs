using System;
using System.Globalization;

namespace Jalsano.Framework
{
    /// <summary>
    /// Conversions of cell and database values that never fail on a missing value: null, DBNull or blank
    /// text gives DefaultDate, 0, "" or false.
    /// </summary>
    public static class Common
    {
        private static readonly DateTime defaultDate = new DateTime(1900, 1, 1);

        /// <summary>
        /// The date that stands for "no date": 01/01/1900.
        /// </summary>
        public static DateTime DefaultDate
        {
            get { return defaultDate; }
        }

        /// <summary>
        /// A DateTime as is; a number as a spreadsheet serial date; text parsed in the current culture.
        /// DefaultDate when the value is missing or not a date.
        /// </summary>
        public static DateTime ConvertToDateTime(this object value)
        {
            if (value is DateTime)
            {
                return (DateTime)value;
            }
            if (IsNumber(value))
            {
                return DateTime.FromOADate(Convert.ToDouble(value));
            }
            DateTime date;
            if (DateTime.TryParse(Text(value), out date))
            {
                return date;
            }
            return DefaultDate;
        }

        /// <summary>
        /// The value as a decimal; 0 when it is missing or not a number.
        /// </summary>
        public static decimal ConvertToDecimal(this object value)
        {
            if (IsNumber(value) || value is bool)
            {
                return Convert.ToDecimal(value);
            }
            decimal number;
            if (decimal.TryParse(Text(value), NumberStyles.Any, CultureInfo.CurrentCulture, out number))
            {
                return number;
            }
            return 0;
        }

        /// <summary>
        /// The value as a double; 0 when it is missing or not a number.
        /// </summary>
        public static double ConvertToDouble(this object value)
        {
            if (IsNumber(value) || value is bool)
            {
                return Convert.ToDouble(value);
            }
            double number;
            if (double.TryParse(Text(value), NumberStyles.Any, CultureInfo.CurrentCulture, out number))
            {
                return number;
            }
            return 0;
        }

        /// <summary>
        /// The value as an int (a fraction is rounded as Convert.ToInt32 rounds); 0 when it is missing or not a number.
        /// </summary>
        public static int ConvertToInt(this object value)
        {
            if (IsNumber(value) || value is bool)
            {
                return Convert.ToInt32(value);
            }
            decimal number;
            if (decimal.TryParse(Text(value), NumberStyles.Any, CultureInfo.CurrentCulture, out number))
            {
                return Convert.ToInt32(number);
            }
            return 0;
        }

        /// <summary>
        /// The value as text; "" when it is missing.
        /// </summary>
        public static string ConvertToString(this object value)
        {
            if (value == null || value == DBNull.Value)
            {
                return string.Empty;
            }
            return Convert.ToString(value);
        }

        /// <summary>
        /// A bool as is; a number is true when not 0; text "true"/"false" or a number. False when missing or unknown.
        /// </summary>
        public static bool ConvertToBoolean(this object value)
        {
            if (value is bool)
            {
                return (bool)value;
            }
            if (IsNumber(value))
            {
                return Convert.ToDouble(value) != 0;
            }
            string text = Text(value);
            bool flag;
            if (bool.TryParse(text, out flag))
            {
                return flag;
            }
            decimal number;
            if (decimal.TryParse(text, NumberStyles.Any, CultureInfo.CurrentCulture, out number))
            {
                return number != 0;
            }
            return false;
        }

        #region Helpers

        private static bool IsNumber(object value)
        {
            return value is double || value is float || value is decimal || value is int || value is long
                || value is short || value is byte || value is uint || value is ulong || value is ushort || value is sbyte;
        }

        private static string Text(object value)
        {
            return ConvertToString(value).Trim();
        }

        #endregion
    }
}

using System;
using System.Globalization;

namespace Kingdee.BOS.Util
{
    public static class StringUtils
    {
        /// <summary>
        /// True for a plain number such as "12", "-3.5" or "0.25": an optional sign, digits and
        /// one decimal point, which Convert.ToDecimal always reads.
        /// </summary>
        public static bool IsNumeric(string value)
        {
            decimal number;
            return decimal.TryParse(value, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.CurrentCulture, out number);
        }
    }

    public static class ObjectUtils
    {
        /// <summary>
        /// True for null, DBNull, and text that is empty or only white space.
        /// </summary>
        public static bool IsNullOrEmptyOrWhiteSpace(this object value)
        {
            return value == null || value is DBNull || (value is string text && string.IsNullOrWhiteSpace(text));
        }
    }
}

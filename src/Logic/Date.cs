/*
 * Wraps a DateTime together with a text form "ddMMyyyy" followed by a D marker, or "0D" for an
 * empty date. Every constructor funnels its input through InternalDateFormat or sets the text
 * directly, and each constructor fixes both fields for the object's lifetime.
 * BaseController.SqlMinDateTime stands in for the DateTime of empty and minimum dates. Parsing
 * accepts shortened digit forms and letters for today, completing them from the current clock.
 */
using Cysaria.Tasman.Api.Controllers;
using System;
using System.Globalization;

namespace Cysaria.Tasman.Api.Logic
{
    public sealed class Date
    {
        private readonly DateTime dt;
        private readonly string internalDate;

        public string MinValue
        {
            get { return "01010000D"; }
        }

        public string MaxValue
        {
            get { return InternalDateFormat(DateTime.MaxValue.ToString("ddMMyyyy")); }
        }

        public Date(DateTime datetime)
        {
            dt = datetime;
            // Passing SqlMinDateTime yields the empty "0D", whereas the parameterless constructor
            // gives "01010000D" for the same DateTime. Only the former counts as empty.
            internalDate = datetime == BaseController.SqlMinDateTime ? "0D" : InternalDateFormat(dt.ToString("ddMMyyyy"));
        }

        public Date()
        {
            dt = BaseController.SqlMinDateTime;
            internalDate = "01010000D";
        }

        public Date(int day, int month, int year)
        {
            dt = new DateTime(year, month, day);
            internalDate = InternalDateFormat(dt.ToString("ddMMyyyy"));
        }

        public Date(bool setMaxDateElseMinDate)
        {
            if (setMaxDateElseMinDate)
            {
                dt = DateTime.MaxValue;
                internalDate = InternalDateFormat(dt.ToString("ddMMyyyy"));
            }
            else
            {
                dt = BaseController.SqlMinDateTime;
                internalDate = "01010000D";
            }
        }

        public Date(string formatDdMMyyyy)
        {
            internalDate = InternalDateFormat(formatDdMMyyyy);
            if (internalDate == "0D")
            {
                dt = BaseController.SqlMinDateTime;
            }
            else
            {
                // Day, month and year are cut from fixed positions of the normalised text and
                // parsed separately. A field that fails to parse is left as 0.
                var day = TasmanString.DelChr(TasmanString.CopyStr(internalDate, 0, 2), "<", "0");
                var month = TasmanString.DelChr(TasmanString.CopyStr(internalDate, 3, 2), "<", "0");
                var year = TasmanString.DelChr(TasmanString.CopyStr(internalDate, 5, 4), "<", "0");

                int.TryParse(day, out var d);
                int.TryParse(month, out var m);
                int.TryParse(year, out var y);

                // Year 0, the text of MinValue, stands for the SQL minimum date.
                dt = y == 0 ? BaseController.SqlMinDateTime : new DateTime(y, m, d, 0, 0, 0);
            }
        }

        public bool IsNullOrEmpty()
        {
            if (internalDate == null)
                return true;
            return IsEmpty();
        }

        public bool IsEmpty()
        {
            // Only "0D" is empty, so MinValue "01010000D" does not count as empty.
            return internalDate == "0D";
        }

        public override string ToString()
        {
            // Applies the same DelChr call that InternalDateFormat uses to strip the D marker.
            return TasmanString.DelChr(internalDate, ">", "D");
        }

        public string ToStringInternal()
        {
            return internalDate;
        }

        public DateTime ToDateTime()
        {
            return dt;
        }

        /// <summary>
        /// Normalises user input into the "ddMMyyyyD" form. Null or empty input returns "0D"
        /// directly, while any form that cannot be completed throws.
        /// </summary>
        private static string InternalDateFormat(string date)
        {
            var now = DateTime.Now;
            var sep = CultureInfo.CurrentCulture.DateTimeFormat.DateSeparator;
            if (string.IsNullOrEmpty(date))
                return "0D";

            // The current culture's date separator is removed. On Unix, dots are also removed, but
            // only when that separator is absent.
            if (TasmanString.StrPos(date, sep) != 0)
                date = TasmanString.DelChr(date, "=", sep);
            else
            if (Environment.OSVersion.Platform == PlatformID.Unix && (TasmanString.StrPos(date, ".") != 0))
                date = TasmanString.DelChr(date, "=", ".");

            // Text that already ends in D and is nine characters long is taken as already
            // normalised and returned unchanged.
            if (TasmanString.CopyStr(date, TasmanString.StrLen(date), 1) == "D")
            {
                if (TasmanString.StrLen(date) == 9)
                    return date;
                date = TasmanString.DelChr(date, ">", "D");
            }

            var result = "0";
            // Empty, "T" or "H" in any case mean today. For numeric input, two digits give a day
            // in the current month and year, and four digits give day and month in the current
            // year. Six digits are completed with part of the current year's text, and eight
            // digits are kept as they are.
            if (Array.IndexOf(new[] { "", "T", "H" }, TasmanString.Uppercase(date)) != -1) result = now.ToString("ddMMyyyy");

            if (TasmanString.IsNumeric(date))
            {
                if (TasmanString.StrLen(date) == 2)
                    result = date + now.ToString("MMyyyy");
                if (TasmanString.StrLen(date) == 4)
                    result = date + now.ToString("yyyy");
                if (TasmanString.StrLen(date) == 6)
                    result = TasmanString.InsStr(date, TasmanString.CopyStr(now.ToString("yyyy"), 0, 2), 4);
                if (TasmanString.StrLen(date) == 8)
                    result = date;
            }
            result += "D";

            // Any other input, such as three digits or mixed text, still holds only "0" at this
            // point and is rejected.
            if (result == "0D")
                throw new ArgumentException("Function _InternalDateFormat returns: Date is not correct!");

            return result;
        }
    }

}

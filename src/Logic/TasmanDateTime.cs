using System;
using System.Collections.Generic;
using System.Globalization;

namespace Cysaria.Tasman.Api.Logic
{
    public static class TasmanDateTime
    {
        /// <summary>
        /// Turns a day count back into a Date by narrowing the year one decimal digit at a time
        /// (thousands, hundreds, tens, units), then the month, then the day. Each step keeps the
        /// candidate range whose first and last day counts bracket the target. Years run only from
        /// 0 to 9999; a count outside that range falls through every loop and yields the "0D" date.
        /// </summary>
        private static Date ReCalc(int daysSinceYearZero)
        {
            // Index 0 is unused so that the month number indexes the array directly. February
            // starts at 28 and is raised to 29 only once the final year is known to be a leap
            // year.
            int[] daysPerMonth = new int[] { 0, 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };
            string dateText = "0D";
            // While the year is being narrowed, "31" stands for 31 December, the last day of a
            // candidate year range. In the month loop it is overwritten with each month's length.
            string lastday = "31";
            for (int d = 0; d <= 9; d++)
            {
                int currentValue = d * 1000;
                // The loop variable d is reused by every nested loop. The digit found at each
                // level is first saved in d2, d3 and d4, because the inner loop overwrites d.
                if (TasmanDateTime.ANZTAGE_SEIT_NULL("1", "1", currentValue.ToString()) <= daysSinceYearZero && daysSinceYearZero <= TasmanDateTime.ANZTAGE_SEIT_NULL(lastday, "12", (currentValue + 999).ToString()))
                {
                    int d2 = d;
                    for (d = 0; d <= 9; d++)
                    {
                        currentValue = d2 * 1000 + d * 100;
                        if (TasmanDateTime.ANZTAGE_SEIT_NULL("1", "1", currentValue.ToString()) <= daysSinceYearZero && daysSinceYearZero <= TasmanDateTime.ANZTAGE_SEIT_NULL(lastday, "12", (currentValue + 99).ToString()))
                        {
                            int d3 = d;
                            for (d = 0; d <= 9; d++)
                            {
                                currentValue = d2 * 1000 + d3 * 100 + d * 10;
                                if (TasmanDateTime.ANZTAGE_SEIT_NULL("1", "1", currentValue.ToString()) <= daysSinceYearZero && daysSinceYearZero <= TasmanDateTime.ANZTAGE_SEIT_NULL(lastday, "12", (currentValue + 9).ToString()))
                                {
                                    int d4 = d;
                                    for (d = 0; d <= 9; d++)
                                    {
                                        currentValue = d2 * 1000 + d3 * 100 + d4 * 10 + d;
                                        // At the unit level the range is a single year, so both
                                        // bounds use currentValue.
                                        if (TasmanDateTime.ANZTAGE_SEIT_NULL("1", "1", currentValue.ToString()) <= daysSinceYearZero && daysSinceYearZero <= TasmanDateTime.ANZTAGE_SEIT_NULL(lastday, "12", currentValue.ToString()))
                                        {
                                            for (d = 1; d <= 12; d++)
                                            {
                                                if (d == 2 && TasmanDateTime.IST_SCHALTJAHR(currentValue))
                                                {
                                                    // February's length is patched before lastday is
                                                    // taken from the table, so the bracket for February
                                                    // ends on day 29 in a leap year.
                                                    daysPerMonth[2] = 29;
                                                }
                                                lastday = daysPerMonth[d].ToString();
                                                if (TasmanDateTime.ANZTAGE_SEIT_NULL("1", d.ToString(), currentValue.ToString()) <= daysSinceYearZero && daysSinceYearZero <= TasmanDateTime.ANZTAGE_SEIT_NULL(lastday, d.ToString(), currentValue.ToString()))
                                                {
                                                    int d5 = d;
                                                    for (d = 1; d <= daysPerMonth[d5]; d++)
                                                    {
                                                        // This compares exact day counts. The first matching
                                                        // day returns immediately, so the outer loops never
                                                        // resume with d already altered.
                                                        if (TasmanDateTime.ANZTAGE_SEIT_NULL(d, d5, currentValue) == daysSinceYearZero)
                                                        {
                                                            string str = d.ToString();
                                                            if (d <= 9)
                                                            {
                                                                str = "0" + d.ToString();
                                                            }
                                                            string str2 = d5.ToString();
                                                            if (d5 <= 9)
                                                            {
                                                                str2 = "0" + d5.ToString();
                                                            }
                                                            // The year is left-padded to four digits: 5 becomes
                                                            // "0005", 45 becomes "0045" and 345 becomes "0345".
                                                            // Four-digit years pass through unchanged.
                                                            string str3 = ((TasmanString.StrLen(currentValue.ToString()) == 3) ? ("0" + currentValue.ToString()) : ((TasmanString.StrLen(currentValue.ToString()) != 2) ? ((TasmanString.StrLen(currentValue.ToString()) != 1) ? currentValue.ToString() : ("000" + currentValue.ToString())) : ("00" + currentValue.ToString())));
                                                            // This builds the text in DDMMYYYY order, for
                                                            // example "05032024" for 5 March 2024, which is the
                                                            // layout the other parsers read.
                                                            dateText = str + str2 + str3;
                                                            return new Date(dateText);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // This is reached only when no year in 0..9999 contains the count.
            return new Date(dateText);
        }

        public static Date Dt2Date(DateTime dt)
        {
            return new Date(dt);
        }

        public static Date Today()
        {
            return TasmanDateTime.Dt2Date(DateTime.Now);
        }

        public static DateTime CurrentDateTime()
        {
            return TasmanDateTime.CreateDateTime(TasmanDateTime.Today(), TasmanDateTime.Time());
        }

        /// <summary>
        /// Builds a DateTime from the day, month and year of date and from the time text. Supplying
        /// both as "0T"/"0D" is rejected. If only one of them is empty, that one is replaced by the
        /// object built with its false constructor.
        /// </summary>
        public static DateTime CreateDateTime(Date date, Time time)
        {
            if (date.IsEmpty() && time.IsEmpty())
            {
                throw new ArgumentException("Function CREATEDATETIME returns: Nullpointer parameter date and time.");
            }
            if (date.IsEmpty())
            {
                date = new Date(false);
            }
            if (time.IsEmpty())
            {
                time = new Time(false);
            }
            // Parse failures are ignored and leave zero. Hours come from the unpadded 24-hour
            // format, and minutes and seconds from their two-digit forms.
            int.TryParse(TasmanDateTime.FormatTime(time, "<Hours24>"), out int result);
            int.TryParse(TasmanDateTime.FormatTime(time, "<Minutes,2>"), out int result2);
            int.TryParse(TasmanDateTime.FormatTime(time, "<Seconds,2>"), out int result3);
            // Three characters from position 7 of the time text become the millisecond argument,
            // which DateTime limits to 0..999.
            int.TryParse(TasmanString.CopyStr(time.ToString(), 7, 3), out int result4);
            return new DateTime(TasmanDateTime.Date2Dmy(date, 3), TasmanDateTime.Date2Dmy(date, 2), TasmanDateTime.Date2Dmy(date, 1), result, result2, result3, result4);
        }

        public static string Timestamp()
        {
            return TasmanDateTime.Today()?.ToString() + TasmanDateTime.Time().ToString();
        }

        public static string Timestamp(DateTime dt)
        {
            return new Date(dt)?.ToString() + new Time(dt).ToString();
        }

        public static string Timestamp(Date date, Time time)
        {
            return date?.ToString() + time.ToString();
        }

        /// <summary>
        /// Validates the date text by having the de-DE culture parse "DD.MM.YYYY 00:00:00". That
        /// culture puts the day first, which matches the order of the text.
        /// </summary>
        public static bool CheckDate(Date date)
        {
            CultureInfo provider = new CultureInfo("de-DE");
            DateTime result;
            // Positions 1, 3 and 5 of the DDMMYYYY text, as in the string overload below.
            return DateTime.TryParse(TasmanString.CopyStr(date.ToString(), 1, 2) + "." + TasmanString.CopyStr(date.ToString(), 3, 2) + "." + TasmanString.CopyStr(date.ToString(), 5, 4) + " 00:00:00", provider, DateTimeStyles.None, out result);
        }

        public static bool CheckDate(string date)
        {
            CultureInfo provider = new CultureInfo("de-DE");
            DateTime result;
            return DateTime.TryParse(TasmanString.CopyStr(date, 1, 2) + "." + TasmanString.CopyStr(date, 3, 2) + "." + TasmanString.CopyStr(date, 5, 4) + " 00:00:00", provider, DateTimeStyles.None, out result);
        }

        public static DateTime CalcDate(string dateExpression, DateTime dt)
        {
            return TasmanDateTime.CalcDate(dateExpression, TasmanDateTime.Dt2Date(dt)).ToDateTime();
        }

        /// <summary>
        /// Applies a date expression such as "+3D", "-2WD" or "+1M-1D" to date, with an empty date
        /// meaning today. The first pass splits the expression into signed terms and sets flag on
        /// any syntax error. The second pass applies each term in order, so every later term starts
        /// from the previous result.
        /// </summary>
        public static Date CalcDate(string dateExpression, Date date)
        {
            if (date.IsNullOrEmpty())
            {
                date = TasmanDateTime.Today();
            }
            // The empty string is included in every token table so that CopyStr returning "" past
            // the end matches a table. Index 0 is also kept unused, which lets the switch below
            // start at 1 for "D".
            string[] array = new string[] { "", "+", "-" };
            string[] array2 = new string[] { "", "D", "WD", "W", "M", "Q", "Y" };
            string[] array3 = new string[] { "", "0", "1", "2", "3", "4", "5", "6", "7", "8", "9" };
            string[] array4 = new string[] { "", "C" };
            List<string> list = new List<string> { "" };
            // num is the index of the current term in list. num2, num3 and num4 record the
            // positions of the last sign, "C" and unit letter, and are used to reject adjacent
            // repeats.
            int num = 0;
            bool flag = false;
            int num2 = 0;
            int num3 = 0;
            int num4 = 0;
            int num5;
            for (num5 = 0; num5 < TasmanString.StrLen(dateExpression); num5++)
            {
                bool flag2 = false;
                bool flag3 = false;
                bool flag4 = false;
                bool flag5 = false;
                string value = TasmanString.CopyStr(dateExpression, num5 + 1, 1);
                if (Array.IndexOf(array, value) != -1)
                {
                    // A sign directly after another sign, as in "+-3D", is an error. Because num2
                    // starts at 0, a sign at position 1 after an unsigned first character is also
                    // rejected.
                    if (num2 + 1 == num5)
                    {
                        flag = true;
                    }
                    // Every sign after position 0 opens a new term, so "+1M-1D" becomes the two
                    // terms "+1M" and "-1D".
                    if (num5 != 0)
                    {
                        num++;
                        list.Add("");
                    }
                    if (num5 == 0)
                    {
                        List<string> list2 = list;
                        int index = num;
                        list2[index] += value;
                    }
                    else
                    {
                        List<string> list3 = list;
                        int index2 = num;
                        list3[index2] += value;
                    }
                    flag2 = true;
                    num2 = num5;
                }
                if (!flag2 && Array.IndexOf(array2, value) != -1)
                {
                    // A unit letter right after another unit letter is allowed only as the "D" of
                    // "WD". Any other pair, such as "DD" or "MW", is an error.
                    if (num4 + 1 == num5 && TasmanString.CopyStr(list[num], TasmanString.StrLen(list[num]), 1) != "W" && num4 != 0)
                    {
                        flag = true;
                    }
                    if (num4 + 1 == num5 && value != "D" && num4 != 0)
                    {
                        flag = true;
                    }
                    // value2 is used only in a branch that can never be taken, because this block
                    // already requires value to be a unit letter. All three branches append the
                    // letter.
                    string value2 = ((num != 0) ? TasmanString.CopyStr(list[num], TasmanString.StrLen(list[num]), 1) : value);
                    if (Array.IndexOf(array2, value) != -1)
                    {
                        List<string> list4 = list;
                        int index3 = num;
                        list4[index3] += value;
                    }
                    else if (Array.IndexOf(array4, value2) != -1)
                    {
                        List<string> list5 = list;
                        int index4 = num;
                        list5[index4] += value;
                    }
                    else
                    {
                        List<string> list6 = list;
                        int index5 = num;
                        list6[index5] += value;
                    }
                    flag3 = true;
                    num4 = num5;
                }
                if (!flag2 && !flag3 && Array.IndexOf(array3, value) != -1)
                {
                    // The character before the digit in the current term, the first term too.
                    string value3 = TasmanString.CopyStr(list[num], TasmanString.StrLen(list[num]), 1);
                    if (Array.IndexOf(array3, value3) != -1)
                    {
                        List<string> list7 = list;
                        int index6 = num;
                        list7[index6] += value;
                    }
                    else if (Array.IndexOf(array4, value3) != -1)
                    {
                        // A digit that follows "C" marks the expression as invalid.
                        flag = true;
                    }
                    else
                    {
                        List<string> list8 = list;
                        int index7 = num;
                        list8[index7] += value;
                    }
                    flag4 = true;
                }
                if (!flag2 && !flag3 && !flag4 && Array.IndexOf(array4, value) != -1)
                {
                    if (num3 + 1 == num5 && num3 != 0)
                    {
                        flag = true;
                    }
                    flag5 = true;
                    if (num5 == 0)
                    {
                        List<string> list9 = list;
                        int index8 = num;
                        list9[index8] += value;
                    }
                    else
                    {
                        List<string> list10 = list;
                        int index9 = num;
                        list10[index9] += value;
                    }
                    num3 = num5;
                }
                // An expression without a leading sign gets an implicit "+", so "3D" is treated as
                // "+3D".
                if (num5 == 0 && !flag2)
                {
                    list[num] = "+" + list[num];
                }
                // A trailing sign with nothing after it, such as "3D+", is invalid.
                if (num5 == TasmanString.StrLen(dateExpression) - 1 && flag2)
                {
                    flag = true;
                }
                // Any character that is not a sign, unit, digit or "C" invalidates the whole
                // expression.
                if (!flag2 && !flag3 && !flag4 && !flag5)
                {
                    flag = true;
                }
            }
            if (flag)
            {
                throw new ArgumentException("Function _Calcdate returns: DateExpression is not correct!");
            }
            // Month lengths; February has 29 days in the leap years of the month's own year.
            int[] array5 = new int[] { 0, 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };
            int DaysInMonth(int month, int year) => month == 2 && TasmanDateTime.IST_SCHALTJAHR(year) ? 29 : array5[month];
            foreach (string item in list)
            {
                // Day, month and year are re-read from the running date for each term. These
                // positions (1, 3, 5) assume the DDMMYYYY layout that ReCalc produces.
                string value4 = TasmanString.DelChr(TasmanString.CopyStr(date.ToString(), 1, 2), "<", "0");
                string value5 = TasmanString.DelChr(TasmanString.CopyStr(date.ToString(), 3, 2), "<", "0");
                string value6 = TasmanString.DelChr(TasmanString.CopyStr(date.ToString(), 5, 4), "<", "0");
                int.TryParse(value4, out int result);
                int.TryParse(value5, out int result2);
                int.TryParse(value6, out int result3);
                string value7 = TasmanString.CopyStr(item, 0, 1);
                string text = "";
                string text2 = "";
                // Collects the digits of the term into text. The unit is taken as the last token
                // seen, with "WD" read as one unit.
                for (num5 = 0; num5 < TasmanString.StrLen(item); num5++)
                {
                    text2 = TasmanString.CopyStr(item, num5 + 1, 1);
                    if (Array.IndexOf(array3, text2) != -1)
                    {
                        text += text2;
                    }
                    // A "D" after "W" makes the unit "WD", and the index is advanced past it.
                    if (Array.IndexOf(array2, text2) != -1 && text2 == "W" && TasmanString.CopyStr(item, num5 + 2, 1) == "D")
                    {
                        text2 = "WD";
                        num5++;
                    }
                }
                // A unit with no number counts as 0, and 0 has special meaning for M, Q and Y.
                if (text == "")
                {
                    text = "0";
                }
                int.TryParse(text, out int result4);
                int num6 = 0;
                switch (Array.IndexOf(array2, text2))
                {
                    case 1:
                        num6 = result4;
                        break;
                    case 2:
                        {
                            int num7 = TasmanDateTime.Wochentag(result, result2, result3);
                            // Days to move so that the weekday matches the given number: forward
                            // to the next such weekday for "+", back to the previous one for "-".
                            // The result lies in 1..7 and never 0, so asking for the current
                            // weekday moves a full week. For example, from weekday 3 with target 5
                            // this gives 5 - 3 = 2 forward and 7 - (5 - 3) = 5 back.
                            num6 = (value7 == "-")
                                ? ((num7 <= result4) ? (7 - (result4 - num7)) : (num7 - result4))
                                : ((num7 < result4) ? (result4 - num7) : (7 - (num7 - result4)));
                            break;
                        }
                    case 3:
                        num6 = result4 * 7;
                        break;
                    case 4:
                        if (result4 > 12)
                        {
                            throw new ArgumentException("Function _CALCDATE returns: NUMBER must be lower or equal to 12 when calculating M!");
                        }
                        // "+0M" jumps to the last day of the current month and "-0M" to the first
                        // day. The day count num6 stays 0.
                        if (result4 == 0)
                        {
                            result = ((!(value7 == "-")) ? DaysInMonth(result2, result3) : 1);
                            break;
                        }
                        if (value7 == "-")
                        {
                            result2 -= result4;
                        }
                        else
                        {
                            result2 += result4;
                        }
                        // Month wrap for shifts of at most 12, so only one year carry is needed.
                        // For example, month 2 minus 3 gives -1, which becomes 12 - 1 = 11 of the
                        // previous year. Month 0 becomes 12.
                        if (result2 < 1)
                        {
                            result2 = 12 - Numeric.Abs(result2);
                            result3--;
                        }
                        if (result2 > 12)
                        {
                            result2 = Numeric.Abs(result2) - 12;
                            result3++;
                        }
                        // The day is clamped to the new month's length, so 31 January plus 1 month
                        // becomes 28 or 29 February of the target year.
                        if (result > DaysInMonth(result2, result3))
                        {
                            result = DaysInMonth(result2, result3);
                        }
                        break;
                    case 5:
                        // At most 4 quarters, which is 12 months, so the single-carry wrap below
                        // still holds.
                        if (result4 > 4)
                        {
                            throw new ArgumentException("Function _CALCDATE returns: NUMBER must be lower or equal to 4 by calculating Q!");
                        }
                        // "+0Q" jumps to the last day of the current quarter and "-0Q" to its
                        // first day.
                        if (result4 == 0)
                        {
                            result2 = (result2 - 1) / 3 * 3 + ((!(value7 == "-")) ? 3 : 1);
                            result = ((!(value7 == "-")) ? DaysInMonth(result2, result3) : 1);
                        }
                        else
                        {
                            if (value7 == "-")
                            {
                                result2 -= result4 * 3;
                            }
                            else
                            {
                                result2 += result4 * 3;
                            }
                            if (result2 < 1)
                            {
                                result2 = 12 - Numeric.Abs(result2);
                                result3--;
                            }
                            if (result2 > 12)
                            {
                                result2 = Numeric.Abs(result2) - 12;
                                result3++;
                            }
                            if (result > DaysInMonth(result2, result3))
                            {
                                result = DaysInMonth(result2, result3);
                            }
                        }
                        break;
                    case 6:
                        if (result4 > 9999)
                        {
                            throw new ArgumentException("Function _CALCDATE returns: NUMBER must be lower or equal to 9999 by calculating Y!");
                        }
                        // "+0Y" jumps to 31 December and "-0Y" to 1 January of the same year.
                        if (result4 == 0)
                        {
                            if (value7 == "-")
                            {
                                result = 1;
                                result2 = 1;
                            }
                            else
                            {
                                result = 31;
                                result2 = 12;
                            }
                        }
                        else
                        {
                            if (value7 == "-")
                            {
                                result3 -= result4;
                            }
                            else
                            {
                                result3 += result4;
                            }
                            // Years wrap within 0..9999 instead of failing. For example, year 3
                            // minus 5 gives -2, which becomes 9997.
                            if (result3 < 0)
                            {
                                result3 = 9999 - Numeric.Abs(result3);
                            }
                            if (result3 > 9999)
                            {
                                result3 = Numeric.Abs(result3) - 9999;
                            }
                            if (result > DaysInMonth(result2, result3))
                            {
                                result = DaysInMonth(result2, result3);
                            }
                        }
                        break;
                }
                // The shifted day, month and year become a day count. The count is moved by num6
                // against the sign and then turned back into a date through the slow
                // digit-by-digit search.
                date = ((!(value7 == "-")) ? TasmanDateTime.ReCalc(TasmanDateTime.ANZTAGE_SEIT_NULL(result, result2, result3) + num6) : TasmanDateTime.ReCalc(TasmanDateTime.ANZTAGE_SEIT_NULL(result, result2, result3) - num6));
            }
            return date;
        }

        /// <summary>
        /// Builds a Date from its parts and throws if the culture parser rejects the result, such
        /// as 30 February.
        /// </summary>
        public static Date Dmy2Date(int day, int month, int year)
        {
            Date date = new Date(day, month, year);
            if (!TasmanDateTime.CheckDate(date))
            {
                throw new ArgumentException("Function DMY2DATE returns: date is not correct.");
            }
            return date;
        }

        /// <summary>
        /// what selects the part: 3 returns the year, 2 the month, and any other value the day.
        /// </summary>
        public static int Date2Dmy(DateTime dt, int what)
        {
            if (what == 3)
            {
                return dt.Year;
            }
            if (what == 2)
            {
                return dt.Month;
            }
            return dt.Day;
        }

        public static int Date2Dmy(Date date, int what)
        {
            return TasmanDateTime.Date2Dmy(date.ToDateTime(), what);
        }

        public static int Date2Dwy(DateTime dt, int what)
        {
            return TasmanDateTime.Date2Dwy(TasmanDateTime.Dt2Date(dt), what);
        }

        /// <summary>
        /// what must be 1, 2 or 3, returning the weekday, the week number or the year that week
        /// belongs to. The week rules look like ISO 8601: week 1 is the week containing 4 January.
        /// </summary>
        public static int Date2Dwy(Date date, int what)
        {
            string[] array = new string[] { "", "1", "2", "3" };
            if (Array.IndexOf(array, what.ToString()) == -1)
            {
                throw new ArgumentException("Function DATE2DMY returns: what can only be 1,2 or 3!");
            }
            // Reads the day, month and year from positions 1, 3 and 5 of the date text.
            string text = TasmanString.DelChr(TasmanString.CopyStr(date.ToString(), 1, 2), "<", "0");
            string text2 = TasmanString.DelChr(TasmanString.CopyStr(date.ToString(), 3, 2), "<", "0");
            string text3 = TasmanString.DelChr(TasmanString.CopyStr(date.ToString(), 5, 4), "<", "0");
            int.TryParse(text, out int result);
            int.TryParse(text2, out int result2);
            int.TryParse(text3, out int result3);
            int num = TasmanDateTime.Wochentag(text, text2, text3);
            // num2 is how many days 4 January lies after the start of its week. num3 is therefore
            // the day count of the first day of week 1.
            int num2 = TasmanDateTime.Wochentag("04", "01", text3) - 1;
            int num3 = TasmanDateTime.ANZTAGE_SEIT_NULL("04", "01", text3) - num2;
            int n = TasmanDateTime.ANZTAGE_SEIT_NULL(text, text2, text3);
            int num5;
            // For dates before 4 January, the distance is taken the other way round, num3 - n
            // instead of n - num3, so the integer division does not start from a negative value.
            if (result < 4 && result2 == 1)
            {
                num5 = Numeric.Div(num3 - n, 7) + 1;
            }
            else
            {
                num5 = Numeric.Div(n - num3, 7) + 1;
            }

            // 1 to 3 January can fall before week 1. In that case the date belongs to the last
            // week of the previous year, which is recomputed from that year's 31 December.
            if (result2 == 1 && result < 4)
            {
                int num6 = 4 - result;
                if (num2 < num6)
                {
                    result3--;
                    num2 = TasmanDateTime.Wochentag("04", "01", result3.ToString()) - 1;
                    num3 = TasmanDateTime.ANZTAGE_SEIT_NULL("04", "01", result3.ToString()) - num2;
                    num5 = Numeric.Div(TasmanDateTime.ANZTAGE_SEIT_NULL("31", "12", result3.ToString()) - num3, 7) + 1;
                }
            }
            // Late December dates in the first weekdays (weekday 3 or lower), when 4 January of
            // next year falls on weekday 5 or later, belong to week 1 of the next year.
            if (result2 == 12 && result > 28 && TasmanDateTime.Wochentag("04", "01", (result3 + 1).ToString()) >= 5 && num <= 3)
            {
                num5 = 1;
                result3++;
            }
            switch (Array.IndexOf(array, what.ToString()))
            {
                case 1:
                    return num;
                case 2:
                    return num5;
                case 3:
                    return result3;
                default:
                    return 0;
            }
        }

        public static string FormatDate(DateTime dt, string formatexpr)
        {
            return TasmanDateTime.FormatDate(TasmanDateTime.Dt2Date(dt), formatexpr);
        }

        /// <summary>
        /// Expands the named &lt;Standard,n&gt; and &lt;US Standard,n&gt; shortcuts first. The
        /// expression is then split into literal runs and &lt;...&gt; tags, and each tag is looked
        /// up in array by its position. Unknown tags throw an exception.
        /// </summary>
        public static string FormatDate(Date date, string formatexpr)
        {
            if (!TasmanDateTime.CheckDate(date))
            {
                throw new ArgumentException("Function _FORMATDATE returns: $datetext is not correct.");
            }
            formatexpr = formatexpr.Replace("<Standard,0>", "<Day,2>.<Month,2>.<Year>");
            formatexpr = formatexpr.Replace("<Standard,1>", "<Day,2>-<Month,2>-<Year>");
            formatexpr = formatexpr.Replace("<Standard,2>", "<Day,2><Month,2><Year>D");
            formatexpr = formatexpr.Replace("<Standard,3>", "<Year>-<Month,2>-<Day,2>");
            formatexpr = formatexpr.Replace("<Standard,4>", "<Day>. <Month Text> <Year4>");
            formatexpr = formatexpr.Replace("<Standard,5>", "<Day,2><Month,2><Year>");
            formatexpr = formatexpr.Replace("<Standard,6>", "<Year><Month,2><Day,2>");
            formatexpr = formatexpr.Replace("<Standard,7>", "<Day,2>. <Month Text,3> <Year4>");
            // There is no <Standard,8>. <US Standard,4> expands to text that ends in a tab, and
            // <US Standard,7> gives the same output as <US Standard,6>.
            formatexpr = formatexpr.Replace("<Standard,9>", "<Year4>-<Month,2>-<Day,2>");
            formatexpr = formatexpr.Replace("<US Standard,0>", "<Month,2>/<Day,2>/<Year>");
            formatexpr = formatexpr.Replace("<US Standard,1>", "<Month,2>/<Day,2>/<Year>");
            formatexpr = formatexpr.Replace("<US Standard,2>", "<Month,2><Day,2><Year>D");
            formatexpr = formatexpr.Replace("<US Standard,3>", "<Year>/<Month,2>/<Day,2>");
            formatexpr = formatexpr.Replace("<US Standard,4>", "<Month Text> <Day>. <Year4>\t");
            formatexpr = formatexpr.Replace("<US Standard,5>", "<Month,2><Day,2><Year>");
            formatexpr = formatexpr.Replace("<US Standard,6>", "<Year><Month,2><Day,2>");
            formatexpr = formatexpr.Replace("<US Standard,7>", "<Year><Month,2><Day,2>");
            formatexpr = formatexpr.Replace("<US Standard,9>", "<Year4>-<Month,2>-<Day,2>");
            List<string> list = new List<string>();
            string[] array = new string[]
            {
                "", "Day,2", "Day", "Month,2", "Month", "Month Text", "Month Text,3", "Year4", "Year", "Week", "Week Year", "Week Year4", "Weekday", "Weekday Text"
            };
            int num = 0;
            while (num < TasmanString.StrLen(formatexpr))
            {
                string text = TasmanString.CopyStr(formatexpr, num + 1, 1);
                string item;
                if (text == "<")
                {
                    item = text;
                    int num2 = num + 1;
                    // Reads up to the closing ">". If there is none, reading stops at the end of
                    // the string, so an unclosed tag still becomes one item.
                    while (text != ">")
                    {
                        text = TasmanString.CopyStr(formatexpr, num2 + 1, 1);
                        item += text;
                        if (num2 == TasmanString.StrLen(formatexpr))
                        {
                            text = ">";
                        }
                        num2++;
                    }
                    num = num2 - 1;
                }
                else
                {
                    item = text;
                    int num3 = num + 1;
                    while (text != "<")
                    {
                        text = TasmanString.CopyStr(formatexpr, num3 + 1, 1);
                        if (string.IsNullOrEmpty(text))
                        {
                            text = "<";
                        }
                        if (text != "<")
                        {
                            item += text;
                        }
                        num3++;
                    }
                    // The "- 2" backs up one place before the "<" that ended the run, so the outer
                    // num++ lands on it.
                    num = num3 - 2;
                }
                // Angle brackets become "~" so tags can be told from literal text. Literal text
                // must therefore not start with "~", or it is treated as a tag.
                item = TasmanString.ConvertStr(item, "<>", "~~");
                list.Add(item);
                num++;
            }
            string text2 = "";
            foreach (string item2 in list)
            {
                if (item2 == "")
                {
                    continue;
                }
                if (TasmanString.CopyStr(item2, 0, 1) != "~")
                {
                    text2 += item2;
                    continue;
                }
                if (Array.IndexOf(array, TasmanString.DelChr(item2, "=", "~")) == -1)
                {
                    throw new ArgumentException("Function _FORMAT returns: Wrong $formatexpr!");
                }
                // Each case serves the entry at its index: "Day,2" at index 1 gives the padded day,
                // and "Year4" at index 7 the four-digit year.
                switch (Array.IndexOf(array, TasmanString.DelChr(item2, "=", "~")))
                {
                    case 1:
                        text2 += TasmanString.CopyStr(date.ToString(), 1, 2);
                        break;
                    case 2:
                        text2 += TasmanString.DelChr(TasmanString.CopyStr(date.ToString(), 1, 2), "<", "0");
                        break;
                    case 3:
                        text2 += TasmanString.CopyStr(date.ToString(), 3, 2);
                        break;
                    case 4:
                        text2 += TasmanString.DelChr(TasmanString.CopyStr(date.ToString(), 3, 2), "<", "0");
                        break;
                    case 5:
                        text2 += TasmanDateTime.MonthText(date);
                        break;
                    case 6:
                        text2 += TasmanString.CopyStr(TasmanDateTime.MonthText(date), 0, 3);
                        break;
                    case 7:
                        text2 += TasmanString.CopyStr(date.ToString(), 5, 4);
                        break;
                    case 8:
                        text2 += TasmanString.CopyStr(date.ToString(), 7, 2);
                        break;
                    case 9:
                        // Week and weekday values come from Date2Dwy, so they follow its own
                        // week-1 rules.
                        text2 += TasmanDateTime.Date2Dwy(date, 2);
                        break;
                    case 10:
                        // Assuming a four-digit year, position 3 with length 2 takes the last two
                        // digits, so 2024 gives "24".
                        text2 = text2 + TasmanDateTime.Date2Dwy(date, 2) + " " + TasmanString.CopyStr(TasmanDateTime.Date2Dwy(date, 3).ToString(), 3, 2);
                        break;
                    case 11:
                        text2 = text2 + TasmanDateTime.Date2Dwy(date, 2) + " " + TasmanDateTime.Date2Dwy(date, 3);
                        break;
                    case 12:
                        text2 += TasmanDateTime.Date2Dwy(date, 1);
                        break;
                    case 13:
                        text2 += TasmanDateTime.WeekDayText(date);
                        break;
                }
            }
            return text2;
        }

        public static int Date2Int(DateTime dt)
        {
            return TasmanDateTime.Date2Int(TasmanDateTime.Dt2Date(dt));
        }

        public static int Date2Int(Date date)
        {
            return TasmanDateTime.ANZTAGE_SEIT_NULL(TasmanDateTime.Date2Dmy(date, 1), TasmanDateTime.Date2Dmy(date, 2), TasmanDateTime.Date2Dmy(date, 3));
        }

        public static string MonthText(DateTime dt)
        {
            return TasmanDateTime.MonthText(TasmanDateTime.Dt2Date(dt));
        }

        public static string MonthText(Date date)
        {
            // The month and weekday names are indexed by number from global arrays, so those
            // arrays need a slot at each index that is used.
            return Global.Instance.MonthnoNameArray[TasmanDateTime.Date2Dmy(date, 2)];
        }

        public static string WeekDayText(DateTime dt)
        {
            return TasmanDateTime.WeekDayText(TasmanDateTime.Dt2Date(dt));
        }

        public static string WeekDayText(Date date)
        {
            return Global.Instance.DaynoNameArray[TasmanDateTime.Date2Dwy(date, 1)];
        }

        public static int ANZ_TAGE_IM_JAHR(DateTime dt)
        {
            return TasmanDateTime.ANZ_TAGE_IM_JAHR(TasmanDateTime.Date2Dmy(dt, 3));
        }

        public static int ANZ_TAGE_IM_JAHR(Date date)
        {
            return TasmanDateTime.ANZ_TAGE_IM_JAHR(TasmanDateTime.Date2Dmy(date, 3));
        }

        public static int ANZ_TAGE_IM_JAHR(int year)
        {
            return TasmanDateTime.ANZ_TAGE_IM_JAHR(year.ToString());
        }

        /// <summary>
        /// Leading zeros are stripped before parsing, so "0400" is read as 400.
        /// </summary>
        public static int ANZ_TAGE_IM_JAHR(string year)
        {
            year = TasmanString.DelChr(year, "<", "0");
            if (TasmanDateTime.IST_SCHALTJAHR(year))
            {
                return 366;
            }
            return 365;
        }

        public static bool IST_SCHALTJAHR(DateTime dt)
        {
            return TasmanDateTime.IST_SCHALTJAHR(TasmanDateTime.Date2Dmy(dt, 3));
        }

        public static bool IST_SCHALTJAHR(Date date)
        {
            return TasmanDateTime.IST_SCHALTJAHR(TasmanDateTime.Date2Dmy(date, 3));
        }

        public static bool IST_SCHALTJAHR(int year)
        {
            return TasmanDateTime.IST_SCHALTJAHR(year.ToString());
        }

        public static bool IST_SCHALTJAHR(string year)
        {
            year = TasmanString.DelChr(year, "<", "0");
            int.TryParse(year, out int result);
            // This is the Gregorian rule: every 4th year, except century years that are not
            // divisible by 400. So 1900 is not a leap year and 2000 is.
            if (Numeric.Mod(result, 4) == 0 && (Numeric.Mod(result, 100) != 0 || Numeric.Mod(result, 400) == 0))
            {
                return true;
            }
            return false;
        }

        public static int TAG_IM_JAHR(DateTime dt)
        {
            return TasmanDateTime.TAG_IM_JAHR(TasmanDateTime.Date2Dmy(dt, 1), TasmanDateTime.Date2Dmy(dt, 2), TasmanDateTime.Date2Dmy(dt, 3));
        }

        public static int TAG_IM_JAHR(Date date)
        {
            return TasmanDateTime.TAG_IM_JAHR(TasmanDateTime.Date2Dmy(date, 1), TasmanDateTime.Date2Dmy(date, 2), TasmanDateTime.Date2Dmy(date, 3));
        }

        public static int TAG_IM_JAHR(int day, int month, int year)
        {
            return TasmanDateTime.TAG_IM_JAHR(day.ToString(), month.ToString(), year.ToString());
        }

        /// <summary>
        /// Day of the year, with 1 January as 1. The extra leap day is added only when the month is
        /// after February. Parse failures read as zero, and month 0 yields 0.
        /// </summary>
        public static int TAG_IM_JAHR(string day, string month, string year)
        {
            int[] array = new int[]
            {
                0, 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31
            };
            string value = TasmanString.DelChr(day, "<", "0");
            string value2 = TasmanString.DelChr(month, "<", "0");
            string value3 = TasmanString.DelChr(year, "<", "0");
            int.TryParse(value, out int result);
            int.TryParse(value2, out int result2);
            int.TryParse(value3, out int result3);
            int num = 0;
            for (int i = 0; i < result2; i++)
            {
                if (i + 1 == result2)
                {
                    if (TasmanDateTime.IST_SCHALTJAHR(result3) && result2 > 2)
                    {
                        num++;
                    }
                    num += result;
                }
                else
                {
                    num += array[i + 1];
                }
            }
            return num;
        }

        public static int ANZ_SCHALTJAHRE(DateTime dt)
        {
            return TasmanDateTime.ANZ_SCHALTJAHRE(TasmanDateTime.Date2Dmy(dt, 3));
        }

        public static int ANZ_SCHALTJAHRE(Date date)
        {
            return TasmanDateTime.ANZ_SCHALTJAHRE(TasmanDateTime.Date2Dmy(date, 3));
        }

        public static int ANZ_SCHALTJAHRE(int year)
        {
            return TasmanDateTime.ANZ_SCHALTJAHRE(year.ToString());
        }

        /// <summary>
        /// Counts leap years before the given year, treating year 0 as one of them. For example,
        /// for 2024 this gives 506 - 20 + 5 = 491, with nothing added because 2024 is itself a leap
        /// year. For 2023 it gives 490 + 1 = 491. Year 0 returns 0.
        /// </summary>
        public static int ANZ_SCHALTJAHRE(string year)
        {
            int.TryParse(TasmanString.DelChr(year, "<", "0"), out int result);
            int num = 0;
            if (result != 0)
            {
                num = Numeric.Div(result, 4) - Numeric.Div(result, 100) + Numeric.Div(result, 400);
                if (!TasmanDateTime.IST_SCHALTJAHR(result))
                {
                    num++;
                }
            }
            return num;
        }

        public static int ANZTAGE_SEIT_NULL(DateTime dt)
        {
            return TasmanDateTime.ANZTAGE_SEIT_NULL(TasmanDateTime.Date2Dmy(dt, 1), TasmanDateTime.Date2Dmy(dt, 2), TasmanDateTime.Date2Dmy(dt, 3));
        }

        public static int ANZTAGE_SEIT_NULL(Date date)
        {
            return TasmanDateTime.ANZTAGE_SEIT_NULL(TasmanDateTime.Date2Dmy(date, 1), TasmanDateTime.Date2Dmy(date, 2), TasmanDateTime.Date2Dmy(date, 3));
        }

        public static int ANZTAGE_SEIT_NULL(int day, int month, int year)
        {
            return TasmanDateTime.ANZTAGE_SEIT_NULL(day.ToString(), month.ToString(), year.ToString());
        }

        /// <summary>
        /// Linear day count with 0 as the year origin: 365 days per earlier year, plus the earlier
        /// leap days, plus the day of the year. Every day count in this class is computed here, so
        /// ReCalc and Wochentag depend on it.
        /// </summary>
        public static int ANZTAGE_SEIT_NULL(string day, string month, string year)
        {
            string value = TasmanString.DelChr(day, "<", "0");
            string value2 = TasmanString.DelChr(month, "<", "0");
            string value3 = TasmanString.DelChr(year, "<", "0");
            int.TryParse(value, out int result);
            int.TryParse(value2, out int result2);
            int.TryParse(value3, out int result3);
            return result3 * 365 + TasmanDateTime.ANZ_SCHALTJAHRE(result3) + TasmanDateTime.TAG_IM_JAHR(result, result2, result3);
        }

        public static int Quartal(DateTime dt)
        {
            return TasmanDateTime.Quartal(TasmanDateTime.Date2Dmy(dt, 2));
        }

        public static int Quartal(Date date)
        {
            return TasmanDateTime.Quartal(TasmanDateTime.Date2Dmy(date, 2));
        }

        public static int Quartal(int month)
        {
            return TasmanDateTime.Quartal(month.ToString());
        }

        /// <summary>
        /// Maps months 1..12 to quarters 1..4. Any other value, including text that does not parse
        /// and so counts as zero, throws an exception.
        /// </summary>
        public static int Quartal(string month)
        {
            int.TryParse(TasmanString.DelChr(month, "<", "0"), out int result);
            if (result >= 1 && result <= 3)
            {
                return 1;
            }
            if (result >= 4 && result <= 6)
            {
                return 2;
            }
            if (result >= 7 && result <= 9)
            {
                return 3;
            }
            if (result >= 10 && result <= 12)
            {
                return 4;
            }
            throw new ArgumentException("Function QUARTAL returns: month is not correct!");
        }

        public static int Wochentag(DateTime dt)
        {
            return TasmanDateTime.Wochentag(TasmanDateTime.Date2Dmy(dt, 1), TasmanDateTime.Date2Dmy(dt, 2), TasmanDateTime.Date2Dmy(dt, 3));
        }

        public static int Wochentag(Date date)
        {
            return TasmanDateTime.Wochentag(TasmanDateTime.Date2Dmy(date, 1), TasmanDateTime.Date2Dmy(date, 2), TasmanDateTime.Date2Dmy(date, 3));
        }

        public static int Wochentag(int day, int month, int year)
        {
            return TasmanDateTime.Wochentag(day.ToString(), month.ToString(), year.ToString());
        }

        public static int Wochentag(string day, string month, string year)
        {
            string value = TasmanString.DelChr(day, "<", "0");
            string value2 = TasmanString.DelChr(month, "<", "0");
            string value3 = TasmanString.DelChr(year, "<", "0");
            int.TryParse(value, out int result);
            int.TryParse(value2, out int result2);
            int.TryParse(value3, out int result3);
            // Maps the day count to weekdays 1..7. The offset of 5 lines this count up with the
            // week start that Date2Dwy assumes.
            int num = Numeric.Mod(TasmanDateTime.ANZTAGE_SEIT_NULL(result, result2, result3), 7) + 5;
            if (num > 7)
            {
                num -= 7;
            }
            return num;
        }

        public static Time Dt2Time(DateTime dt)
        {
            return new Time(dt);
        }

        public static Time Time()
        {
            return TasmanDateTime.Dt2Time(DateTime.Now);
        }

        public static bool CheckTime(Time time)
        {
            CultureInfo provider = new CultureInfo("de-DE");
            DateTime result;
            // Validates the time text as HH MM SS and up to seven fraction digits, by parsing it
            // onto a fixed date. The de-DE culture uses "." before the fraction.
            return DateTime.TryParse("1.1.0001 " + TasmanString.CopyStr(time.ToString(), 1, 2) + ":" + TasmanString.CopyStr(time.ToString(), 3, 2) + ":" + TasmanString.CopyStr(time.ToString(), 5, 2) + "." + TasmanString.CopyStr(time.ToString(), 7, 7), provider, DateTimeStyles.None, out result);
        }

        public static bool CheckTime(string time)
        {
            CultureInfo provider = new CultureInfo("de-DE");
            DateTime result;
            // This overload anchors the time to today's date, which is built three times, instead
            // of a fixed date.
            return DateTime.TryParse(TasmanString.CopyStr(new Date(DateTime.Now).ToString(), 1, 2) + "." + TasmanString.CopyStr(new Date(DateTime.Now).ToString(), 3, 2) + "." + TasmanString.CopyStr(new Date(DateTime.Now).ToString(), 5, 4) + " " + TasmanString.CopyStr(time, 1, 2) + ":" + TasmanString.CopyStr(time, 3, 2) + ":" + TasmanString.CopyStr(time, 5, 2) + "." + TasmanString.CopyStr(time, 7, 7), provider, DateTimeStyles.None, out result);
        }

        public static int Time2Int(DateTime dt)
        {
            return TasmanDateTime.Time2Int(TasmanDateTime.Dt2Time(dt));
        }

        public static int Time2Int(Time time)
        {
            // The "T" is removed and the HHMMSS digits are read, so "0930001230000T" becomes the
            // integer 93000.
            int.TryParse(TasmanString.CopyStr(TasmanString.DelChr(time.ToString(), ">", "T"), 1, 6), out int result);
            return result;
        }

        public static string FormatTime(DateTime dt, string formatexpr)
        {
            return TasmanDateTime.FormatTime(TasmanDateTime.Dt2Time(dt), formatexpr);
        }

        /// <summary>
        /// Formats the time text, whose layout is HHMMSS followed by fraction digits. Its tokenizer
        /// works like FormatDate's, but here num is advanced by the for loop.
        /// </summary>
        public static string FormatTime(Time time, string formatexpr)
        {
            string value = time.ToString();
            string value2 = ".";
            if (!TasmanDateTime.CheckTime(value))
            {
                throw new ArgumentException("Function FORMATTIME returns: timetext is not correct.");
            }
            formatexpr = formatexpr.Replace("<Standard,0>", "<Hours24>.<Minutes,2>.<Seconds,2>");
            formatexpr = formatexpr.Replace("<Standard,1>", "<Hours24>.<Minutes,2>.<Seconds,2><Second dec.>");
            formatexpr = formatexpr.Replace("<Standard,2>", "<Hours24,2><Minutes,2><Seconds,2> <Second dec.>T");
            formatexpr = formatexpr.Replace("<Standard,9>", "<Hours24,2>.<Minutes,2>.<Seconds,2><Second dec.>Z");
            formatexpr = formatexpr.Replace("<US Standard,0>", "<Hours12>:<Minutes,2>:<Seconds,2> <AM/PM>");
            formatexpr = formatexpr.Replace("<US Standard,1>", "<Hours12>:<Minutes,2>:<Seconds,2><Second dec.> <AM/PM>");
            formatexpr = formatexpr.Replace("<US Standard,2>", "<Hours24,2><Minutes,2><Seconds,2> <Second dec.>T");
            formatexpr = formatexpr.Replace("<US Standard,9>", "<Hours24,2>:<Minutes,2>:<Seconds,2><Second dec.>Z");
            List<string> list = new List<string>();
            string[] array = new string[]
            {
                "", "Hours12", "Hours24", "Minutes,2", "Minutes", "Seconds,2", "Second dec.", "Second dec.,1", "Second dec.,2", "Second dec.,3", "Second dec.,4", "Second dec.,5", "Second dec.,6", "Second dec.,7", "AM/PM", "Seconds", "Hours24,2"
            };
            int num;
            string value3;
            for (num = 0; num < TasmanString.StrLen(formatexpr); num++)
            {
                value3 = TasmanString.CopyStr(formatexpr, num + 1, 1);
                string item;
                if (value3 == "<")
                {
                    item = value3;
                    int num2 = num + 1;
                    while (value3 != ">")
                    {
                        value3 = TasmanString.CopyStr(formatexpr, num2 + 1, 1);
                        item += value3;
                        if (num2 == TasmanString.StrLen(formatexpr))
                        {
                            value3 = ">";
                        }
                        num2++;
                    }
                    num = num2 - 1;
                }
                else
                {
                    item = value3;
                    int num3 = num + 1;
                    while (value3 != "<")
                    {
                        value3 = TasmanString.CopyStr(formatexpr, num3 + 1, 1);
                        if (string.IsNullOrEmpty(value3))
                        {
                            value3 = "<";
                        }
                        if (value3 != "<")
                        {
                            item += value3;
                        }
                        num3++;
                    }
                    num = num3 - 2;
                }
                item = TasmanString.ConvertStr(item, "<>", "~~");
                list.Add(item);
            }
            value3 = "";
            int.TryParse(TasmanString.CopyStr(value, 0, 2), out int result);
            int num4;
            string value4;
            // 12-hour clock: 0 becomes 12 AM, 12 stays 12 PM, and 13 to 23 become 1 to 11 PM.
            if (result > 12)
            {
                num4 = result - 12;
                value4 = "PM";
            }
            else
            {
                num4 = result;
                value4 = (result == 12) ? "PM" : "AM";
            }
            if (num4 == 0)
            {
                num4 = 12;
            }
            string text = num4.ToString();
            // The hours are re-padded from the parsed value, so both forms are always two digits,
            // "Hours24" as well as "Hours24,2".
            string text2 = result.ToString();
            if (TasmanString.StrLen(text) == 1)
            {
                text = "0" + text;
            }
            if (TasmanString.StrLen(text2) == 1)
            {
                text2 = "0" + text2;
            }
            int.TryParse(TasmanString.CopyStr(value, 3, 2), out int result2);
            string text3 = result2.ToString();
            if (TasmanString.StrLen(text3) == 1)
            {
                text3 = "0" + text3;
            }
            foreach (string item2 in list)
            {
                if (item2 == "")
                {
                    continue;
                }
                if (TasmanString.CopyStr(item2, 0, 1) != "~")
                {
                    value3 += item2;
                    continue;
                }
                if (Array.IndexOf(array, TasmanString.DelChr(item2, "=", "~")) == -1)
                {
                    throw new ArgumentException("Function _FORMAT returns: Wrong $formatexpr!");
                }
                switch (Array.IndexOf(array, TasmanString.DelChr(item2, "=", "~")))
                {
                    case 1:
                        value3 += text;
                        break;
                    case 2:
                        value3 += text2;
                        break;
                    case 3:
                        value3 += TasmanString.CopyStr(text3, 0, 2);
                        break;
                    case 4:
                        value3 += result2.ToString();
                        break;
                    case 5:
                        value3 += TasmanString.CopyStr(value, 5, 2);
                        break;
                    case 6:
                        // "Second dec." and "Second dec.,3" both give three fraction digits. Each
                        // ",n" form emits n digits after a ".".
                        value3 = value3 + value2 + TasmanString.CopyStr(value, 7, 3);
                        break;
                    case 7:
                        value3 = value3 + value2 + TasmanString.CopyStr(value, 7, 1);
                        break;
                    case 8:
                        value3 = value3 + value2 + TasmanString.CopyStr(value, 7, 2);
                        break;
                    case 9:
                        value3 = value3 + value2 + TasmanString.CopyStr(value, 7, 3);
                        break;
                    case 10:
                        value3 = value3 + value2 + TasmanString.CopyStr(value, 7, 4);
                        break;
                    case 11:
                        value3 = value3 + value2 + TasmanString.CopyStr(value, 7, 5);
                        break;
                    case 12:
                        value3 = value3 + value2 + TasmanString.CopyStr(value, 7, 6);
                        break;
                    case 13:
                        value3 = value3 + value2 + TasmanString.CopyStr(value, 7, 7);
                        break;
                    case 14:
                        value3 += value4;
                        break;
                    case 15:
                        value3 += TasmanString.CopyStr(value, 5, 2);
                        break;
                    case 16:
                        value3 += text2;
                        break;
                }
            }
            return value3;
        }
    }
}

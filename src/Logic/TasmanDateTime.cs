/*
 * Converts between DateTime values, the library's Date and Time text types, and a day count since
 * year zero, and it checks, shifts and formats dates and times. ANZTAGE_SEIT_NULL builds the day
 * count from day, month and year through ANZ_SCHALTJAHRE and TAG_IM_JAHR, and Wochentag, Date2Dwy
 * and CalcDate all rest on that count. ReCalc turns a count back into a Date by a digit-by-digit
 * search, so CalcDate can do its shifting on plain integers and then rebuild the date. Most
 * methods read day, month and year, or hours, minutes, seconds and fraction digits, from fixed
 * positions of the Date and Time text. FormatDate and FormatTime first expand named shortcuts and
 * then share one tokenizer that splits <...> tags from literal text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Cysaria.Tasman.Api.Logic
{
    /// <summary>
    /// Keeps no fields of its own; every method is static and works from its arguments, the local
    /// clock or the name arrays read through Global.Instance.
    /// </summary>
    public static class TasmanDateTime
    {
        /// <summary>
        /// Turns a day count from ANZTAGE_SEIT_NULL back into a Date. It narrows the year one
        /// decimal digit at a time, then finds the month and then the day, each time keeping the
        /// candidate whose range of day counts holds the target. For example, 739255 falls in
        /// 2000..2999, then 2000..2099, 2020..2029 and 2024, then January, and day 4 matches
        /// exactly, giving the text "04012024". Only years 0 to 9999 are searched.
        /// </summary>
        private static Date ReCalc(int daysSinceYearZero)
        {
            // Index 0 is padding, so month numbers index the array directly; February is raised to
            // 29 below once the searched year is known to be a leap year.
            int[] daysPerMonth = new int[] { 0, 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };
            // This text is what the method returns when no year from 0 to 9999 contains the count,
            // for example for a negative count or one past 31 December 9999.
            string dateText = "0D";
            // Upper bound day for the year-range tests; inside the month loop it is replaced by
            // each month's own last day.
            string lastday = "31";
            for (int d = 0; d <= 9; d++)
            {
                int year = d * 1000;
                // The loop variable d is reused by every nested loop. The digit found at each
                // level is first saved in thousands, hundreds and tens, because the inner loop
                // overwrites d.
                if (TasmanDateTime.ANZTAGE_SEIT_NULL("1", "1", year.ToString()) <= daysSinceYearZero && daysSinceYearZero <= TasmanDateTime.ANZTAGE_SEIT_NULL(lastday, "12", (year + 999).ToString()))
                {
                    // Each level compares the count with the day counts of 1 January of the
                    // block's first year and 31 December of its last year, so blocks of 1000, 100,
                    // 10 and 1 years do not overlap and at most one digit matches per level.
                    int thousands = d;
                    for (d = 0; d <= 9; d++)
                    {
                        year = thousands * 1000 + d * 100;
                        if (TasmanDateTime.ANZTAGE_SEIT_NULL("1", "1", year.ToString()) <= daysSinceYearZero && daysSinceYearZero <= TasmanDateTime.ANZTAGE_SEIT_NULL(lastday, "12", (year + 99).ToString()))
                        {
                            int hundreds = d;
                            for (d = 0; d <= 9; d++)
                            {
                                year = thousands * 1000 + hundreds * 100 + d * 10;
                                if (TasmanDateTime.ANZTAGE_SEIT_NULL("1", "1", year.ToString()) <= daysSinceYearZero && daysSinceYearZero <= TasmanDateTime.ANZTAGE_SEIT_NULL(lastday, "12", (year + 9).ToString()))
                                {
                                    int tens = d;
                                    for (d = 0; d <= 9; d++)
                                    {
                                        year = thousands * 1000 + hundreds * 100 + tens * 10 + d;
                                        // At the unit level the range is a single year, so both
                                        // bounds use year.
                                        if (TasmanDateTime.ANZTAGE_SEIT_NULL("1", "1", year.ToString()) <= daysSinceYearZero && daysSinceYearZero <= TasmanDateTime.ANZTAGE_SEIT_NULL(lastday, "12", year.ToString()))
                                        {
                                            for (d = 1; d <= 12; d++)
                                            {
                                                // The leap-year test uses the year found by the four
                                                // digit loops and runs before lastday is taken, so
                                                // February's upper bound is 29 in leap years.
                                                if (d == 2 && TasmanDateTime.IST_SCHALTJAHR(year))
                                                {
                                                    daysPerMonth[2] = 29;
                                                }
                                                lastday = daysPerMonth[d].ToString();
                                                if (TasmanDateTime.ANZTAGE_SEIT_NULL("1", d.ToString(), year.ToString()) <= daysSinceYearZero && daysSinceYearZero <= TasmanDateTime.ANZTAGE_SEIT_NULL(lastday, d.ToString(), year.ToString()))
                                                {
                                                    int month = d;
                                                    for (d = 1; d <= daysPerMonth[month]; d++)
                                                    {
                                                        // At the day level the count must match exactly
                                                        // rather than fall in a range, since each day has a
                                                        // single count.
                                                        if (TasmanDateTime.ANZTAGE_SEIT_NULL(d, month, year) == daysSinceYearZero)
                                                        {
                                                            string dayText = d.ToString();
                                                            if (d <= 9)
                                                            {
                                                                dayText = "0" + d.ToString();
                                                            }
                                                            string monthText = month.ToString();
                                                            if (month <= 9)
                                                            {
                                                                monthText = "0" + month.ToString();
                                                            }
                                                            // Pads the year to four digits by its length: 987
                                                            // becomes "0987", 45 becomes "0045" and 7 becomes
                                                            // "0007", while four-digit years pass through. With
                                                            // the padded day and month this gives the
                                                            // eight-character day-month-year text.
                                                            string yearText = ((TasmanString.StrLen(year.ToString()) == 3) ? ("0" + year.ToString()) : ((TasmanString.StrLen(year.ToString()) != 2) ? ((TasmanString.StrLen(year.ToString()) != 1) ? year.ToString() : ("000" + year.ToString())) : ("00" + year.ToString())));
                                                            dateText = dayText + monthText + yearText;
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
            return new Date(dateText);
        }

        /// <summary>
        /// The other DateTime overloads in this class go through this wrapper and then reuse their
        /// Date overloads.
        /// </summary>
        public static Date Dt2Date(DateTime dt)
        {
            return new Date(dt);
        }

        public static Date Today()
        {
            return TasmanDateTime.Dt2Date(DateTime.Now);
        }

        /// <summary>
        /// Reads the clock twice, once for the date through Today and once for the time through
        /// Time, and joins the two parts in CreateDateTime.
        /// </summary>
        public static DateTime CurrentDateTime()
        {
            return TasmanDateTime.CreateDateTime(TasmanDateTime.Today(), TasmanDateTime.Time());
        }

        /// <summary>
        /// Builds a DateTime from the date's day, month and year and the time's hours, minutes,
        /// seconds and milliseconds. Hours, minutes and seconds come back from FormatTime as text
        /// and are parsed, so a part that does not parse stays 0. Only one of the two arguments may
        /// be empty; the empty one is replaced by a value built with false.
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
            int.TryParse(TasmanDateTime.FormatTime(time, "<Hours24>"), out int hours);
            int.TryParse(TasmanDateTime.FormatTime(time, "<Minutes,2>"), out int minutes);
            int.TryParse(TasmanDateTime.FormatTime(time, "<Seconds,2>"), out int seconds);
            // Milliseconds are the three fraction digits that follow HHMMSS in the time text, so a
            // text such as "0930001230000T" yields 123.
            int.TryParse(TasmanString.CopyStr(time.ToString(), 7, 3), out int milliseconds);
            // The DateTime constructor throws for parts outside its ranges, such as year 0 or a
            // day that the month does not have.
            return new DateTime(TasmanDateTime.Date2Dmy(date, 3), TasmanDateTime.Date2Dmy(date, 2), TasmanDateTime.Date2Dmy(date, 1), hours, minutes, seconds, milliseconds);
        }

        /// <summary>
        /// Joins the current date text and the current time text with no separator, taken from two
        /// separate clock reads.
        /// </summary>
        public static string Timestamp()
        {
            return TasmanDateTime.Today()?.ToString() + TasmanDateTime.Time().ToString();
        }

        /// <summary>
        /// The same joined text for a given DateTime, with one value feeding both the date and the
        /// time part.
        /// </summary>
        public static string Timestamp(DateTime dt)
        {
            return new Date(dt)?.ToString() + new Time(dt).ToString();
        }

        /// <summary>
        /// A null date contributes an empty string through the null-conditional, so the result is
        /// then only the time text.
        /// </summary>
        public static string Timestamp(Date date, Time time)
        {
            return date?.ToString() + time.ToString();
        }

        /// <summary>
        /// Rearranges the date text as "DD.MM.YYYY 00:00:00" and reports whether it parses under
        /// the de-DE culture. A day the month does not have, such as 31 February, makes the parse
        /// fail, so the result is false and no exception is thrown.
        /// </summary>
        public static bool CheckDate(Date date)
        {
            CultureInfo provider = new CultureInfo("de-DE");
            DateTime result;
            // Positions 1, 3 and 5 of the DDMMYYYY text, as in the string overload below.
            return DateTime.TryParse(TasmanString.CopyStr(date.ToString(), 1, 2) + "." + TasmanString.CopyStr(date.ToString(), 3, 2) + "." + TasmanString.CopyStr(date.ToString(), 5, 4) + " 00:00:00", provider, DateTimeStyles.None, out result);
        }

        /// <summary>
        /// The same test on raw day-month-year text, so "29022023" gives false and "29022024" gives
        /// true.
        /// </summary>
        public static bool CheckDate(string date)
        {
            CultureInfo provider = new CultureInfo("de-DE");
            DateTime result;
            return DateTime.TryParse(TasmanString.CopyStr(date, 1, 2) + "." + TasmanString.CopyStr(date, 3, 2) + "." + TasmanString.CopyStr(date, 5, 4) + " 00:00:00", provider, DateTimeStyles.None, out result);
        }

        /// <summary>
        /// Converts the DateTime to a Date, applies the expression through the Date overload and
        /// converts the result back.
        /// </summary>
        public static DateTime CalcDate(string dateExpression, DateTime dt)
        {
            return TasmanDateTime.CalcDate(dateExpression, TasmanDateTime.Dt2Date(dt)).ToDateTime();
        }

        /// <summary>
        /// Applies a date expression such as "+3D", "-2WD" or "+1M-1D" to date, with an empty date
        /// meaning today. The first pass splits the expression into signed terms and sets invalid on
        /// any syntax error. The second pass applies each term in order, so every later term starts
        /// from the previous result.
        /// </summary>
        public static Date CalcDate(string dateExpression, Date date)
        {
            // A null or empty date makes the calculation start from today's date.
            if (date.IsNullOrEmpty())
            {
                date = TasmanDateTime.Today();
            }
            string[] signs = new string[] { "", "+", "-" };
            // The index of a letter in units is its case number in the switch below: D 1, WD 2, W
            // 3, M 4, Q 5 and Y 6.
            string[] units = new string[] { "", "D", "WD", "W", "M", "Q", "Y" };
            string[] digits = new string[] { "", "0", "1", "2", "3", "4", "5", "6", "7", "8", "9" };
            // "C" is the only mark; a digit directly after it makes the expression invalid.
            string[] currentMarks = new string[] { "", "C" };
            // Starts with one empty term, and each later sign opens a new one, so "+1M-1D" ends as
            // the two terms "+1M" and "-1D".
            List<string> terms = new List<string> { "" };
            // termIndex is the index of the current term in terms. lastSign, lastCurrentMark and
            // lastUnit record the positions of the last sign, "C" and unit letter, and are used to
            // reject adjacent repeats.
            int termIndex = 0;
            bool invalid = false;
            int lastSign = 0;
            int lastCurrentMark = 0;
            int lastUnit = 0;
            int position;
            // Each character is classified as sign, unit, digit or mark, tested in that order; the
            // flags keep a character from being counted twice.
            for (position = 0; position < TasmanString.StrLen(dateExpression); position++)
            {
                bool isSign = false;
                bool isUnit = false;
                bool isDigit = false;
                bool isCurrentMark = false;
                string character = TasmanString.CopyStr(dateExpression, position + 1, 1);
                if (Array.IndexOf(signs, character) != -1)
                {
                    // A sign directly after another sign, as in "+-3D", is an error. Because lastSign
                    // starts at 0, a sign at position 1 after an unsigned first character is also
                    // rejected.
                    if (lastSign + 1 == position)
                    {
                        invalid = true;
                    }
                    // A sign at position 0 belongs to the first term that already exists; a sign
                    // anywhere else starts a new term.
                    if (position != 0)
                    {
                        termIndex++;
                        terms.Add("");
                    }
                    if (position == 0)
                    {
                        terms[termIndex] += character;
                    }
                    else
                    {
                        terms[termIndex] += character;
                    }
                    isSign = true;
                    lastSign = position;
                }
                if (!isSign && Array.IndexOf(units, character) != -1)
                {
                    // Two unit letters in a row are allowed only as "W" followed by "D": this test
                    // rejects a second letter after anything but "W", and the next one rejects a
                    // second letter other than "D". So "WD" passes, "DW" fails the first test and
                    // "WW" the second.
                    if (lastUnit + 1 == position && TasmanString.CopyStr(terms[termIndex], TasmanString.StrLen(terms[termIndex]), 1) != "W" && lastUnit != 0)
                    {
                        invalid = true;
                    }
                    if (lastUnit + 1 == position && character != "D" && lastUnit != 0)
                    {
                        invalid = true;
                    }
                    // lastCharacter is used only in a branch that can never be taken, because this
                    // block already requires character to be a unit letter. All three branches
                    // append the letter.
                    string lastCharacter = ((termIndex != 0) ? TasmanString.CopyStr(terms[termIndex], TasmanString.StrLen(terms[termIndex]), 1) : character);
                    if (Array.IndexOf(units, character) != -1)
                    {
                        terms[termIndex] += character;
                    }
                    else if (Array.IndexOf(currentMarks, lastCharacter) != -1)
                    {
                        terms[termIndex] += character;
                    }
                    else
                    {
                        terms[termIndex] += character;
                    }
                    isUnit = true;
                    lastUnit = position;
                }
                if (!isSign && !isUnit && Array.IndexOf(digits, character) != -1)
                {
                    // The character before the digit in the current term, the first term too.
                    string previousCharacter = TasmanString.CopyStr(terms[termIndex], TasmanString.StrLen(terms[termIndex]), 1);
                    // A digit extends a number already in the term and also starts one after a
                    // sign; a digit straight after "C" makes the expression invalid.
                    if (Array.IndexOf(digits, previousCharacter) != -1)
                    {
                        terms[termIndex] += character;
                    }
                    else if (Array.IndexOf(currentMarks, previousCharacter) != -1)
                    {
                        invalid = true;
                    }
                    else
                    {
                        terms[termIndex] += character;
                    }
                    isDigit = true;
                }
                if (!isSign && !isUnit && !isDigit && Array.IndexOf(currentMarks, character) != -1)
                {
                    // A "C" directly after another "C" that is past position 0 makes the
                    // expression invalid.
                    if (lastCurrentMark + 1 == position && lastCurrentMark != 0)
                    {
                        invalid = true;
                    }
                    isCurrentMark = true;
                    if (position == 0)
                    {
                        terms[termIndex] += character;
                    }
                    else
                    {
                        terms[termIndex] += character;
                    }
                    lastCurrentMark = position;
                }
                // A term with no leading sign gets "+", so "3D" is read as "+3D".
                if (position == 0 && !isSign)
                {
                    terms[termIndex] = "+" + terms[termIndex];
                }
                // A sign as the last character would leave an empty term, so it makes the
                // expression invalid.
                if (position == TasmanString.StrLen(dateExpression) - 1 && isSign)
                {
                    invalid = true;
                }
                // Any character outside the four sets makes the expression invalid, including
                // spaces and lower-case letters, because the lookups are case-sensitive.
                if (!isSign && !isUnit && !isDigit && !isCurrentMark)
                {
                    invalid = true;
                }
            }
            // Every syntax error only sets the flag, so all of them are reported by this single
            // exception before the date is touched.
            if (invalid)
            {
                throw new ArgumentException("Function _Calcdate returns: DateExpression is not correct!");
            }
            // Month lengths; February has 29 days in the leap years of the month's own year.
            int[] daysPerMonth = new int[] { 0, 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };
            int DaysInMonth(int month, int year) => month == 2 && TasmanDateTime.IST_SCHALTJAHR(year) ? 29 : daysPerMonth[month];
            // Terms are applied left to right, so "+1M-1D" from 31 January 2024 first gives 29
            // February 2024 and then 28 February 2024.
            foreach (string term in terms)
            {
                // Day, month and year are re-read from the running date for each term. These
                // positions (1, 3, 5) assume the DDMMYYYY layout that ReCalc produces.
                string dayText = TasmanString.DelChr(TasmanString.CopyStr(date.ToString(), 1, 2), "<", "0");
                string monthText = TasmanString.DelChr(TasmanString.CopyStr(date.ToString(), 3, 2), "<", "0");
                string yearText = TasmanString.DelChr(TasmanString.CopyStr(date.ToString(), 5, 4), "<", "0");
                int.TryParse(dayText, out int day);
                int.TryParse(monthText, out int month);
                int.TryParse(yearText, out int year);
                // The sign is read from the start of the term; the parsing pass gives every term a
                // leading "+" or "-".
                string sign = TasmanString.CopyStr(term, 0, 1);
                string amountText = "";
                string unit = "";
                // Collects the digits of the term into amountText. The unit is taken as the last
                // token seen, with "WD" read as one unit.
                for (position = 0; position < TasmanString.StrLen(term); position++)
                {
                    unit = TasmanString.CopyStr(term, position + 1, 1);
                    if (Array.IndexOf(digits, unit) != -1)
                    {
                        amountText += unit;
                    }
                    // A "D" after "W" makes the unit "WD", and the index is advanced past it.
                    if (Array.IndexOf(units, unit) != -1 && unit == "W" && TasmanString.CopyStr(term, position + 2, 1) == "D")
                    {
                        unit = "WD";
                        position++;
                    }
                }
                // A term without digits counts as 0, so "+M" means the same as "+0M", the last day
                // of the current month.
                if (amountText == "")
                {
                    amountText = "0";
                }
                int.TryParse(amountText, out int amount);
                int dayShift = 0;
                // A term whose last token is not a unit letter, for example the mark "C", matches
                // no case. dayShift then stays 0 and the date is rebuilt unchanged.
                switch (Array.IndexOf(units, unit))
                {
                    case 1:
                        // D moves plain days; the direction comes from the sign when ReCalc is
                        // called at the end.
                        dayShift = amount;
                        break;
                    case 2:
                        {
                            // Weekday of the running date, 1 to 7 with Monday as 1; amount is the
                            // target weekday in the same numbering.
                            int weekday = TasmanDateTime.Wochentag(day, month, year);
                            // Days to move so that the weekday matches the given number: forward
                            // to the next such weekday for "+", back to the previous one for "-".
                            // The result lies in 1..7 and never 0, so asking for the current
                            // weekday moves a full week. For example, from weekday 3 with target 5
                            // this gives 5 - 3 = 2 forward and 7 - (5 - 3) = 5 back.
                            dayShift = (sign == "-")
                                ? ((weekday <= amount) ? (7 - (amount - weekday)) : (weekday - amount))
                                : ((weekday < amount) ? (amount - weekday) : (7 - (weekday - amount)));
                            break;
                        }
                    case 3:
                        // W moves whole weeks of 7 days each.
                        dayShift = amount * 7;
                        break;
                    case 4:
                        // Capping the amount at 12 means one wrap step below is enough to bring
                        // the month back into range.
                        if (amount > 12)
                        {
                            throw new ArgumentException("Function _CALCDATE returns: NUMBER must be lower or equal to 12 when calculating M!");
                        }
                        // "+0M" jumps to the last day of the current month and "-0M" to the first
                        // day. The day count dayShift stays 0.
                        if (amount == 0)
                        {
                            day = ((sign != "-") ? DaysInMonth(month, year) : 1);
                            break;
                        }
                        if (sign == "-")
                        {
                            month -= amount;
                        }
                        else
                        {
                            month += amount;
                        }
                        // A single step brings the month back into 1..12: 2 minus 5 is -3, giving
                        // 9 of the previous year, and 11 plus 3 is 14, giving 2 of the next year;
                        // 3 minus 3 is 0, giving 12 of the previous year.
                        if (month < 1)
                        {
                            month = 12 - Numeric.Abs(month);
                            year--;
                        }
                        if (month > 12)
                        {
                            month = Numeric.Abs(month) - 12;
                            year++;
                        }
                        // The day is clamped to the new month's length, so 31 January plus 1 month
                        // becomes 28 or 29 February of the target year.
                        if (day > DaysInMonth(month, year))
                        {
                            day = DaysInMonth(month, year);
                        }
                        break;
                    case 5:
                        // At most 4 quarters keeps the shift within 12 months, so one wrap step is
                        // enough here too.
                        if (amount > 4)
                        {
                            throw new ArgumentException("Function _CALCDATE returns: NUMBER must be lower or equal to 4 by calculating Q!");
                        }
                        // "+0Q" jumps to the last day of the current quarter and "-0Q" to its
                        // first day.
                        if (amount == 0)
                        {
                            // (month - 1) / 3 * 3 is the month just before the quarter starts; for
                            // May it is 3, giving 6 for "+0Q" and 4 for "-0Q".
                            month = (month - 1) / 3 * 3 + ((sign != "-") ? 3 : 1);
                            day = ((sign != "-") ? DaysInMonth(month, year) : 1);
                        }
                        else
                        {
                            if (sign == "-")
                            {
                                month -= amount * 3;
                            }
                            else
                            {
                                month += amount * 3;
                            }
                            // The same one-step wrap as for months, applied to a shift of three
                            // months per quarter.
                            if (month < 1)
                            {
                                month = 12 - Numeric.Abs(month);
                                year--;
                            }
                            if (month > 12)
                            {
                                month = Numeric.Abs(month) - 12;
                                year++;
                            }
                            if (day > DaysInMonth(month, year))
                            {
                                day = DaysInMonth(month, year);
                            }
                        }
                        break;
                    case 6:
                        // Capping the amount at 9999 keeps the year within one wrap step of the
                        // 0..9999 range.
                        if (amount > 9999)
                        {
                            throw new ArgumentException("Function _CALCDATE returns: NUMBER must be lower or equal to 9999 by calculating Y!");
                        }
                        // "+0Y" moves to 31 December of the current year and "-0Y" to 1 January.
                        if (amount == 0)
                        {
                            if (sign == "-")
                            {
                                day = 1;
                                month = 1;
                            }
                            else
                            {
                                day = 31;
                                month = 12;
                            }
                        }
                        else
                        {
                            if (sign == "-")
                            {
                                year -= amount;
                            }
                            else
                            {
                                year += amount;
                            }
                            // Years wrap around the 0..9999 range: 9990 plus 20 is 10010, giving
                            // 11, and 5 minus 10 is -5, giving 9994.
                            if (year < 0)
                            {
                                year = 9999 - Numeric.Abs(year);
                            }
                            if (year > 9999)
                            {
                                year = Numeric.Abs(year) - 9999;
                            }
                            // This clamp matters for 29 February: 29 February 2024 plus 1 year
                            // becomes 28 February 2025.
                            if (day > DaysInMonth(month, year))
                            {
                                day = DaysInMonth(month, year);
                            }
                        }
                        break;
                }
                // The shifted day, month and year become a day count. The count is moved by dayShift
                // against the sign and then turned back into a date through the slow
                // digit-by-digit search.
                date = ((sign != "-") ? TasmanDateTime.ReCalc(TasmanDateTime.ANZTAGE_SEIT_NULL(day, month, year) + dayShift) : TasmanDateTime.ReCalc(TasmanDateTime.ANZTAGE_SEIT_NULL(day, month, year) - dayShift));
            }
            return date;
        }

        /// <summary>
        /// Builds the Date from the three numbers and throws when CheckDate rejects it, for example
        /// for 30 February.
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
        /// what selects the part: 3 gives the year, 2 the month, and any other value, 1 included,
        /// gives the day.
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

        /// <summary>
        /// Converts to a DateTime first and then picks the part with the same what rule.
        /// </summary>
        public static int Date2Dmy(Date date, int what)
        {
            return TasmanDateTime.Date2Dmy(date.ToDateTime(), what);
        }

        public static int Date2Dwy(DateTime dt, int what)
        {
            return TasmanDateTime.Date2Dwy(TasmanDateTime.Dt2Date(dt), what);
        }

        /// <summary>
        /// Returns, by what, the weekday (1), the week number (2) or the year that week is counted
        /// in (3). Weekdays follow Wochentag, with Monday as 1.
        /// </summary>
        public static int Date2Dwy(Date date, int what)
        {
            string[] whatValues = new string[] { "", "1", "2", "3" };
            // Only 1, 2 and 3 pass; 0 is rejected as well, because its text "0" is not in the
            // list, even though index 0 holds the empty string.
            if (Array.IndexOf(whatValues, what.ToString()) == -1)
            {
                throw new ArgumentException("Function DATE2DMY returns: what can only be 1,2 or 3!");
            }
            // Reads the day, month and year from positions 1, 3 and 5 of the date text.
            string dayText = TasmanString.DelChr(TasmanString.CopyStr(date.ToString(), 1, 2), "<", "0");
            string monthText = TasmanString.DelChr(TasmanString.CopyStr(date.ToString(), 3, 2), "<", "0");
            string yearText = TasmanString.DelChr(TasmanString.CopyStr(date.ToString(), 5, 4), "<", "0");
            int.TryParse(dayText, out int day);
            int.TryParse(monthText, out int month);
            int.TryParse(yearText, out int year);
            int weekday = TasmanDateTime.Wochentag(dayText, monthText, yearText);
            // january4Offset is how many days 4 January lies after the start of its week.
            // week1Start is therefore the day count of the first day of week 1.
            int january4Offset = TasmanDateTime.Wochentag("04", "01", yearText) - 1;
            // For 2024, 4 January is weekday 4, so the offset is 3 and week 1 starts on 1 January
            // 2024. 10 January lies 9 days later, and 9 / 7 + 1 gives week 2.
            int week1Start = TasmanDateTime.ANZTAGE_SEIT_NULL("04", "01", yearText) - january4Offset;
            int dayCount = TasmanDateTime.ANZTAGE_SEIT_NULL(dayText, monthText, yearText);
            int week;
            // For dates before 4 January, the distance is taken the other way round,
            // week1Start - dayCount instead of dayCount - week1Start, so the integer division does
            // not start from a negative value.
            if (day < 4 && month == 1)
            {
                week = Numeric.Div(week1Start - dayCount, 7) + 1;
            }
            else
            {
                week = Numeric.Div(dayCount - week1Start, 7) + 1;
            }

            // A date in the first three days of January that lies before the Monday of week 1 is
            // counted in the last week of the previous year. For 2 January 2021 the offset is 0,
            // which is less than the 2 days before 4 January, so the year becomes 2020. Week 1 of
            // 2020 began on 30 December 2019, and 31 December 2020 is 367 days later, giving week
            // 53.
            if (month == 1 && day < 4)
            {
                int daysBeforeJanuary4 = 4 - day;
                if (january4Offset < daysBeforeJanuary4)
                {
                    year--;
                    january4Offset = TasmanDateTime.Wochentag("04", "01", year.ToString()) - 1;
                    week1Start = TasmanDateTime.ANZTAGE_SEIT_NULL("04", "01", year.ToString()) - january4Offset;
                    week = Numeric.Div(TasmanDateTime.ANZTAGE_SEIT_NULL("31", "12", year.ToString()) - week1Start, 7) + 1;
                }
            }
            // Late December dates in the first weekdays (weekday 3 or lower), when 4 January of
            // next year falls on weekday 5 or later, belong to week 1 of the next year.
            if (month == 12 && day > 28 && TasmanDateTime.Wochentag("04", "01", (year + 1).ToString()) >= 5 && weekday <= 3)
            {
                // For example, 30 December 2024 is weekday 1 and 4 January 2025 is weekday 6, so
                // that date is reported as week 1 of 2025.
                week = 1;
                year++;
            }
            // what was already checked to be 1, 2 or 3, so this lookup maps it straight to one of
            // the three results.
            switch (Array.IndexOf(whatValues, what.ToString()))
            {
                case 1:
                    return weekday;
                case 2:
                    return week;
                case 3:
                    return year;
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
        /// up in tags by its position. Unknown tags throw an exception.
        /// </summary>
        public static string FormatDate(Date date, string formatexpr)
        {
            // An invalid date stops formatting with an exception before any tag is read.
            if (!TasmanDateTime.CheckDate(date))
            {
                throw new ArgumentException("Function _FORMATDATE returns: $datetext is not correct.");
            }
            // The shortcuts are expanded by plain text replacement, so they can sit anywhere in
            // the expression, mixed with literal text and other tags.
            formatexpr = formatexpr.Replace("<Standard,0>", "<Day,2>.<Month,2>.<Year>");
            formatexpr = formatexpr.Replace("<Standard,1>", "<Day,2>-<Month,2>-<Year>");
            formatexpr = formatexpr.Replace("<Standard,2>", "<Day,2><Month,2><Year>D");
            formatexpr = formatexpr.Replace("<Standard,3>", "<Year>-<Month,2>-<Day,2>");
            formatexpr = formatexpr.Replace("<Standard,4>", "<Day>. <Month Text> <Year4>");
            formatexpr = formatexpr.Replace("<Standard,5>", "<Day,2><Month,2><Year>");
            formatexpr = formatexpr.Replace("<Standard,6>", "<Year><Month,2><Day,2>");
            formatexpr = formatexpr.Replace("<Standard,7>", "<Day,2>. <Month Text,3> <Year4>");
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
            List<string> parts = new List<string>();
            // The position of each name in this array is its case number in the switch below;
            // index 0 holds the empty string.
            string[] tags = new string[]
            {
                "", "Day,2", "Day", "Month,2", "Month", "Month Text", "Month Text,3", "Year4", "Year", "Week", "Week Year", "Week Year4", "Weekday", "Weekday Text"
            };
            int position = 0;
            // Each pass takes either one <...> tag with its brackets or one run of literal text up
            // to the next "<", so "<Day,2>.<Month,2>" becomes "<Day,2>", "." and "<Month,2>".
            while (position < TasmanString.StrLen(formatexpr))
            {
                string character = TasmanString.CopyStr(formatexpr, position + 1, 1);
                string item;
                if (character == "<")
                {
                    item = character;
                    int tagEnd = position + 1;
                    while (character != ">")
                    {
                        character = TasmanString.CopyStr(formatexpr, tagEnd + 1, 1);
                        item += character;
                        // When the end of the expression is reached without a ">", the inner loop
                        // stops there.
                        if (tagEnd == TasmanString.StrLen(formatexpr))
                        {
                            character = ">";
                        }
                        tagEnd++;
                    }
                    // tagEnd is one past the ">", so after the position++ below the next pass
                    // starts on the character after the tag.
                    position = tagEnd - 1;
                }
                else
                {
                    item = character;
                    int runEnd = position + 1;
                    while (character != "<")
                    {
                        character = TasmanString.CopyStr(formatexpr, runEnd + 1, 1);
                        // Reaching the end of the expression ends the literal run as if a "<" had
                        // been found.
                        if (string.IsNullOrEmpty(character))
                        {
                            character = "<";
                        }
                        if (character != "<")
                        {
                            item += character;
                        }
                        runEnd++;
                    }
                    // The "- 2" backs up one place before the "<" that ended the run, so the outer
                    // position++ lands on it.
                    position = runEnd - 2;
                }
                // After this conversion, tag parts start with "~", and the second loop uses that
                // to tell them apart from literal text.
                item = TasmanString.ConvertStr(item, "<>", "~~");
                parts.Add(item);
                position++;
            }
            string formatted = "";
            foreach (string part in parts)
            {
                if (part == "")
                {
                    continue;
                }
                if (TasmanString.CopyStr(part, 0, 1) != "~")
                {
                    formatted += part;
                    continue;
                }
                // The name is looked up with the "~" marks removed, and a name not in tags, such
                // as a misspelled one, throws instead of being output as text.
                if (Array.IndexOf(tags, TasmanString.DelChr(part, "=", "~")) == -1)
                {
                    throw new ArgumentException("Function _FORMAT returns: Wrong $formatexpr!");
                }
                // Each case serves the entry at its index: "Day,2" at index 1 gives the padded day,
                // and "Year4" at index 7 the four-digit year.
                switch (Array.IndexOf(tags, TasmanString.DelChr(part, "=", "~")))
                {
                    case 1:
                        // Day, month and year come from fixed places in the date text: the day at
                        // position 1, the month at 3, the four-digit year at 5 and its last two
                        // digits at 7.
                        formatted += TasmanString.CopyStr(date.ToString(), 1, 2);
                        break;
                    case 2:
                        formatted += TasmanString.DelChr(TasmanString.CopyStr(date.ToString(), 1, 2), "<", "0");
                        break;
                    case 3:
                        formatted += TasmanString.CopyStr(date.ToString(), 3, 2);
                        break;
                    case 4:
                        formatted += TasmanString.DelChr(TasmanString.CopyStr(date.ToString(), 3, 2), "<", "0");
                        break;
                    case 5:
                        formatted += TasmanDateTime.MonthText(date);
                        break;
                    case 6:
                        formatted += TasmanString.CopyStr(TasmanDateTime.MonthText(date), 0, 3);
                        break;
                    case 7:
                        formatted += TasmanString.CopyStr(date.ToString(), 5, 4);
                        break;
                    case 8:
                        formatted += TasmanString.CopyStr(date.ToString(), 7, 2);
                        break;
                    case 9:
                        // Week, weekday and week-based year all come from Date2Dwy, so a date in
                        // late December or early January can show a week and year other than its
                        // calendar year.
                        formatted += TasmanDateTime.Date2Dwy(date, 2);
                        break;
                    case 10:
                        // Assuming a four-digit year, position 3 with length 2 takes the last two
                        // digits, so 2024 gives "24".
                        formatted = formatted + TasmanDateTime.Date2Dwy(date, 2) + " " + TasmanString.CopyStr(TasmanDateTime.Date2Dwy(date, 3).ToString(), 3, 2);
                        break;
                    case 11:
                        formatted = formatted + TasmanDateTime.Date2Dwy(date, 2) + " " + TasmanDateTime.Date2Dwy(date, 3);
                        break;
                    case 12:
                        formatted += TasmanDateTime.Date2Dwy(date, 1);
                        break;
                    case 13:
                        formatted += TasmanDateTime.WeekDayText(date);
                        break;
                }
            }
            return formatted;
        }

        public static int Date2Int(DateTime dt)
        {
            return TasmanDateTime.Date2Int(TasmanDateTime.Dt2Date(dt));
        }

        /// <summary>
        /// Gives the day count since year zero, the same number that ReCalc turns back into a Date.
        /// </summary>
        public static int Date2Int(Date date)
        {
            return TasmanDateTime.ANZTAGE_SEIT_NULL(TasmanDateTime.Date2Dmy(date, 1), TasmanDateTime.Date2Dmy(date, 2), TasmanDateTime.Date2Dmy(date, 3));
        }

        public static string MonthText(DateTime dt)
        {
            return TasmanDateTime.MonthText(TasmanDateTime.Dt2Date(dt));
        }

        /// <summary>
        /// Indexes Global.Instance.MonthnoNameArray by the month number 1 to 12; FormatDate
        /// shortens this name for "Month Text,3".
        /// </summary>
        public static string MonthText(Date date)
        {
            return Global.Instance.MonthnoNameArray[TasmanDateTime.Date2Dmy(date, 2)];
        }

        public static string WeekDayText(DateTime dt)
        {
            return TasmanDateTime.WeekDayText(TasmanDateTime.Dt2Date(dt));
        }

        /// <summary>
        /// Indexes Global.Instance.DaynoNameArray by the weekday 1 to 7 from Date2Dwy, with Monday
        /// as 1.
        /// </summary>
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
        /// Text that does not parse is read by IST_SCHALTJAHR as year 0, which counts as a leap
        /// year, so it gives 366.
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

        /// <summary>
        /// Gregorian rule: years divisible by 4 are leap years, except centuries not divisible by
        /// 400, so 1900 is not a leap year and 2000 is. Text that does not parse becomes 0, which
        /// counts as a leap year.
        /// </summary>
        public static bool IST_SCHALTJAHR(string year)
        {
            year = TasmanString.DelChr(year, "<", "0");
            int.TryParse(year, out int result);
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
        /// Adds the full lengths of all months before the given one, then the day, plus 1 for
        /// months after February in a leap year: 1 March 2024 gives 31 + 28 + 1 + 1 = 61. The day
        /// is not checked against the month's length, so 40 January gives 40, and month 0 gives 0.
        /// </summary>
        public static int TAG_IM_JAHR(string day, string month, string year)
        {
            int[] daysPerMonth = new int[]
            {
                0, 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31
            };
            string dayText = TasmanString.DelChr(day, "<", "0");
            string monthText = TasmanString.DelChr(month, "<", "0");
            string yearText = TasmanString.DelChr(year, "<", "0");
            int.TryParse(dayText, out int dayValue);
            int.TryParse(monthText, out int monthValue);
            int.TryParse(yearText, out int yearValue);
            int dayOfYear = 0;
            for (int i = 0; i < monthValue; i++)
            {
                if (i + 1 == monthValue)
                {
                    if (TasmanDateTime.IST_SCHALTJAHR(yearValue) && monthValue > 2)
                    {
                        dayOfYear++;
                    }
                    dayOfYear += dayValue;
                }
                else
                {
                    dayOfYear += daysPerMonth[i + 1];
                }
            }
            return dayOfYear;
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
        /// Counts the leap years from year 0 up to the year before the given one, year 0 included.
        /// For 2023, 505 - 20 + 5 = 490, plus 1 because 2023 is not a leap year, gives 491. For
        /// 2024, 506 - 20 + 5 = 491 with nothing added, the same total. Year 0 and text that does
        /// not parse give 0.
        /// </summary>
        public static int ANZ_SCHALTJAHRE(string year)
        {
            int.TryParse(TasmanString.DelChr(year, "<", "0"), out int yearValue);
            int leapYears = 0;
            if (yearValue != 0)
            {
                leapYears = Numeric.Div(yearValue, 4) - Numeric.Div(yearValue, 100) + Numeric.Div(yearValue, 400);
                if (!TasmanDateTime.IST_SCHALTJAHR(yearValue))
                {
                    leapYears++;
                }
            }
            return leapYears;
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
        /// Day count from year zero: 365 for each year before this one, one more for each leap year
        /// before it, and the day of the year. 4 January 2024 gives 738760 + 491 + 4 = 739255.
        /// ReCalc's ranges and Wochentag's formula depend on this exact numbering.
        /// </summary>
        public static int ANZTAGE_SEIT_NULL(string day, string month, string year)
        {
            string dayText = TasmanString.DelChr(day, "<", "0");
            string monthText = TasmanString.DelChr(month, "<", "0");
            string yearText = TasmanString.DelChr(year, "<", "0");
            int.TryParse(dayText, out int dayValue);
            int.TryParse(monthText, out int monthValue);
            int.TryParse(yearText, out int yearValue);
            return yearValue * 365 + TasmanDateTime.ANZ_SCHALTJAHRE(yearValue) + TasmanDateTime.TAG_IM_JAHR(dayValue, monthValue, yearValue);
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
        /// Maps months 1..3 to 1, 4..6 to 2, 7..9 to 3 and 10..12 to 4; anything else, text that
        /// does not parse included, throws.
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

        /// <summary>
        /// The remainder of the day count divided by 7, plus 5 and wrapped into 1..7, gives the
        /// weekday with Monday as 1. For 4 January 2024 the count is 739255 and the remainder 6, so
        /// 6 + 5 - 7 = 4, a Thursday.
        /// </summary>
        public static int Wochentag(string day, string month, string year)
        {
            string dayText = TasmanString.DelChr(day, "<", "0");
            string monthText = TasmanString.DelChr(month, "<", "0");
            string yearText = TasmanString.DelChr(year, "<", "0");
            int.TryParse(dayText, out int dayValue);
            int.TryParse(monthText, out int monthValue);
            int.TryParse(yearText, out int yearValue);
            int weekday = Numeric.Mod(TasmanDateTime.ANZTAGE_SEIT_NULL(dayValue, monthValue, yearValue), 7) + 5;
            if (weekday > 7)
            {
                weekday -= 7;
            }
            return weekday;
        }

        public static Time Dt2Time(DateTime dt)
        {
            return new Time(dt);
        }

        public static Time Time()
        {
            return TasmanDateTime.Dt2Time(DateTime.Now);
        }

        /// <summary>
        /// Parses the time text, HHMMSS followed by up to seven fraction digits, on the fixed date
        /// 1.1.0001 under de-DE. An hour of 24 or a minute of 60 makes it fail.
        /// </summary>
        public static bool CheckTime(Time time)
        {
            CultureInfo provider = new CultureInfo("de-DE");
            DateTime result;
            return DateTime.TryParse("1.1.0001 " + TasmanString.CopyStr(time.ToString(), 1, 2) + ":" + TasmanString.CopyStr(time.ToString(), 3, 2) + ":" + TasmanString.CopyStr(time.ToString(), 5, 2) + "." + TasmanString.CopyStr(time.ToString(), 7, 7), provider, DateTimeStyles.None, out result);
        }

        /// <summary>
        /// The same test on raw time text, parsed on today's date instead of a fixed one.
        /// </summary>
        public static bool CheckTime(string time)
        {
            CultureInfo provider = new CultureInfo("de-DE");
            DateTime result;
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
        /// works like FormatDate's, but here position is advanced by the for loop.
        /// </summary>
        public static string FormatTime(Time time, string formatexpr)
        {
            string timeText = time.ToString();
            string separator = ".";
            // A time text that does not parse stops formatting with an exception before any tag is
            // read.
            if (!TasmanDateTime.CheckTime(timeText))
            {
                throw new ArgumentException("Function FORMATTIME returns: timetext is not correct.");
            }
            // As in FormatDate, the shortcuts are expanded by text replacement before tokenizing.
            formatexpr = formatexpr.Replace("<Standard,0>", "<Hours24>.<Minutes,2>.<Seconds,2>");
            formatexpr = formatexpr.Replace("<Standard,1>", "<Hours24>.<Minutes,2>.<Seconds,2><Second dec.>");
            formatexpr = formatexpr.Replace("<Standard,2>", "<Hours24,2><Minutes,2><Seconds,2> <Second dec.>T");
            formatexpr = formatexpr.Replace("<Standard,9>", "<Hours24,2>.<Minutes,2>.<Seconds,2><Second dec.>Z");
            formatexpr = formatexpr.Replace("<US Standard,0>", "<Hours12>:<Minutes,2>:<Seconds,2> <AM/PM>");
            formatexpr = formatexpr.Replace("<US Standard,1>", "<Hours12>:<Minutes,2>:<Seconds,2><Second dec.> <AM/PM>");
            formatexpr = formatexpr.Replace("<US Standard,2>", "<Hours24,2><Minutes,2><Seconds,2> <Second dec.>T");
            formatexpr = formatexpr.Replace("<US Standard,9>", "<Hours24,2>:<Minutes,2>:<Seconds,2><Second dec.>Z");
            List<string> parts = new List<string>();
            // The index of each name is its switch case number. "Second dec." and "Second dec.,3"
            // both give three fraction digits, and "Seconds" and "Seconds,2" both give the
            // two-digit field.
            string[] tags = new string[]
            {
                "", "Hours12", "Hours24", "Minutes,2", "Minutes", "Seconds,2", "Second dec.", "Second dec.,1", "Second dec.,2", "Second dec.,3", "Second dec.,4", "Second dec.,5", "Second dec.,6", "Second dec.,7", "AM/PM", "Seconds", "Hours24,2"
            };
            int position;
            string character;
            for (position = 0; position < TasmanString.StrLen(formatexpr); position++)
            {
                character = TasmanString.CopyStr(formatexpr, position + 1, 1);
                string item;
                if (character == "<")
                {
                    item = character;
                    int tagEnd = position + 1;
                    while (character != ">")
                    {
                        character = TasmanString.CopyStr(formatexpr, tagEnd + 1, 1);
                        item += character;
                        if (tagEnd == TasmanString.StrLen(formatexpr))
                        {
                            character = ">";
                        }
                        tagEnd++;
                    }
                    // As in FormatDate, the position lands just after the ">" once the for loop
                    // increments it.
                    position = tagEnd - 1;
                }
                else
                {
                    item = character;
                    int runEnd = position + 1;
                    while (character != "<")
                    {
                        character = TasmanString.CopyStr(formatexpr, runEnd + 1, 1);
                        if (string.IsNullOrEmpty(character))
                        {
                            character = "<";
                        }
                        if (character != "<")
                        {
                            item += character;
                        }
                        runEnd++;
                    }
                    // runEnd - 2, plus the for loop's increment, puts the next pass on the "<"
                    // that ended the run.
                    position = runEnd - 2;
                }
                item = TasmanString.ConvertStr(item, "<>", "~~");
                parts.Add(item);
            }
            string formatted = "";
            int.TryParse(TasmanString.CopyStr(timeText, 0, 2), out int hours24);
            int hours12;
            string amPm;
            // 12-hour conversion: hours 13 to 23 become 1 to 11 PM, 12 stays 12 PM, 1 to 11 stay
            // AM, and 0 becomes 12 AM through the test below.
            if (hours24 > 12)
            {
                hours12 = hours24 - 12;
                amPm = "PM";
            }
            else
            {
                hours12 = hours24;
                amPm = (hours24 == 12) ? "PM" : "AM";
            }
            if (hours12 == 0)
            {
                hours12 = 12;
            }
            string hours12Text = hours12.ToString();
            // The hours are re-padded from the parsed value, so both forms are always two digits,
            // "Hours24" as well as "Hours24,2".
            string hours24Text = hours24.ToString();
            if (TasmanString.StrLen(hours12Text) == 1)
            {
                hours12Text = "0" + hours12Text;
            }
            if (TasmanString.StrLen(hours24Text) == 1)
            {
                hours24Text = "0" + hours24Text;
            }
            // Minutes are padded for "Minutes,2", while "Minutes" prints the plain number, so 5
            // minutes give "05" and "5".
            int.TryParse(TasmanString.CopyStr(timeText, 3, 2), out int minutes);
            string minutesText = minutes.ToString();
            if (TasmanString.StrLen(minutesText) == 1)
            {
                minutesText = "0" + minutesText;
            }
            foreach (string part in parts)
            {
                if (part == "")
                {
                    continue;
                }
                if (TasmanString.CopyStr(part, 0, 1) != "~")
                {
                    formatted += part;
                    continue;
                }
                if (Array.IndexOf(tags, TasmanString.DelChr(part, "=", "~")) == -1)
                {
                    throw new ArgumentException("Function _FORMAT returns: Wrong $formatexpr!");
                }
                switch (Array.IndexOf(tags, TasmanString.DelChr(part, "=", "~")))
                {
                    case 1:
                        formatted += hours12Text;
                        break;
                    case 2:
                        formatted += hours24Text;
                        break;
                    case 3:
                        formatted += TasmanString.CopyStr(minutesText, 0, 2);
                        break;
                    case 4:
                        formatted += minutes.ToString();
                        break;
                    case 5:
                        formatted += TasmanString.CopyStr(timeText, 5, 2);
                        break;
                    case 6:
                        // Each fraction tag adds the "." separator and then 1 to 7 digits from
                        // position 7 of the time text; "Second dec." takes three, the
                        // milliseconds.
                        formatted = formatted + separator + TasmanString.CopyStr(timeText, 7, 3);
                        break;
                    case 7:
                        formatted = formatted + separator + TasmanString.CopyStr(timeText, 7, 1);
                        break;
                    case 8:
                        formatted = formatted + separator + TasmanString.CopyStr(timeText, 7, 2);
                        break;
                    case 9:
                        formatted = formatted + separator + TasmanString.CopyStr(timeText, 7, 3);
                        break;
                    case 10:
                        formatted = formatted + separator + TasmanString.CopyStr(timeText, 7, 4);
                        break;
                    case 11:
                        formatted = formatted + separator + TasmanString.CopyStr(timeText, 7, 5);
                        break;
                    case 12:
                        formatted = formatted + separator + TasmanString.CopyStr(timeText, 7, 6);
                        break;
                    case 13:
                        formatted = formatted + separator + TasmanString.CopyStr(timeText, 7, 7);
                        break;
                    case 14:
                        // The marker was chosen together with the 12-hour value above, so 12:30
                        // prints as 12 PM and 00:30 as 12 AM.
                        formatted += amPm;
                        break;
                    case 15:
                        formatted += TasmanString.CopyStr(timeText, 5, 2);
                        break;
                    case 16:
                        formatted += hours24Text;
                        break;
                }
            }
            return formatted;
        }
    }
}

using System;
using System.Globalization;

namespace Cysaria.Tasman.Api.Logic
{
    /// <summary>
    /// One step of a DateFormula. Relative expressions snap to a boundary of the unit (Add gives
    /// the end, Subtract the start). Absolute ones shift by Amount units.
    /// </summary>
    public class DateExpression
    {
        /// <summary>
        /// Determines if the expression is absolute or relative.
        /// </summary>
        public bool IsRelative { get; }

        /// <summary>
        /// Amount of time-units that should be added or subtracted from the reference.
        /// </summary>
        public int Amount { get; }
        
        /// <summary>
        /// Time-Unit specified in here, is 'Amount' value is in.
        /// </summary>
        public DateUnit Unit { get; }

        /// <summary>
        /// Determines if the 'Amount' should be added or subtracted from the reference.
        /// </summary>
        public DateOperation Operation { get; }

        /// <summary>
        /// Determines which day-of-week will be referenced. Is 'Amount' 7, it will mean Sunday. Ranges 0-6, starting from Sunday.
        /// </summary>
        private DayOfWeek WeekDay
        {
            // Meant for Amount 0 to 7. Both 0 and 7 give Sunday.
            get => Amount == 7 ? DayOfWeek.Sunday : (DayOfWeek)Amount;
        }

        /// <summary>
        /// Creates a new DateExpression instance.
        /// </summary>
        /// <param name="amount">Time-Unit value. Ranges 0-7 if WeekDay is given as Unit.</param>
        /// <param name="unit">Time-Unit that is being used.</param>
        /// <param name="isRelative">Determines if the Expression will be a relative date. 'Amount' will not be used if true.</param>
        /// <param name="operation">Determines if the 'Amount' will be added or subtracted.</param>
        public DateExpression(int amount, DateUnit unit, bool isRelative = false, DateOperation operation = DateOperation.Add)
        {
            IsRelative = isRelative;
            Amount = amount;
            Unit = unit;
            Operation = operation;
        }

        /// <summary>
        /// Applies the expression to a reference.
        /// </summary>
        /// <param name="reference">The point-in-time the function will start applying the expression.</param>
        /// <returns>Relative point-in-time.</returns>
        public DateTime Apply(DateTime reference)
        {
            Calendar cal = CultureInfo.CurrentCulture.Calendar;

            if (IsRelative && Unit == DateUnit.Day && Operation == DateOperation.Subtract)
            {
                // Relative Day with Subtract cuts the time to midnight. Relative Day with Add
                // matches no branch and returns the reference unchanged.
                return reference.Date;
            }
            else if (IsRelative && Unit == DateUnit.Week && Operation == DateOperation.Add)
            {
                // Counts Monday as 1 and Sunday as 7, so Add lands on Sunday of the same week.
                // Example: Wednesday (3) plus 4 days. Subtract lands on Monday: Wednesday minus 2
                // days.
                int dow = ((int)reference.DayOfWeek == 0 ? 7 : (int)reference.DayOfWeek);
                int days = 7 - dow;
                // Week results keep the time of day. Month, quarter and year results are at
                // midnight.
                return cal.AddDays(reference, days);
            }
            else if (IsRelative && Unit == DateUnit.Week && Operation == DateOperation.Subtract)
            {
                int dow = ((int)reference.DayOfWeek == 0 ? 7 : (int)reference.DayOfWeek);
                int days = -(dow-1);
                return cal.AddDays(reference, days);
            }
            else if (IsRelative && Unit == DateUnit.Month && Operation == DateOperation.Add)
            {
                return new DateTime(reference.Year, reference.Month, DateTime.DaysInMonth(reference.Year, reference.Month));
            }
            else if (IsRelative && Unit == DateUnit.Month && Operation == DateOperation.Subtract)
            {
                return new DateTime(reference.Year, reference.Month, 1);
            }
            else if (IsRelative && Unit == DateUnit.Quarter && Operation == DateOperation.Add)
            {
                // Example: May (5) gives (4/3)*3+3 = 6, so June 30. The start for May is (4/3*3)+1
                // = 4, so April 1.
                int quarterEnd = (((reference.Month - 1) / 3) * 3) + 3;
                return new DateTime(reference.Year, quarterEnd, DateTime.DaysInMonth(reference.Year, quarterEnd));
            }
            else if (IsRelative && Unit == DateUnit.Quarter && Operation == DateOperation.Subtract)
            {
                int quarterBegin = ((reference.Month - 1) / 3 * 3) + 1;
                return new DateTime(reference.Year, quarterBegin, 1);
            }
            else if (IsRelative && Unit == DateUnit.Year && Operation == DateOperation.Add)
            {
                return new DateTime(reference.Year, 12, 31);
            }
            else if (IsRelative && Unit == DateUnit.Year && Operation == DateOperation.Subtract)
            {
                return new DateTime(reference.Year, 1, 1);
            }
            else if (Unit == DateUnit.WeekDay)
            {
                // Add searches from the reference itself, so a reference already on the target day
                // comes back as is. Subtract starts a day earlier and always moves back at least
                // one day.
                DateTime iter = reference;
                int step = 1;
                if (Operation == DateOperation.Subtract)
                {
                    step = -1;
                    iter = iter.AddDays(-1);
                }
                DayOfWeek weekday = WeekDay;
                if (IsRelative)
                {
                    // Relative uses the reference's own weekday. Add then returns the reference,
                    // and Subtract goes back exactly seven days.
                    weekday = reference.DayOfWeek;
                }
                while (iter.DayOfWeek != weekday)
                {
                    iter = iter.AddDays(step);
                }
                return iter;
            }
            else if (Amount == 0)
            {
                return reference;
            }
            else
            {
                // Subtract negates Amount, so a negative Amount with Subtract moves forward.
                int adder = (Operation == DateOperation.Add ? Amount : -Amount);
                if (!IsRelative && Unit == DateUnit.Day)
                {
                    return cal.AddDays(reference, adder);
                }
                else if (!IsRelative && Unit == DateUnit.Week)
                {
                    return cal.AddWeeks(reference, adder);
                }
                else if (!IsRelative && Unit == DateUnit.Month)
                {
                    // Calendar.AddMonths clamps the day to the target month's length, e.g. January
                    // 31 plus one month gives the last day of February.
                    return cal.AddMonths(reference, adder);
                }
                else if (!IsRelative && Unit == DateUnit.Quarter)
                {
                    // A quarter is three months, so 2 quarters shift by 6 months.
                    return cal.AddMonths(reference, adder * 3);
                }
                else if (!IsRelative && Unit == DateUnit.Year)
                {
                    return cal.AddYears(reference, adder);
                }
            }
            return reference;
        }
    }
}

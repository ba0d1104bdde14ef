/*
 * Checks date and time arithmetic, formatting, validation and conversion, mostly through Calc,
 * which applies a date formula to a Date and prints the result as DD.MM.YYYY. Date takes day,
 * month and year in that order, and Time takes hours, minutes, seconds and milliseconds. Weekdays
 * count Monday as 1: March 5, 2024, a Tuesday, gives 2.
 */
using Cysaria.Tasman.Api.Logic;

namespace Tests;

public class DateTests
{
    private static readonly Date March5 = new(5, 3, 2024);

    private static string Calc(string formula, Date date) =>
        TasmanDateTime.FormatDate(TasmanDateTime.CalcDate(formula, date), "<Day,2>.<Month,2>.<Year4>");

    [Fact]
    public void DatePartsAreReadWithoutRecursion()
    {
        // Selectors 1, 2 and 3 give day, month and year. March 5 is day 31 + 29 + 5 = 65 of leap
        // year 2024 and falls in quarter 1.
        Assert.Equal((5, 3, 2024), (TasmanDateTime.Date2Dmy(March5, 1), TasmanDateTime.Date2Dmy(March5, 2), TasmanDateTime.Date2Dmy(March5, 3)));
        Assert.Equal(2, TasmanDateTime.Wochentag(March5));
        Assert.Equal(1, TasmanDateTime.Quartal(March5));
        Assert.Equal(65, TasmanDateTime.TAG_IM_JAHR(March5));
        Assert.Equal("March", TasmanDateTime.MonthText(March5));
        Assert.Equal("Tuesday", TasmanDateTime.WeekDayText(March5));
        Assert.Equal(new DateTime(2024, 3, 5, 13, 45, 30), TasmanDateTime.CreateDateTime(March5, new Time(13, 45, 30, 0)));
    }

    [Fact]
    public void TimesAreCheckedAndFormatted()
    {
        var time = new Time(13, 45, 30, 123);
        Assert.True(TasmanDateTime.CheckTime(new Time(23, 59, 59, 0)));
        // Time text is two digits each for hours, minutes and seconds followed by seven fraction
        // digits, as the ToString form further down shows, so hour 25 fails.
        Assert.True(TasmanDateTime.CheckTime("2359590000000"));
        Assert.False(TasmanDateTime.CheckTime("2560000000000"));
        Assert.Equal("01:45:30.123 PM", TasmanDateTime.FormatTime(time, "<Hours12>:<Minutes,2>:<Seconds,2><Second dec.> <AM/PM>"));
        // <Second dec.,n> prints n fraction digits padded with zeros, giving .1 and .1230 for 123
        // ms.
        Assert.Equal("13 45 30 .1 .1230", TasmanDateTime.FormatTime(time, "<Hours24> <Minutes> <Seconds> <Second dec.,1> <Second dec.,4>"));
        Assert.Equal(134530, TasmanDateTime.Time2Int(time));
    }

    [Fact]
    public void StandardTimeFormatsExpand()
    {
        var time = new Time(13, 45, 30, 123);
        // Standard and US Standard agree at 2 but differ at 9, using dots and colons respectively.
        Assert.Equal("134530 .123T", TasmanDateTime.FormatTime(time, "<Standard,2>"));
        Assert.Equal("13.45.30.123Z", TasmanDateTime.FormatTime(time, "<Standard,9>"));
        Assert.Equal("134530 .123T", TasmanDateTime.FormatTime(time, "<US Standard,2>"));
        Assert.Equal("13:45:30.123Z", TasmanDateTime.FormatTime(time, "<US Standard,9>"));
    }

    [Fact]
    public void DateFormulasAreCalculated()
    {
        // The sign is optional. +1M-1D goes to April 5 and then back to April 4, CM goes to the
        // month's end and -0M to its start, a quarter is three months and a week is seven days.
        Assert.Equal("06.03.2024", Calc("+1D", March5));
        Assert.Equal("06.03.2024", Calc("1D", March5));
        Assert.Equal("04.04.2024", Calc("+1M-1D", March5));
        Assert.Equal("31.03.2024", Calc("CM", March5));
        Assert.Equal("01.03.2024", Calc("-0M", March5));
        Assert.Equal("05.06.2024", Calc("+1Q", March5));
        Assert.Equal("19.03.2024", Calc("+2W", March5));
        // WD picks a weekday instead of counting weeks, so the two results differ.
        Assert.NotEqual(Calc("+2W", March5), Calc("+2WD", March5));
        Assert.Throws<ArgumentException>(() => Calc("+-1D", March5));
    }

    [Fact]
    public void MonthAndYearStepsClampToTheTargetMonth()
    {
        // A day past the target month's end clamps to its last day, so January 31 becomes February
        // 29 in 2024, and February 29 one year on becomes February 28, 2025.
        Assert.Equal("29.02.2024", Calc("+1M", new Date(31, 1, 2024)));
        Assert.Equal("28.02.2025", Calc("+1Y", new Date(29, 2, 2024)));
        Assert.Equal("30.04.2024", Calc("+1M", new Date(31, 3, 2024)));
    }

    [Fact]
    public void DateTagsGiveTheirOwnValues()
    {
        var date = new Date(15, 9, 2023);
        Assert.Equal("15.09.2023", TasmanDateTime.FormatDate(date, "<Day,2>.<Month,2>.<Year4>"));
        Assert.Equal("On 15 9 23: September Sep", TasmanDateTime.FormatDate(date, "On <Day> <Month> <Year>: <Month Text> <Month Text,3>"));
        // <Week Year> prints the week and the two-digit year with a space between them, and <Week
        // Year4> uses the four-digit year.
        Assert.Equal("37 37 23 37 2023 5 Friday", TasmanDateTime.FormatDate(date, "<Week> <Week Year> <Week Year4> <Weekday> <Weekday Text>"));
        Assert.Equal("2023-09-15", TasmanDateTime.FormatDate(date, "<Standard,9>"));
    }

    [Fact]
    public void DateTextIsChecked()
    {
        Assert.True(TasmanDateTime.CheckDate("05032024"));
        // Date text is DDMMYYYY, so February 31 fails. 1900 is not a leap year under the century
        // rule.
        Assert.False(TasmanDateTime.CheckDate("31022024"));
        Assert.True(TasmanDateTime.IST_SCHALTJAHR(2024));
        Assert.False(TasmanDateTime.IST_SCHALTJAHR(1900));
        Assert.ThrowsAny<ArgumentException>(() => TasmanDateTime.Dmy2Date(30, 2, 2024));
        Assert.Equal(new DateTime(2024, 2, 29), TasmanDateTime.Dmy2Date(29, 2, 2024).ToDateTime());
    }

    [Fact]
    public void LastDaysOfDecemberBelongToTheNextYearsFirstWeek()
    {
        var date = new Date(30, 12, 2024);
        // December 30, 2024, a Monday, lies in week 1 of 2025, and both the selectors and <Week
        // Year4> report that year.
        Assert.Equal((1, 2025), (TasmanDateTime.Date2Dwy(date, 2), TasmanDateTime.Date2Dwy(date, 3)));
        Assert.Equal("1 2025", TasmanDateTime.FormatDate(date, "<Week Year4>"));
    }

    [Fact]
    public void EmptyDateOrTimeGivesTheMinimumPart()
    {
        // An empty Date gives January 1, 1753, and an empty Time gives midnight.
        Assert.Equal(new DateTime(1753, 1, 1, 10, 0, 0), TasmanDateTime.CreateDateTime(new Date(""), new Time(10, 0, 0, 0)));
        Assert.Equal(new DateTime(2024, 3, 5), TasmanDateTime.CreateDateTime(March5, new Time("")));
    }

    [Fact]
    public void ValueTypesReadTheirOwnForms()
    {
        // A trailing D or T marks the internal text form, and year 0000 reads as January 1, 1753,
        // which counts as empty.
        Assert.Equal(new DateTime(2024, 3, 5), new Date("05032024D").ToDateTime());
        Assert.Equal("05032024D", new Date(new DateTime(2024, 3, 5)).ToStringInternal());
        Assert.Equal(new DateTime(1, 1, 1, 13, 45, 30, 123), new Time("1345301230000T").ToDateTime());
        Assert.Equal("1345300000000", new Time(new DateTime(2024, 3, 5, 13, 45, 30)).ToString());
        Assert.True(new Date(new DateTime(1753, 1, 1)).IsEmpty());
        Assert.True(new Time(new DateTime(1753, 1, 1)).IsEmpty());
        Assert.Equal(new DateTime(1753, 1, 1), new Date("01010000").ToDateTime());
        Assert.Equal(739316, TasmanDateTime.Date2Int(March5));
    }

    [Fact]
    public void ControllerDateFormulaGoesThroughTheServer()
    {
        TestServer.Start();
        // Formula is evaluated through the test server, and its T unit steps days, so +1T gives
        // March 6.
        Assert.Equal(new DateTime(2024, 3, 6), new Helper().Formula("<+1T>", new DateTime(2024, 3, 5)));
    }

    [Fact]
    public void WeekdayStepsGoToTheNextOrPreviousSuchDay()
    {
        TestServer.Start();
        var wednesday = new Date(6, 3, 2024);
        // nWD steps to the next day with weekday n, or with a minus to the previous one. From
        // Wednesday the 6th, +5WD gives Friday the 8th and -5WD gives Friday the 1st, and the
        // controller formula writes the same step as WT.
        Assert.Equal(("08.03.2024", "11.03.2024", "10.03.2024"), (Calc("+5WD", wednesday), Calc("+1WD", wednesday), Calc("+7WD", wednesday)));
        Assert.Equal("01.03.2024", Calc("-5WD", wednesday));
        Assert.Equal(new DateTime(2024, 3, 8), new Helper().Formula("<+5WT>", new DateTime(2024, 3, 6)));
    }

    [Fact]
    public void CurrentQuarterGoesToItsEndOrStart()
    {
        // CQ goes to the end of the current quarter, and with a minus to its first day.
        Assert.Equal("31.03.2024", Calc("CQ", new Date(15, 2, 2024)));
        Assert.Equal("01.10.2024", Calc("-CQ", new Date(15, 11, 2024)));
    }

    [Fact]
    public void DigitAfterCIsRejectedInTheFirstTerm()
    {
        // A digit right after C makes the formula throw.
        Assert.Throws<ArgumentException>(() => Calc("C1M", March5));
    }

    [Fact]
    public void RelativeDayBackIsTheStartOfTheDay()
    {
        // Subtracting zero days returns the start of the same day, which drops the 10:30.
        var expression = new DateExpression(0, DateUnit.Day, true, DateOperation.Subtract);
        Assert.Equal(new DateTime(2024, 3, 15), expression.Apply(new DateTime(2024, 3, 15, 10, 30, 0)));
    }
}

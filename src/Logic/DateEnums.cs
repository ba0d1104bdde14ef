namespace Cysaria.Tasman.Api.Logic;

/// <summary>
/// Type of datemanipulation
/// </summary>
public enum DateOperation
{
    /// <summary>
    /// Adding some time
    /// </summary>
    Add,

    /// <summary>
    /// Subtracting some time
    /// </summary>
    Subtract
}

/// <summary>
/// Datetime offset unit
/// </summary>
public enum DateUnit
{
    /// <summary>
    /// Offset by days
    /// </summary>
    Day,

    /// <summary>
    /// Offset by weeks
    /// </summary>
    Week,

    /// <summary>
    /// Offset by days, respecting weekdays
    /// </summary>
    WeekDay,

    /// <summary>
    /// Offset by months
    /// </summary>
    Month,

    /// <summary>
    /// Offset by months as quarter
    /// </summary>
    Quarter,

    /// <summary>
    /// Offset by years
    /// </summary>
    Year
}

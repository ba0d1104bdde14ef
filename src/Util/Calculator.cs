using System;
using System.Data;

namespace Cysaria.Tasman.Api.Util;

public static class Calculator {
    /// <summary>
    ///     Calculates the input string.
    ///     Possible input:
    ///     (41*3)
    ///     41*(1+2)
    ///     5/2200
    /// </summary>
    public static decimal CalculateDecimal(string origin) {
        // DataTable.Compute is used as a ready-made expression parser; a malformed expression
        // throws rather than returning zero.
        DataTable table = new DataTable();
        return Convert.ToDecimal(table.Compute(origin, null));
    }

    /// <summary>
    ///     Calculates the input string and rounds the result based on the rounding behavior you provide.
    ///     Possible input:
    ///     (41*3)
    ///     41*(1+2)
    ///     5/2200
    /// </summary>
    /// <param name="roundingBehavior">Example: x => Math.Round(x)</param>
    public static long CalculateLong(string origin, Func<double, double> roundingBehavior = null) {
        // Without a caller-supplied rounding, Math.Round applies banker's rounding, so 2.5 becomes
        // 2 and 3.5 becomes 4.
        if (roundingBehavior == null) roundingBehavior = Math.Round;

        DataTable table = new DataTable();
        // The cast to long truncates whatever fraction the rounding function leaves behind.
        return (long) roundingBehavior(Convert.ToDouble(table.Compute(origin, null).ToString()));
    }
}

using System;
using System.Globalization;

namespace Cysaria.Tasman.Api.Logic;

public static class Numeric
{
    private const decimal TOLERANCE = 0.000000001M;

    /// <summary>
    /// This method rounds a num to two decimal places
    /// </summary>
    /// <param name="number">the number to be rounded</param>
    /// <returns>the number rounded to two decimal places</returns>
    public static decimal Round(decimal number) // Equivalent to Round Function
    {
        // The sign is removed first and applied again after rounding, so negatives round by
        // magnitude, for example -2.345 gives -2.35.
        var sign = number >= 0.0M ? +1 : -1;
        number *= sign;

        return decimal.Round(number, 2, MidpointRounding.AwayFromZero) *
               sign;
    }


    /// <summary>
    /// This method rounds a num to the nearest precision
    /// </summary>
    /// <param name="number">the number to be rounded</param>
    /// <param name="precision">the precision MUST be float != 0 and either 10 or (greater than one)
    /// or a float that is an LSB of a Q2.15 number such as 0.5, 0.25, 0.125, 0.0625 etc....
    /// or more generally num LSB to 0.5 LSB off (from the nearest LSB).</param>
    /// <returns>the number rounded to the precision</returns>
    public static decimal Round(decimal number, decimal precision)
    {
        var sign = number >= 0.0M ? +1 : -1;
        number *= sign;

        if (precision >= 1)
        {
            return Round(number, precision, "=") * sign;
        }
        else
        {
            // Precisions made only of 0, 1, '.' and ',' (0.1, 0.01, ...) round by decimal places;
            // any other fraction, such as 0.25, rounds to a multiple.
            if (TasmanString.DelChr(precision.ToString(), "====", "0.,1") != string.Empty && precision < 1)
            {
                return Round(number, precision, "=") * sign;
            }
            else
            {
                var decimalplaces = FindDecimalPlaces(precision);
                return decimal.Round(number, decimalplaces, MidpointRounding.AwayFromZero) * sign;
            }
        }
    }

    /// <summary>
    /// This method rounds a num to the nearest precision
    /// </summary>
    /// <param name="number">the number to be rounded</param>
    /// <param name="precision">the precision MUST be float != 0 and either 10 or (greater than one)
    /// or a float that is an LSB of a Q2.15 number such as 0.5, 0.25, 0.125, 0.0625 etc....
    /// or more generally num LSB to 0.5 LSB off (from the nearest LSB).</param>
    /// <param name="direction">either '&lt;', '&gt;' or '='
    /// This determines the way to round, where &lt; = towards minus infinity, &gt; = towards plus infinity,
    /// = = nearest (Up from 0.5).</param>
    /// <returns>the number rounded to the precision</returns>
    public static decimal Round(decimal number, decimal precision, string direction)
    {
        var sign = number >= 0.0M ? +1 : -1;
        number *= sign;
        // The rounding below works on the magnitude, so for a negative number "<" (towards minus
        // infinity) and ">" (towards plus infinity) swap.
        if (sign < 0)
        {
            direction = direction == "<" ? ">" : direction == ">" ? "<" : direction;
        }
        // For a precision with other digits, the magnitude is snapped to a multiple: 7.3 with
        // precision 0.5 gives lower 7.0 and upper 7.5, and "=" picks 7.5.
        if (TasmanString.DelChr(precision.ToString(), "====", "0.,1") != string.Empty)
        {
            decimal remainder = number % precision;
            if (remainder == 0.0M)
            {
                // A magnitude that is already a multiple is returned with its sign and no change.
                return number * sign;
            }
            else
            {
                decimal lower = number - remainder;

                decimal upper = lower + precision;

                if (direction == "=")
                {
                    // A tie goes to the upper multiple, which is away from zero because the sign
                    // was removed.
                    if (number - lower < upper - number)
                    {
                        return lower * sign;
                    }
                    else
                    {
                        return upper * sign;
                    }
                }
                else
                {
                    if (direction == "<")
                    {
                        return lower * sign;
                    }
                    else
                    {
                        if (direction == ">")
                        {
                            return upper * sign;
                        }
                    }
                }
            }
        }
        if (precision == 0.0M || precision == 1.0M)
        {
            if (direction == "<")
            {
                return Math.Round(number, MidpointRounding.ToNegativeInfinity) * sign;
            }

            if (direction == ">")
            {
                return Math.Round(number, MidpointRounding.ToPositiveInfinity) * sign;
            }
            else
            {
                return Math.Round(number, MidpointRounding.AwayFromZero) * sign;
            }
        }
        else
        {
            if (precision > 1)
            {
                if (direction == "<")
                {
                    return Math.Round(number / precision,
                               MidpointRounding.ToNegativeInfinity) * precision * sign;
                }

                if (direction == ">")
                {
                    return Math.Round(number / precision, MidpointRounding.ToPositiveInfinity) *
                           precision * sign;
                }
                else
                {
                    // For a precision above 1, this rounds to a multiple of it, for example 1234
                    // with precision 100 gives 1200.
                    return Math.Round(number / precision, MidpointRounding.AwayFromZero) * precision *
                           sign;
                }
            }
            else
            {
                // FindDecimalPlaces accepts only powers of ten from 0.1 down to 0.0000001 and
                // throws for anything else.
                var decimalplaces = FindDecimalPlaces(precision);
                if (direction == "<")
                {
                    return Math.Round(number, decimalplaces, MidpointRounding.ToNegativeInfinity) * sign;
                }

                if (direction == ">")
                {
                    return Math.Round(number, decimalplaces, MidpointRounding.ToPositiveInfinity) * sign;
                }
                else
                {
                    return Math.Round(number, decimalplaces, MidpointRounding.AwayFromZero) * sign;
                }
            }
        }
    }

    public static float Abs(float number)
    {
        return number < 0 ? number * -1 : number;
    }

    public static decimal Abs(decimal number)
    {
        return number < 0M ? number * -1M : number;
    }

    public static int Abs(int number)
    {
        return number < 0 ? number * -1 : number;
    }

    public static uint Abs(uint number)
    {
        return number;
    }

    public static long Abs(long number)
    {
        return number < 0 ? number * -1 : number;
    }

    public static ulong Abs(ulong number)
    {
        return number;
    }

    public static ushort Abs(ushort number)
    {
        return number;
    }

    public static decimal Power(decimal number, decimal power)
    {
        return (decimal)Math.Pow((double)number, (double)power);
    }

    public static int Mod(int number, int dividedbynumber)
    {
        var decimalseparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
        if (TasmanString.StrPos(number.ToString(), decimalseparator) != 0)
        {
            int.TryParse(TasmanString.DelChr(number.ToString(), "=", decimalseparator), out number);
        }

        if (TasmanString.StrPos(dividedbynumber.ToString(), decimalseparator) != 0)
        {
            int.TryParse(TasmanString.DelChr(number.ToString(), "=", decimalseparator), out dividedbynumber);
        }

        return number % dividedbynumber;
    }

    public static int Div(int number, int dividedbynumber)
    {
        var decimalseparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
        if (TasmanString.StrPos(number.ToString(), decimalseparator) != 0)
        {
            int.TryParse(TasmanString.DelChr(number.ToString(), "=", decimalseparator), out number);
        }

        if (TasmanString.StrPos(dividedbynumber.ToString(), decimalseparator) != 0)
        {
            int.TryParse(TasmanString.DelChr(number.ToString(), "=", decimalseparator), out dividedbynumber);
        }

        // This is integer division, so the quotient is already truncated before it is rounded.
        int.TryParse(Round((number / dividedbynumber), 1, "<").ToString(), out var numberAsInt);
        return numberAsInt;

    }



    private static int FindDecimalPlaces(decimal precision)
    {
        var decimalplaces = 0;
        if (precision == 1M)
        {
            return decimalplaces;
        }

        // The small tolerance allows precisions that are not exactly a power of ten; the last
        // matching check sets the result.
        if (Math.Abs(precision - 0.1M) < TOLERANCE)
        {
            decimalplaces = 1;
        }

        if (Math.Abs(precision - 0.01M) < TOLERANCE)
        {
            decimalplaces = 2;
        }

        if (Math.Abs(precision - 0.001M) < TOLERANCE)
        {
            decimalplaces = 3;
        }

        if (Math.Abs(precision - 0.0001M) < TOLERANCE)
        {
            decimalplaces = 4;
        }

        if (Math.Abs(precision - 0.00001M) < TOLERANCE)
        {
            decimalplaces = 5;
        }

        if (Math.Abs(precision - 0.000001M) < TOLERANCE)
        {
            decimalplaces = 6;
        }

        if (Math.Abs(precision - 0.0000001M) < TOLERANCE)
        {
            decimalplaces = 7;
        }

        if (decimalplaces == 0)
        {
            throw new Exception(
                "You need to be realistic when rounding. Nobody wants to read more than 7 decimal places ...");
        }

        return decimalplaces;
    }
}

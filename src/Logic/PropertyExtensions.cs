using System;
using System.Linq;

namespace Cysaria.Tasman.Api.Logic;

/// <summary>
///  Hack Project or Language specific Extensions Library.
///    1) Paste this class into your Tasman project root directory
///    2) Add all the properties with proper code ... (i.e. "if this.Equals("value")")
/// </summary>
public static class PropertyExtensions
{
    /// <summary>
    /// Compares one (string-)value to another (string-)value
    /// </summary>
    /// <param name="a">compared value</param>
    /// <param name="b">value</param>
    /// <returns>Based on the summation of the string chars of the value</returns>
    public static bool Greater(this string a, string b)
    {
        // Comparison is by the sum of character codes, not by order, so "ab" and "ba" count as
        // equal and neither is greater than the other.
        return Sum(a) > Sum(b);
    }

    /// <summary>
    /// Compares one (string-)value to another (string-)value
    /// </summary>
    /// <param name="a">compared value</param>
    /// <param name="b">value</param>
    /// <returns> Based on the summation of the string chars of the value</returns>
    public static bool Less(this string a, string b)
    {
        return Sum(a) < Sum(b);
    }

    /// <summary>
    /// Compares one (string-)value to another (string-)value
    /// </summary>
    /// <param name="a">compared value</param>
    /// <param name="b">value</param>
    /// <returns> Based on the summation of the string chars of the value</returns>
    public static bool GreaterEqual(this string a, string b)
    {
        return Sum(a) >= Sum(b);
    }

    /// <summary>
    /// Compares one (string-)value to another (string-)value
    /// </summary>
    /// <param name="a">compared value</param>
    /// <param name="b">value</param>
    /// <returns> Based on the summation of the string chars of the value</returns>
    public static bool LessEqual(this string a, string b)
    {
        return Sum(a) <= Sum(b);
    }

    /// <summary>
    /// Tests if a given value contains any of the values provided in the list
    /// </summary>
    /// <param name="value">value to be compared</param>
    /// <param name="possibleValues">values it has to be compared with</param>
    /// <returns>True of the value to be compared is contained in the list of possible values</returns>
    public static bool In(this string value, params string[] possibleValues)
    {
        // This checks for an exact, case-sensitive match with one of the listed values; it does
        // not search inside them.
        return possibleValues.Contains(value);
    }

    /// <summary>
    /// Tests if a given value contains any of the values provided in the Enum
    /// </summary>
    /// <typeparam name="T">Enum type</typeparam>
    /// <param name="value">value to be compared</param>
    /// <param name="possibleValues">ENUM Values it has to be compared with</param>
    /// <returns>True of the value to be compared is contained in the list of possible values</returns>
    public static bool In<T>(this int value, params T[] possibleValues) where T : Enum
    {
        foreach (var possibleValue in possibleValues)
        {
            // The enum value is converted to its underlying type and then cast to int, so this
            // expects enums whose underlying type is int.
            var comparingValue = (int)Convert.ChangeType(possibleValue, possibleValue.GetTypeCode());
            if (value == comparingValue)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Tests if a given value contains any of the values provided in the List
    /// </summary>
    /// <param name="value">value to be compared</param>
    /// <param name="possibleValues">values it has to be compared with</param>
    /// <returns>True of the value to be compared is contained in the list of possible values</returns>
    public static bool In(this int value, params int[] possibleValues)
    {
        foreach (var possibleValue in possibleValues)
        {
            if (value == possibleValue)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Tests if a given value contains any of the values provided in the List
    /// </summary>
    /// <param name="value">value to be compared</param>
    /// <param name="possibleValues">values it has to be compared with</param>
    /// <returns>True of the value to be compared is contained in the list of possible values</returns>
    public static bool In(this decimal value, params decimal[] possibleValues)
    {
        foreach (var possibleValue in possibleValues)
        {
            if (value == possibleValue)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Tests if a given value contains any of the ENUM Items provided in the List
    /// </summary>
    /// <param name="value">value to be compared</param>
    /// <param name="possibleValues">values it has to be compared with</param>
    /// <returns>True of the value to be compared is contained in the list of possible values</returns>
    public static bool In<T>(this T value, params T[] possibleValues) where T : Enum
    {
        foreach (var possibleValue in possibleValues)
        {
            if (value.Equals(possibleValue))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Tests if a given value contains any of the values provided in the List
    /// </summary>
    /// <param name="value">value to be compared</param>
    /// <param name="possibleValues">values it has to be compared with</param>
    /// <returns>True of the value to be compared is contained in the list of possible values</returns>
    public static bool In(this char value, params char[] possibleValues)
    {
        foreach (var possibleValue in possibleValues)
        {
            if (value.Equals(possibleValue))
            {
                return true;
            }
        }
        return false;
    }

    private static int Sum(string str)
    {
        var summation = 0;
        // A null string throws here, so every comparison needs both values to be non-null.
        foreach (var c in str)
        {
            // Each char adds its UTF-16 code to the sum, for example "AB" gives 65 + 66 = 131.
            summation += c;
        }
        return summation;
    }
}

using System;
using Cysaria.Tasman.Api.Controllers;

namespace Cysaria.Tasman.Api.Logic;

/// <summary>
/// Set of utilities to implement Array operations that are found in
/// Tasman.
/// </summary>
public static class TasmanArray
{
    /// <summary>
    /// Method used to provide an equivalent of Tasman's
    /// "ArrayName := ''"
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="array"></param>
    public static void ResetArray<T>(T[] array)
    {
        // The default value is worked out once and placed in every slot, so strings become empty
        // and dates become MinDate instead of null or DateTime.MinValue.
        var defValue = DefaultValue<T>();
        for (int i = 0; i < array.Length; i++)
        {
            array[i] = defValue;
        }
    }

    /// <summary>
    /// Method used to provide an equivalent of Tasman's
    /// "ArrayName := ''"
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="array"></param>
    public static void ResetArray<T>(T[,] array)
    {
        var defValue = DefaultValue<T>();
        // Both dimensions are walked with GetLength, so the loops work for any shape of
        // rectangular array.
        for (int j = 0; j < array.GetLength(0); j++)
        {
            for (int k = 0; k < array.GetLength(1); k++)
            {
                array[j, k] = defValue;
            }
        }
    }

    /// <summary>
    /// Equivalent of default(object)
    /// value types (like Integer, Decimal, Date) -> 0, null or _minDate
    /// strings -> empty strings
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    private static T DefaultValue<T>()
    {
        var objValue = default(T);
        if (typeof(string).IsAssignableFrom(typeof(T)))
        {
            objValue = (T)Convert.ChangeType(string.Empty, typeof(T));
        }
        if (typeof(DateTime).IsAssignableFrom(Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T)))
        {
            // DateTime and Nullable DateTime receive BaseController.MinDate so a reset array
            // matches the application's "no date" value.
            objValue = (T)(object)BaseController.MinDate;
        }
        return objValue;
    }
}

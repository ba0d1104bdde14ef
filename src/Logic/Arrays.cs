/*
 * Array helpers: one builds an array filled with a given value, one replaces null slots with a
 * default, and one moves non-default entries to the front while keeping their order.
 */
using System.Linq;

namespace Cysaria.Tasman.Api.Logic
{
    internal static class Arrays
    {
        internal static T[] CreateArray<T>(int size, T defaultValue = default(T))
        {
            return Enumerable.Repeat(defaultValue, size).ToArray();
        }

        internal static void CleanUpArray<T>(T[] array, T defaultValue = default(T))
        {
            for (int i = 0; i < array.Length; i++)
            {
                if (array[i] == null)
                {
                    array[i] = defaultValue;
                }
            }
        }

        /// <summary>
        /// Each non-default entry is swapped backward past the default slots before it, stopping at
        /// the first non-default neighbour. With default d, [a, d, b] becomes [a, b, d].
        /// </summary>
        internal static void CompressArray<T>(T[] array, T defaultValue = default(T))
        {
            for (int i = 0; i < array.Length; i++)
            {
                // Null slots are first turned into defaultValue so they count as gaps.
                if (array[i] == null) array[i] = defaultValue;
                if (!Equals(array[i], defaultValue))
                {
                    for (int j = i; j > 0; j--)
                    {
                        var prev = j - 1;
                        if (!Equals(array[prev], defaultValue)) break;
                        var tmp = array[prev];
                        array[prev] = array[j];
                        array[j] = tmp;
                    }
                }
            }
        }
    }
}

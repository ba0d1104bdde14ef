/*
 * Adds string extensions: Format forwards to string.Format, and Match tests, ignoring case,
 * whether a keyword appears as a whole word.
 */
using System.Text.RegularExpressions;

namespace Cysaria.Tasman.Api.Util
{
    public static class StringExtension
    {
        public static string Format(this string text, params object[] parameters)
        {
            return string.Format(text, parameters);
        }

        public static bool Match(this string message, string keyword)
        {
            return Regex.Match(message.ToLower().Trim(), @"\b" + keyword.ToLower() + @"\b").Success;
        }
    }
}

/*
 * Provides string helpers that count positions from 1 and use 0 for "not found", as StrPos,
 * CopyStr, DelStr and InsStr show. Through StrLen, a null string counts as length 0. The helpers
 * build on one another: DelChr uses CopyStr and DeleteAllCharacters, StrChecksum checks its inputs
 * with IsNumeric, and SelectStr formats its error through StrSubStNo. StrSubStNo rewrites %1 to
 * %10 placeholders into string.Format form before formatting.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text.RegularExpressions;

namespace Cysaria.Tasman.Api.Logic;

public static class TasmanString
{
    /// <summary>
    /// True when every character is an ASCII digit 0 to 9. A null or empty string gives true
    /// because the loop never runs. The empty string in the table never matches, since each tested
    /// value is one character long.
    /// </summary>
    public static bool IsNumeric(string str)
    {
        string[] numbers = { "", "0", "1", "2", "3", "4", "5", "6", "7", "8", "9" };

        int i;
        int len = StrLen(str);
        bool result = true;

        for (i = 0; i < len; i++)
        {
            if (Array.IndexOf(numbers, str[i].ToString()) == -1)
            {
                result = false;
                // Setting i to len ends the loop at the first non-digit.
                i = len;
            }
        }

        return result;
    }

    public static string StrSubStNo(string str, params object[] parameters)
    {
        str = ReplaceDeprecatedPlaceholders(str);
        // Example: "%1 of %2" becomes "{0} of {1}" before formatting.
        return string.Format(str, parameters);
    }

    /// <summary>
    /// Ordinal search with a 1-based result: StrPos("abc", "c") is 3, a missing substring gives 0,
    /// and an empty substring gives 1.
    /// </summary>
    public static int StrPos(string str, string substr) =>
        str.IndexOf(substr, StringComparison.Ordinal) == -1 ? 0 : str.IndexOf(substr, StringComparison.Ordinal) + 1;

    public static int StrLen(string str) => str?.Length ?? 0;

    /// <summary>
    /// Adds increasement to the last run of digits and keeps that run's width with leading zeros,
    /// so "INV0099" becomes "INV0100". A run that outgrows its width lengthens, so "A9" becomes
    /// "A10". Null gives the empty string, and text without digits is returned unchanged.
    /// </summary>
    public static string IncreaseNumberInText(string text, int increasement = 1)
    {
        string result = string.Empty;
        if (text == null)
            return result;

        MatchCollection matches = NumberInTextRegex.Matches(text);

        if (matches.Count == 0)
            return text;

        Match match = matches[matches.Count - 1];

        long number = long.Parse(match.Value);
        number += increasement;

        // A custom format of as many "0" as the matched run has characters pads the number back to
        // that width.
        string newNumber = number.ToString(new string('0', match.Length));
        result = text.Substring(0, match.Index) + newNumber + text.Substring(match.Index + match.Value.Length);
        return result;
    }

    [Obsolete("IncStr is deprecated. Please use IncreaseNumberInText instead.")]
    public static string IncStr(string str) => IncreaseNumberInText(str);

    [Obsolete("IncStr is deprecated. Please use IncreaseNumberInText instead.")]
    public static string IncStr(string str, int number) => IncreaseNumberInText(str, number);

    /// <summary>
    /// pos is 1-based, with 0 treated like 1, and length is cut at the end of the string.
    /// CopyStr("abcdef", 3, 2) gives "cd", and CopyStr("abc", 2, 10) gives "bc".
    /// </summary>
    public static string CopyStr(string str, int pos, int length)
    {
        if (str == null)
            return string.Empty;

        if (pos > 0)
            pos--;

        // A position past the end gives the empty string.
        if (pos > str.Length)
            return string.Empty;

        if (length > (str.Length - pos))
            length = str.Length - pos;

        return str.Substring(pos, length);
    }

    /// <summary>
    /// A string that is long enough is cut to its first length characters. Otherwise the whole
    /// fillcharacter is appended once per missing character, so a multi-character fill overshoots:
    /// PadStr("ab", 5, "xy") gives "abxyxyxy".
    /// </summary>
    public static string PadStr(string str, int length, string fillcharacter)
    {
        if (length == 0)
            return "";

        if (string.IsNullOrEmpty(fillcharacter))
            fillcharacter = " ";

        if (StrLen(str) >= length)
            return CopyStr(str, 0, length);
        else
            for (var i = StrLen(str); i < length; i++)
                str = str + fillcharacter;

        return str;
    }

    /// <summary>
    /// With these defaults, every space is removed.
    /// </summary>
    public static string DelChr(string str) => DelChr(str, "=", " ");

    public static string DelChr(string str, string where) => DelChr(str, where, string.Empty);

    /// <summary>
    /// where picks the operation: "=" removes characters, "&lt;" strips from the start, "&gt;"
    /// strips from the end, and "&lt;&gt;" or "!=" strips both ends. With an empty which, the three
    /// stripping forms remove white space. When where and which have equal length, each where
    /// character pairs with the which character at the same index, and the steps run in order. For
    /// example, where "&lt;&gt;" with which "0x" strips leading '0' and then trailing 'x'.
    /// </summary>
    public static string DelChr(string str, string where, string which)
    {
        if (where.Contains("!="))
            where = where.Replace("!=", "<>");

        if (where == "<>" && string.IsNullOrEmpty(which))
        {
            return str?.Trim() ?? string.Empty;
        }

        if (where == "<" && string.IsNullOrEmpty(which))
        {
            return str?.TrimStart() ?? string.Empty;
        }

        if (where == ">" && string.IsNullOrEmpty(which))
        {
            return str?.TrimEnd() ?? string.Empty;
        }

        string[] validoptions = { "", "=", "<", ">" };

        string newstr = "";

        if (str == "")
            return str;

        // With unequal lengths, "=" deletes every character of which and "<>" trims them from both
        // ends, so DelChr("--a-b--", "<>", "-") gives "a-b". Any other where throws.
        if (StrLen(where) != StrLen(which))
        {
            if (where == "=")
                return DeleteAllCharacters(str, which);
            else if (where == "<>")
                return str.Trim(which.ToCharArray());
            else
                throw new ArgumentException("Function DELCHR returns: where and which must have the same length!");
        }

        for (int i = 0; i < StrLen(where); i++)
        {
            if (Array.IndexOf(validoptions, where[i].ToString()) == -1)
                throw new ArgumentException("Function DELCHR returns: where can only include '=','<','>'!");
        }

        for (int i = 0; i < StrLen(where); i++)
        {
            if (where[i].ToString() == "=") // Delete all instances of which from str
            {
                newstr = "";
                for (int j = 0; j < StrLen(str); j++)
                {
                    if (which[i] != str[j])
                        newstr += str[j];
                }

                str = newstr;
            }

            // Example: DelChr("000123", "<", "0") finds '1' at index 3 and copies from 1-based
            // position 4, giving "123". A string made only of that character, such as "00", gives
            // the empty string.
            if (where[i].ToString() == "<") // Find first character different from which and copy from that point
            {
                bool contin = true;

                if (which[i] != str[0])
                {
                    newstr = str;
                    contin = false;
                }

                if (contin)
                {
                    for (int j = 0; j < StrLen(str); j++)
                    {
                        if (which[i] != str[j])
                        {
                            newstr = CopyStr(str, j + 1, StrLen(str));
                            str = newstr;
                            j = StrLen(str) + 1; // Exit loop
                        }
                    }
                }
            }

            // Example: DelChr("123T", ">", "T") reverses to "T321", finds the first non-'T' at j =
            // 1, and keeps the first 4 - 1 = 3 characters, giving "123".
            if (where[i].ToString() == ">") // Invert string and find first character different from which and copy from that point
            {
                bool contin = true;
                char[] chars = str.ToCharArray();
                Array.Reverse(chars);
                string inversestring = new string(chars);

                if (which[i] != inversestring[0])
                {
                    newstr = str;
                    contin = false;
                }

                if (contin)
                {
                    for (int j = 0; j < StrLen(str); j++)
                    {
                        if (which[i] != inversestring[j])
                        {
                            newstr = CopyStr(str, 1, StrLen(str) - j);
                            str = newstr;
                            j = StrLen(str) + 1; // Exit loop
                        }
                    }
                }
            }
        }

        return newstr;
    }

    public static int StrChecksum(string str, string weightstr) => StrChecksum(str, weightstr, 10);

    /// <summary>
    /// Multiplies each digit of str by the weight digit at the same index, sums the products, and
    /// passes the sum through Numeric.Mod twice as shown. Both strings must be digits only and of
    /// equal length, or ArgumentException is thrown. Example: "123" with weights "131" sums 1 + 6 +
    /// 3 = 10. The two-argument overload uses modulus 10.
    /// </summary>
    public static int StrChecksum(string str, string weightstr, int modulus)
    {
        int i;
        int sum = 0;
        int digit;
        int weight;

        // error checking
        if (StrLen(str) != StrLen(weightstr))
            throw new ArgumentException("Function STRCHECKSUM returns: str and weightstr must have the same length!");

        if (!IsNumeric(str))
            throw new ArgumentException("Function STRCHECKSUM returns: str must only contain numbers!");

        if (!IsNumeric(weightstr))
            throw new ArgumentException("Function STRCHECKSUM returns: weightstr must only contain numbers!");

        for (i = 0; i < StrLen(str); i++)
        {
            // IsNumeric has already required digits, so both parses succeed.
            Int32.TryParse(str[i].ToString(), out digit);
            Int32.TryParse(weightstr[i].ToString(), out weight);
            sum += digit * weight;
        }

        return (Numeric.Mod(modulus - Numeric.Mod(sum, modulus), modulus));
    }

    /// <summary>
    /// Replaces each character found in fromchars with the tochars character at the same index and
    /// copies all other characters, so ConvertStr("a-b", "-", "_") gives "a_b". Equal lengths are
    /// required, and an empty fromchars returns str as given.
    /// </summary>
    public static string ConvertStr(string str, string fromchars, string tochars)
    {
        int k;
        bool found;
        string newstr = "";

        if (StrLen(fromchars) != StrLen(tochars))
            throw new ArgumentException("Function _CONVERTSTR returns: fromchars and tochars must have the same length!");

        if (StrLen(fromchars) == 0)
            return str;

        for (int i = 0; i < StrLen(str); i++)
        {
            found = false;
            for (k = 0; k < StrLen(fromchars); k++)
            {
                if (str[i] == fromchars[k])
                {
                    // When a character occurs more than once in fromchars, the earlier replacement
                    // is removed and the later one appended, so the last mapping wins. With
                    // fromchars "aa" and tochars "xy", 'a' becomes 'y'.
                    newstr = (found ? newstr.Remove(newstr.Length - 1) : newstr) + tochars[k];
                    found = true;
                }
            }
            if (!found)
                newstr = newstr + str[i];
        }

        return newstr;
    }

    /// <summary>
    /// ToLower and ToUpper use the current culture.
    /// </summary>
    public static string Lowercase(string str) => str.ToLower();

    public static string Uppercase(string str) => str.ToUpper();

    /// <summary>
    /// number is 1-based: SelectStr(2, "a,b,c") gives "b", and a string without commas counts as
    /// one item. A number above the item count throws ArgumentException.
    /// </summary>
    public static string SelectStr(int number, string commastr)
    {
        string[] wordarray = new string[1];

        if (StrPos(commastr, ",") == 0)
            wordarray[0] = commastr;
        else
            wordarray = commastr.Split(',');

        int totalstr = wordarray.Length;

        if (number > totalstr)
            throw new ArgumentException(StrSubStNo("Function SELECTSTR returns: number (%1) is greater then the actual number of substrings (%2) for string " + commastr + "!", number.ToString(), totalstr.ToString()));

        return wordarray[number - 1];
    }

    public static string DelStr(string str, int position) => DelStr(str, position, 0);

    /// <summary>
    /// position is 1-based, and a length of 0 means to the end. DelStr("abcdef", 2, 3) keeps
    /// indexes 0, 4 and 5, giving "aef", and DelStr("abcdef", 3) gives "ab". A position past the
    /// end returns str unchanged.
    /// </summary>
    public static string DelStr(string str, int position, int length)
    {
        if (position > StrLen(str))
            return str;

        if (length == 0)
            length = StrLen(str);

        string newstr = "";
        int startPos = 0;

        if (position == 0)
        {
            startPos = 1;
        }

        for (int i = startPos; i < StrLen(str); i++)
        {
            if (position - 1 > i || i > position + length - 2)
                newstr = newstr + str[i];
        }

        return newstr;
    }

    /// <summary>
    /// Inserts substr after the first position characters, so InsStr("abcd", "X", 2) gives "abXcd".
    /// A position at or past the length appends, and a position below 1 throws.
    /// </summary>
    public static string InsStr(string str, string substr, int position)
    {
        if (position < 1)
            throw new ArgumentException("Function INSSTR returns: position must be greater or equal to 1!");

        if (position > StrLen(str))
            position = StrLen(str);

        if (position == StrLen(str))
            return (str + substr);

        string newstr = "";
        for (int i = 0; i < StrLen(str); i++)
        {
            if (i == position)
            {
                newstr = newstr + substr;
                newstr = newstr + str[i];
            }
            else
                newstr = newstr + str[i];
        }

        return newstr;
    }

    /// <summary>
    /// Removes every occurrence of each character in characters, one character at a time.
    /// </summary>
    public static string DeleteAllCharacters(string text, string characters)
    {
        for (int i = 0; i < characters.Length; i++)
        {
            char c = characters[i];

            text = text.Replace(c.ToString(), string.Empty);
        }

        return text;
    }

    /// <summary>
    /// Matches runs of digits. IncreaseNumberInText changes only the last match.
    /// </summary>
    private static readonly Regex NumberInTextRegex = new Regex(@"\d+");

    private static string ReplaceDeprecatedPlaceholders(string str)
    {
        if (str.Contains('%'))
        {
            // From %10 down, so that %1 does not take the start of %10.
            for (int i = 9; i >= 0; i--)
            {
                // Only %1 to %10 are rewritten, to {0} to {9}. A longer marker such as %11 becomes
                // {0} followed by 1.
                str = str.Replace("%" + (i + 1).ToString(), $"{{{i}}}");
            }
        }

        return str;
    }
}

// Stand-in of the application server: evaluates the library's filter texts in memory.
using System.Globalization;
using System.Numerics;
using System.Text.RegularExpressions;
using Cysaria.Tasman.Api.Controllers;
using Cysaria.Tasman.Api.DataModel;
using Cysaria.Tasman.Api.ServerInterfaces;

namespace Host;

public class StandInFilter : IFilterInterface
{
    /// <summary>The one format in which DateToSql writes dates and Test reads them back.</summary>
    public const string DateFormat = "yyyy-MM-dd HH:mm:ss.fff";

    private static readonly string[] Operators = ["<>", "<=", ">=", "<", ">", "="];

    /// <summary>A token of the property id, the nickname and the filter text.</summary>
    public string ToSql(string filter, Property property, string nickName = null) =>
        $"{property.Id}:{nickName}:{filter}";

    public static (int PropertyId, string NickName, string Filter) ParseToken(string token)
    {
        var parts = token.Split(':', 3);
        return (int.Parse(parts[0]), parts[1], parts[2]);
    }

    public bool Test(string filter, object value)
    {
        if (string.IsNullOrEmpty(filter))
        {
            return IsEmpty(value);
        }

        return filter.Split('|').Any(part => TestPart(part, value));
    }

    private static bool TestPart(string part, object value)
    {
        var range = part.IndexOf("..", StringComparison.Ordinal);
        if (range >= 0)
        {
            var from = part[..range];
            var until = part[(range + 2)..];
            return (from.Length == 0 || Compare(value, from) >= 0) && (until.Length == 0 || Compare(value, until) <= 0);
        }

        var op = Operators.FirstOrDefault(part.StartsWith);
        var text = op == null ? part : part[op.Length..];
        return op switch
        {
            "<>" => !Matches(value, text),
            "<=" => Compare(value, text) <= 0,
            ">=" => Compare(value, text) >= 0,
            "<" => Compare(value, text) < 0,
            ">" => Compare(value, text) > 0,
            _ => Matches(value, text)
        };
    }

    private static bool Matches(object value, string text)
    {
        if (text == "''")
        {
            return IsEmpty(value);
        }

        if (text.IndexOfAny(['*', '?']) >= 0)
        {
            var pattern = "^" + Regex.Escape(text).Replace(@"\*", ".*").Replace(@"\?", ".") + "$";
            return Regex.IsMatch(Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty, pattern,
                RegexOptions.IgnoreCase | RegexOptions.Singleline);
        }

        return Compare(value, text) == 0;
    }

    private static int Compare(object value, string text)
    {
        switch (value)
        {
            case null:
                return string.IsNullOrEmpty(text) ? 0 : -1;
            case string s:
                return string.Compare(s, text, StringComparison.OrdinalIgnoreCase);
            case bool b:
                return b.CompareTo(text == "1" || text.Equals("true", StringComparison.OrdinalIgnoreCase));
            case Guid g:
                return g.CompareTo(Guid.Parse(text));
            case DateTime date when text.Contains(':') && !text.Contains('-') && TimeSpan.TryParse(text, CultureInfo.InvariantCulture, out var time):
                return date.TimeOfDay.CompareTo(time);
            case DateTime date:
                return date.CompareTo(ParseDate(text));
            case Enum or int or long or decimal or double or BigInteger:
                return Convert.ToDecimal(value is BigInteger big ? (decimal)big : value).CompareTo(ParseNumber(text));
            default:
                return string.Compare(Convert.ToString(value, CultureInfo.InvariantCulture), text, StringComparison.OrdinalIgnoreCase);
        }
    }

    private static DateTime ParseDate(string text) =>
        DateTime.TryParseExact(text, DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date)
            ? date
            : DateTime.Parse(text, CultureInfo.CurrentCulture);

    private static decimal ParseNumber(string text) =>
        decimal.TryParse(text, NumberStyles.Number, CultureInfo.CurrentCulture, out var number)
            ? number
            : decimal.Parse(text, NumberStyles.Number, CultureInfo.InvariantCulture);

    private static bool IsEmpty(object value) => value switch
    {
        null => true,
        string s => s.Length == 0,
        DateTime date => date <= BaseController.MinDate,
        byte[] bytes => bytes.Length == 0,
        _ => value.Equals(Activator.CreateInstance(value.GetType()))
    };
}

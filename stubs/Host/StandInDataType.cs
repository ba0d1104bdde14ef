// Stand-in of the application server: the data types it registers in DataTypes.Processor.
using System.Globalization;
using System.Numerics;
using Cysaria.Tasman.Api.Controllers;
using Cysaria.Tasman.Api.DataModel;
using Cysaria.Tasman.Api.ServerInterfaces;
using Cysaria.Tasman.Api.Util;

namespace Host;

public class StandInDataType(DataType type, Type clrType) : IDataType
{
    public static void RegisterAll()
    {
        foreach (DataType type in Enum.GetValues<DataType>())
        {
            DataTypes.Processor.Register(new StandInDataType(type, ClrTypeOf(type)));
        }
    }

    /// <summary>
    /// Each data type maps to one fixed CLR type here, and every type not listed holds a byte
    /// array.
    /// </summary>
    private static Type ClrTypeOf(DataType type) => type switch
    {
        DataType.Code or DataType.Text or DataType.DateFormula => typeof(string),
        DataType.Integer or DataType.Option => typeof(int),
        DataType.BigInteger or DataType.Duration => typeof(long),
        DataType.Decimal => typeof(decimal),
        DataType.Boolean => typeof(bool),
        DataType.Date or DataType.DateTime or DataType.Time or DataType.Month => typeof(DateTime),
        DataType.Guid or DataType.File => typeof(Guid),
        _ => typeof(byte[])
    };

    public DataType Type => type;
    public Type CSharpType => clrType;
    public bool IsText => clrType == typeof(string);
    public bool IsInteger => clrType == typeof(int);
    public bool IsDecimal => clrType == typeof(decimal);
    public bool IsBigInteger => clrType == typeof(long);
    public bool NeedsParanthesis => IsText;
    public bool IsSummable => IsInteger || IsDecimal || IsBigInteger;

    public object DefaultValue => clrType == typeof(string) ? string.Empty
        : clrType == typeof(DateTime) ? BaseController.MinDate
        : clrType == typeof(byte[]) ? Array.Empty<byte>()
        : Activator.CreateInstance(clrType);

    public bool IsDefaultValue(object value) =>
        value == null || DefaultValue.Equals(value) || value is byte[] { Length: 0 };

    public object ConvertSetValue(object value)
    {
        switch (value)
        {
            case null:
                return DefaultValue;
            case string text when clrType != typeof(string):
                // Filter-class properties hold their filter text, which need not be a value.
                return text.Length == 0 || !TryParse(text, CultureStore.CurrentCulture, out var parsed) ? text : parsed;
            case Enum:
                return Convert.ToInt32(value);
            case BigInteger big:
                return (long)big;
        }

        return clrType.IsInstanceOfType(value) || clrType == typeof(byte[]) || clrType == typeof(Guid)
            ? value
            : Convert.ChangeType(value, clrType, CultureInfo.InvariantCulture);
    }

    public object ConvertGetValue(object value) => value ?? DefaultValue;

    public object ConvertStringValue(Property property, object item, string value) =>
        Parse(property, value, CultureStore.CurrentCulture);

    public object ConvertStringValue(Property property, object item, string value, CultureInfo cultureInfo) =>
        Parse(property, value, cultureInfo);

    public string GetDefaultStringFormat(Property property, object value)
    {
        var culture = CultureStore.CurrentCulture;
        return value switch
        {
            decimal number => number.ToString(DataUtil.CreateDecimalFormat(property), culture),
            DateTime date when type == DataType.Date => date.ToString("d", culture),
            DateTime time when type == DataType.Time => time.ToString("T", culture),
            DateTime date => date.ToString("g", culture),
            bool flag => flag.GetYesNoLocalization(),
            byte[] bytes => Convert.ToBase64String(bytes),
            _ => Convert.ToString(value, culture) ?? string.Empty
        };
    }

    public object ConvertCsvValue(Property property, string value) =>
        Parse(property, value, CultureInfo.InvariantCulture);

    public string ToCsvFormat(Property property, object value) => value switch
    {
        DateTime date => date.ToString(StandInFilter.DateFormat, CultureInfo.InvariantCulture),
        bool flag => flag ? "1" : "0",
        byte[] bytes => Convert.ToBase64String(bytes),
        _ => Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty
    };

    private object Parse(Property property, string value, CultureInfo culture)
    {
        if (string.IsNullOrEmpty(value))
        {
            return DefaultValue;
        }

        if (type == DataType.Option && !int.TryParse(value, out _))
        {
            return PropertyUtil.GetOptionValueFromText(property, value);
        }

        if (TryParse(value, culture, out var parsed))
        {
            return parsed;
        }

        throw new FormatException($"'{value}' is not a value of type {type}");
    }

    private bool TryParse(string text, CultureInfo culture, out object value)
    {
        value = null;
        if (clrType == typeof(string)) value = text;
        else if (clrType == typeof(int) && int.TryParse(text, NumberStyles.Integer, culture, out var i)) value = i;
        else if (clrType == typeof(long) && long.TryParse(text, NumberStyles.Integer, culture, out var l)) value = l;
        else if (clrType == typeof(decimal) && decimal.TryParse(text, NumberStyles.Number, culture, out var d)) value = d;
        else if (clrType == typeof(bool)) value = text is "1" || text.Equals("true", StringComparison.OrdinalIgnoreCase);
        else if (clrType == typeof(Guid) && Guid.TryParse(text, out var g)) value = g;
        else if (clrType == typeof(DateTime) && (DateTime.TryParse(text, culture, DateTimeStyles.None, out var t)
                                              || DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out t)))
            value = type == DataType.Time ? BaseController.MinDate + t.TimeOfDay : t;
        else if (clrType == typeof(byte[])) value = Convert.FromBase64String(text);
        return value != null;
    }

    public string GetSqlType(Type dialect, int length) => throw new NotSupportedException();
    public object ParseDatabaseValue(Type dialect, Property property, object value) => throw new NotSupportedException();
    public void Validate(Property property, Model model, object value) => throw new NotSupportedException();
    public string CreateDatabaseValue(Type sqlDialect, Property property, object value) => throw new NotSupportedException();
    public object GetMigrationConverters() => throw new NotSupportedException();
}

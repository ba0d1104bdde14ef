/*
 * Normalizes, converts, formats and fills values for data rows: it turns user or stored strings
 * into typed values through the per-type processors in DataTypes.Processor, supplies defaults for
 * missing or null items, and builds culture-aware display, code and filter strings. A property's
 * default comes from its class, then its InitValue, then its type processor, and row filling and
 * primary-key autofill both compare items against that same default. Item Id int.MaxValue holds a
 * Guid technical id, and Id 0 in a default model row holds creation ticks. The Assistant
 * conversion overload sets a shared static culture field that the core conversion reads
 * afterwards.
 */
using Cysaria.Tasman.Api.Controllers;
using Cysaria.Tasman.Api.DataModel;
using Cysaria.Tasman.Api.ServerInterfaces;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace Cysaria.Tasman.Api.Util
{
    public static class DataUtil
    {
        /// <summary>
        /// Both patterns use the same character set; ToCode uses the negated form to delete each
        /// run of characters outside that set.
        /// </summary>
        public const string RegexCodeInverted = @"[^A-Z0-9\.ß/\-_+ ÄÖÜ§%!:,\\\?]+";
        public const string RegexCode = @"[A-Z0-9\.ß/\-_+ ÄÖÜ§%!:,\\\?]+";

        /// <summary>
        /// Read from CultureStore on every access, so date and decimal formatting follow whatever
        /// culture is current at call time.
        /// </summary>
        private static CultureInfo UserCulture
        {
            get { return CultureStore.CurrentCulture; }
        }

        /// <summary>
        /// Set only by the Assistant overload of ConvertStringValue and read afterwards by the core
        /// overload when its culture flag is true.
        /// </summary>
        private static CultureInfo customCultureInfo;
        /// <summary>
        /// Copies element by element into a new array, so later writes to either array do not
        /// affect the other; a null array throws on Length.
        /// </summary>
        public static byte[] DeepCopyByteArray(byte[] array)
        {
            var returnArray = new byte[array.Length];
            for (int i = 0; i < array.Length; i++)
            {
                returnArray[i] = array[i];
            }
            return returnArray;
        }

        /// <summary>
        /// Divides by 1024 until the value drops below 1024 or the largest suffix is reached, e.g.
        /// 1536 becomes 1.5 and prints "1.5 KB" in the current culture; negative sizes never enter
        /// the loop and stay in B.
        /// </summary>
        public static string CalculateSizeInBytes(long size)
        {
            string[] suffixes = new[] { "B", "KB", "MB", "GB", "TB" };
            int counter = 0;
            decimal number = size;
            while (number >= 1024 && counter < suffixes.Length - 1)
            {
                counter++;
                number /= 1024;
            }
            return $"{number:0.##} {suffixes[counter]}";
        }

        /// <summary>
        /// Replaces the character at a 1-based position, e.g. "ABC".Set(2, 'X') gives "AXC"; an
        /// index outside 1..Length throws from Remove.
        /// </summary>
        public static string Set(this string text, int indexOneBased, char character)
        {
            text = text.Remove(indexOneBased - 1, 1);
            text = text.Insert(indexOneBased - 1, character.ToString());
            return text;
        }

        /// <summary>
        /// Replaces one character with a whole string, e.g. "ABC".Set(2, "XY") gives "AXYC"; an
        /// empty text skips the removal and only inserts, and a null text is returned as null.
        /// </summary>
        public static string Set(this string text, int indexOneBased, string insert)
        {
            if (!string.IsNullOrEmpty(text))
                text = text.Remove(indexOneBased - 1, 1);
            text = text?.Insert(indexOneBased - 1, insert);
            return text;
        }

        public static void ConvertStringValue(Property property, DataItem item, bool useDefaultThreadCurrentCulture = false)
        {

            // Negative ids and the int.MaxValue technical id are left as they are.
            if (item == null || item.Id < 0 || item.Id == int.MaxValue || property == null)
                return;

            if (item.Value == null)
            {
                item.Value = DefaultValue(property);
                return;
            }

            // Filter properties are always converted as text, whatever their declared type.
            if (property.Class == PropertyClass.Filter)
            {
                var stringrepr = item.Value.ToString();
                item.Value = DataTypes.Processor[DataType.Text].ConvertStringValue(property, item.Value, stringrepr);

                return;
            }

            var str = item.Value.ToString();
            // The thread default culture is passed only for decimals, only when the caller asked
            // for it and only when the string contains that culture's decimal separator; otherwise
            // the processor parses without an explicit culture.
            if (property.Type == DataType.Decimal & useDefaultThreadCurrentCulture && str.Contains(customCultureInfo.NumberFormat.NumberDecimalSeparator))
            {
                item.Value = DataTypes.Processor[property.Type].ConvertStringValue(property, item.Value, str, customCultureInfo);
            }
            else
                item.Value = DataTypes.Processor[property.Type].ConvertStringValue(property, item.Value, str);
            return;
        }

        public static object ConvertStringValue(Property property, string value)
        {
            // The wrapper item takes the property's own Id, so the id guards above apply to the
            // property itself.
            var item = new DataItem { Id = property.Id, Value = value };

            ConvertStringValue(property, item);

            return item.Value;
        }

        public static void ConvertStringValue(Assistant assistant, DataItem item)
        {
            // Must run before the call below, since the core overload reads this field when the
            // flag is true.
            customCultureInfo = CultureInfo.DefaultThreadCurrentCulture;
            // If no appendix has the item's Id, Find returns null and the item is left
            // unconverted.
            ConvertStringValue(assistant.Appendices.Find(x => x.Id == item.Id), item, true);
            return;
        }

        public static void ConvertStringValue(Model model, DataItem item)
        {
            ConvertStringValue(model.Properties.Find(x => x.Id == item.Id), item);
        }

        public static string ToCode(string text)
        {
            // ToUpper runs before filtering so lowercase letters survive, e.g. "ab#c d " becomes
            // "ABC D " and then "ABC D" after Trim.
            string code = Regex.Replace(text.ToUpper(), RegexCodeInverted, String.Empty);

            return code.Trim();
        }

        public static string ToNonNullString(this object obj)
        {
            return obj == null ? string.Empty : obj.ToString();
        }

        /// <summary>
        /// Adds an item for each model property the row lacks and replaces null values; non-null
        /// values and items of ids outside the model are left alone.
        /// </summary>
        public static void FillDefaultValues(DataRow row, Model model)
        {
            foreach (var property in model.Properties)
            {
                var item = row.Items.Find(x => x.Id == property.Id);
                if (item == null)
                    row.Add(property.Id, DefaultValue(property));
                else if (item.Value == null)
                    item.Value = DefaultValue(property);
            }
            return;
        }

        public static DataRow CreateDefaultRow(Assistant assistant)
        {
            var row = new DataRow();
            // Assistant rows get only appendix values, with neither a creation-tick item nor a
            // technical id.
            foreach (var property in assistant.Appendices)
                row.Add(property.Id, DefaultValue(property));
            return row;
        }

        public static DataRow CreateDefaultRow(Model model)
        {
            // Id 0 stores the creation time in ticks and int.MaxValue the technical Guid that
            // HasTechId looks for.
            var row = new DataRow {{0, DateTime.Now.Ticks}, {int.MaxValue, Guid.NewGuid()}};
            foreach (var property in model.Properties)
                row.Add(property.Id, DefaultValue(property));

            return row;
        }

        public static DataItem GetDefaultItem(this Property property)
        {
            return new DataItem(property.Id, DefaultValue(property));
        }

        public static object DefaultValue(Property property)

        {

            // Filter properties default to an empty string, ahead of any InitValue.
            if (property.Class == PropertyClass.Filter) 

                return string.Empty;

            // InitValue is parsed by the type's processor with no current value, so the stored
            // text becomes a typed default.
            if (property.InitValue != null)

                 return DataTypes.Processor[property.Type]

                .ConvertStringValue(property, null, property.InitValue);

            return DataTypes.Processor[property.Type].DefaultValue;

        } 

        public static string GetLocalizationOrStringEmpty(string caption)
        {
            return caption == null ? "" : GetLocalization(caption);
        }

        public static string GetLocalizationOrNullAsString(string caption)
        {
            return caption == null ? "NULL" : GetLocalization(caption);
        }

        public static string ToDefaultFormat(Property property, DataItem item)
        {
            return item == null ?
                string.Empty :
                DataTypes.Processor[property.Type].GetDefaultStringFormat(property, item.Value);
        }

        /// <summary>
        /// Optional places become '#' and required ones '0', e.g. minimum 2 and maximum 4 give
        /// "#,##0.00##"; a maximum below the minimum is raised to it, so minimum 3 and maximum 1
        /// give "#,##0.000", and both zero give "#,##0".
        /// </summary>
        public static string CreateDecimalFormat(Property property)
        {
            string strFormat = "#,##0";

            int minimumDecimalPlaces = property.MinimumDecimalPlaces;
            int maximumDecimalPlaces = property.MaximumDecimalPlaces;

            if (minimumDecimalPlaces != 0 || maximumDecimalPlaces != 0)
            {

                if (maximumDecimalPlaces < minimumDecimalPlaces)
                {
                    maximumDecimalPlaces = minimumDecimalPlaces;
                }

                strFormat += ".";

                for (int i = 0; i < maximumDecimalPlaces; i++)
                {
                    if (i >= minimumDecimalPlaces)
                    {
                        if (i < maximumDecimalPlaces)
                        {
                            strFormat += "#";
                        }
                        continue;
                    }
                    strFormat += "0";
                }
            }



            return strFormat;
        }

        public static int GetDecimalEditDigits(Property property)
        {
            int decimalEditDigits = 0;
            int minimumDecimalPlaces = property.MinimumDecimalPlaces;
            int maximumDecimalPlaces = property.MaximumDecimalPlaces;
            if (minimumDecimalPlaces != 0 || maximumDecimalPlaces != 0)
            {
                if (maximumDecimalPlaces < minimumDecimalPlaces)
                {
                    maximumDecimalPlaces = minimumDecimalPlaces;
                    return decimalEditDigits;
                }
                return decimalEditDigits;
            }
            return decimalEditDigits;
        }

        public static string GetYesNoLocalization(this bool val)
        {
            return val ? CaptionExtension.Localize("DEU=Ja;ENU=Yes") : CaptionExtension.Localize("DEU=Nein;ENU=No");
        }

        public static string ToLongDate(this DateTime date)
        {
            return date.ToString("dd. MMMM yyyy", UserCulture);
        }

        public static string ToShortDate(this DateTime date)
        {
            return date.ToString("d", UserCulture);
        }
        public static string ToDateTimeString(this DateTime date)
        {
            return date.ToString("g", UserCulture);
        }

        public static string FormatDecimal(this decimal value, int decimalPlaces = 2, bool thoussandSeperator = true,
            bool optionalDecimalPlaces = false)
        {
            // Builds a custom numeric format, e.g. the defaults give "#,##0.00", so 1234.5 prints
            // as 1,234.50 in an English culture.
            var format = thoussandSeperator ? "#,##0." : "0.";

            var digit = optionalDecimalPlaces ? "#" : "0";
            for (var i = 0; i < decimalPlaces; i++)
            {
                format += digit;

            }

            return value.ToString(format, UserCulture);
        }

        /// <summary>
        /// Dates and decimals use the invariant culture so the text does not depend on the user's
        /// culture; a null value throws on ToString.
        /// </summary>
        public static string Format(object value)
        {
            if (value is DateTime dateTime)
                return dateTime.ToString(CultureInfo.InvariantCulture);
            if (value is decimal number)
                return number.ToString(CultureInfo.InvariantCulture);

            return value.ToString();

        }
        public static string CreateFilterStringFromValue(object value, Property property)
        {
            // An empty string gives the quoted empty literal '' before the type is looked at; the
            // order of checks matters.
            if (value is string emptyText && string.IsNullOrEmpty(emptyText))
                return "''";

            // Only Text properties are uppercased; strings of other types fall through to ToString
            // unchanged.
            if (value is string text && property.Type == DataType.Text)
                return text.ToUpper();

            if (value is DateTime dateTime)
            {
                return Server.DatabaseUtil.DateToSql(dateTime);
            }

            if (value is bool boolean)
            {
                if (!boolean)
                    return "0";

                return "1";
            }

            // Null reaches here because it matches none of the type patterns above, and yields
            // null rather than text.
            if (value == null)
                return null;

            return value.ToString();
        }

        public static bool IsCSharpDateTimeProperty(Property property)
        {
            return DataTypes.Processor[property.Type].CSharpType == typeof(DateTime);
        }

        public static bool HasTechId(DataRow row)
        {
            return row.Items.Exists(x => x.Id == int.MaxValue);
        }

        public static bool IsDefaultValue(Property property, DataItem item)
        {
            // Compares boxed values with Equals, so a null item throws and the value must have the
            // processor default's exact type to match.
            return DataTypes.Processor[property.Type].DefaultValue.Equals(item.Value);
        }

        public static bool IsDefaultValue(DataType type, object value)
        {
            return DataTypes.Processor[type].IsDefaultValue(value);
        }

        /// <summary>
        /// For each primary key whose controller filter is non-empty and whose row item still holds
        /// its default, the filter text is copied in, parsed as int or long for integer keys; keys
        /// missing from the row are skipped.
        /// </summary>
        public static void AutoFillPrimaryKeyValues(DataRow operation, Model model, ModelController unit)
        {

            var primaries = ModelUtil.GetPrimaryKeys(model);

            foreach (var primary in primaries)

            {

                var filterKeyValue = unit.GetFilter(primary.Name);

                if (!string.IsNullOrEmpty(filterKeyValue))

                {

                    var item = operation.Items.Find(x => x.Id == primary.Id);

                    if (item != null && Equals(item.Value, DefaultValue(primary)))

                    {

                        if (PropertyUtil.IsText(primary))

                            item.Value = filterKeyValue;

                        else if (PropertyUtil.IsInteger(primary))

                            item.Value = int.Parse(filterKeyValue);

                        else if (PropertyUtil.IsBigInteger(primary))

                            item.Value = long.Parse(filterKeyValue);

                        else throw new NotSupportedException("Filter auf primary keys ohne value müssen atomar und entweder text, code, integer oder biginteger sein");

                    }

                }

            }

        }
        public static void AddTechId(DataRow row)
        {
            row.Add(int.MaxValue, Guid.NewGuid());
        }

          /// <summary>
          /// Captions look like "DEU=Ja;ENU=Yes": with current name "ENU" the matching part yields
          /// "Yes"; a caption without ';' only has the current name's prefix removed, and if no
          /// part starts with the current name the whole caption is returned.
          /// </summary>
          private static string GetLocalization(string caption)
          { 
              string culture = CultureStore.CurrentLocalizationName;
              if (caption.IndexOf(';') == -1)
              {
                  return caption.Replace(culture + "=", "");
              }
              else
              {
                  string[] captionParts = caption.Split(';');
                  foreach (string part in captionParts)
                  {
                      if (part.StartsWith(culture))
                      {
                          return part.Replace(culture + "=", "");
                      }
                  }
                  return caption;
              }
          }
    }
}

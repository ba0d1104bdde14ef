/*
 * Reads type flags and the CLR type for a Property from the DataTypes.Processor table, keyed by
 * property.Type. It also turns a property's comma-separated option strings into indexed Option
 * lists. The raw Options string supplies the names used to convert text to a stored index.
 * OptionLocalization, localized or substituted, supplies the captions shown for those indexes. In
 * both strings an entry's position is its option value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cysaria.Tasman.Api.DataModel;
using Cysaria.Tasman.Api.ServerInterfaces;

namespace Cysaria.Tasman.Api.Util
{
    public static class PropertyUtil
    {
        public static bool IsText(Property property)
        {
            return DataTypes.Processor[property.Type].IsText;
        }

        public static bool IsInteger(Property property)
        {
            return DataTypes.Processor[property.Type].IsInteger;
        }

        public static bool IsDecimal(Property property)
        {
            return DataTypes.Processor[property.Type].IsDecimal;
        }

        public static bool IsBigInteger(Property property)
        {
            return DataTypes.Processor[property.Type].IsBigInteger;
        }

        public static bool IsPrimaryKey(Model model, DataItem item)
        {
            return ModelUtil.GetPrimaryKeyIds(model).Contains(item.Id);
        }

        public static List<Option> GetOptions(Property property)
        {
            List<Option> options = new List<Option>();
            // Split keeps empty entries and does not trim, so 'Low, High' yields 'Low' at index 0
            // and ' High' at index 1.
            string[] optionValueNames = property.Options.Split(',');

            for (int index = 0; index < optionValueNames.Length; index++)
            {
                string optionValueName = optionValueNames[index];
                options.Add(new Option { Index = index, Name = optionValueName });
            }

            return options;
        }

        /// <summary>
        /// Searches the freshly split options by exact name, and the first match wins on
        /// duplicates. Example: Options 'Open,Closed' with text 'Closed' gives 1. Unknown text
        /// throws ArgumentOutOfRangeException instead of returning a sentinel.
        /// </summary>
        public static int GetOptionValueFromText(Property property, string text)
        {
            foreach (Option option in GetOptions(property))
            {
                if (option.Name == text)
                {
                    return option.Index;
                }
            }

            throw new ArgumentOutOfRangeException("'" + text + "' is not part of the option " + property.Name);
        }

        public static List<Option> GetOptionCaptions(Property property)
        {
            List<Option> options = new List<Option>();
            string[] optionValueNames = property.OptionLocalization.LocalizeOrSubstitude().Split(',');

            for (int index = 0; index < optionValueNames.Length; index++)
            {
                // Strips doubled single quotes and double quotes from each caption; GetOptions
                // leaves its names untouched.
                string optionValueName = optionValueNames[index].Replace("''", string.Empty).Replace("\"", string.Empty);
                options.Add(new Option { Index = index, Name = optionValueName });
            }

            return options;
        }

        /// <summary>
        /// Falls back to the number as text when value lies past the end of the caption list; for
        /// example, captions 'Yes,No' with value 2 give '2'. Only doubled single quotes are
        /// stripped here.
        /// </summary>
        public static string GetOptionLocalization(Property property, int value)
        {
            string[] localization = property.OptionLocalization.LocalizeOrSubstitude().Split(',');

            if (localization.Length > value)
            {
                return localization[value].Replace("''", string.Empty);
            }

            return value.ToString();
        }

        public static Type GetCSharpDataType(Property property)
        {
            return DataTypes.Processor[property.Type].CSharpType;
        }
    }
}

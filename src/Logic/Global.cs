using System;
using System.Collections.Generic;
using System.Globalization;

namespace Cysaria.Tasman.Api.Logic;

/// <summary>
/// Establishes global variables to make them availlable to the entire building and all utilities.
/// </summary>
public sealed class Global
{
    /// <summary>
    /// Standard format in the designated language.
    /// </summary>
    public string Standarddateformat { get; set; } = "";

    /// <summary>
    /// SStandard time format in the designated language.
    /// </summary>
    public string Standardtimeformat { get; set; } = "";

    /// <summary>
    /// Character used to represent a decimal in the designated language.
    /// </summary>
    public string Standarddecimalchar { get; set; } = "";

    /// <summary>
    /// Char used to beak up numbers into thousands.
    /// </summary>
    public string Standardthouthandchar { get; set; } = "";

    /// <summary>
    /// Field array to convert day numbers into day names
    /// </summary>
    public string[] DaynoNameArray { get; private set; } = {
        "", "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday", "Sunday"
    };

    /// <summary>
    /// Field array to convert month numbers into month names
    /// </summary>
    public string[] MonthnoNameArray { get; private set; } = {
        "", "January", "February", "March", "April", "May", "June", "July", "August", "September", "October", "November", "December"
    };


    /// <summary>
    /// All access to the shared instance goes through this lock, so concurrent first calls create
    /// only one Global.
    /// </summary>
    private static readonly object Padlock = new object();
    private static Global instance = null;
    public static Global Instance
    {
        get
        {
            lock (Padlock)
            {
                // The instance is created lazily on first access and then reused, so language
                // changes made through it are seen by every caller.
                return instance ??= new Global();
            }
        }
    }

    private LanguageCode globallanguage = LanguageCode.Enu;
    /// <summary>
    /// The constructor sets the language through the property rather than the field, so the formats
    /// and name arrays are filled in at creation.
    /// </summary>
    public Global()
    {
        // Only the first two letters of the current culture name are checked, so every German
        // culture, such as de-DE or de-AT, selects German and every other culture falls back to
        // English.
        if (TasmanString.CopyStr(CultureInfo.CurrentCulture.Name, 0, 2) == "de")
        {
            Globallanguage = LanguageCode.Deu;
        }
        else
        {
            Globallanguage = LanguageCode.Enu;
        }
    }

    /// <summary>
    /// Create a deep copy of an object, 
    /// Equivilant to Tasman's CALL CLONE DONE
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="obj"></param>
    /// <returns></returns>
    public static T DeepCopy<T>(T obj)
    {
        // Only the top-level object is checked for null; null fields further down are skipped
        // during the copy.
        if (obj == null) throw new ArgumentNullException("obj");
        return (T)Process(obj, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
    }

    /// <summary>
    /// Both cases replace the name arrays with new instances, so an array read earlier keeps the
    /// old language's names.
    /// </summary>
    private void SetLanguageSpecifics()
    {
        // Index 0 of both name arrays is empty so day numbers 1 to 7 (Monday first) and month
        // numbers 1 to 12 index directly.
        switch (globallanguage)
        {
            case LanguageCode.Deu:
                //German
                Standarddateformat = "<Day,2>.<Month,2>.<Year4>";
                Standardtimeformat = "<Hours24>:<Minutes,2>:<Seconds>";
                Standarddecimalchar = ",";
                Standardthouthandchar = ".";
                //German Day Array
                DaynoNameArray = new string[8] { "", "Montag", "Dienstag", "Mittwoch", "Donnerstag", "Freitag", "Samstag", "Sonntag" };
                //German Mounth Name array
                MonthnoNameArray = new string[13] { "", "Januar", "Februar", "März", "April", "Mai", "Juni", "Juli", "August", "September", "Oktober", "November", "Dezember" };
                break;
            case LanguageCode.Enu:
                //English US
                Standarddateformat = "<Month,2>/<Day,2>/<Year4>";
                Standardtimeformat = "<Hours12>:<Minutes,2>:<Seconds,2><Second dec.> <AM/PM>";
                Standarddecimalchar = ".";
                Standardthouthandchar = ",";
                //{LanguageCode.ENU dayno Name Array}
                DaynoNameArray = new string[8] { "", "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday", "Sunday" };
                //{LanguageCode.ENU Month Name array}
                MonthnoNameArray = new string[13] { "", "January", "February", "March", "April", "May", "June", "July", "August", "September", "October", "November", "December" };
                break;
            default:
                // An unknown language leaves every format and array as it was.
                return;
        }
    }


    /// <summary>
    /// Value types and strings are returned as they are; boxed structs are not walked field by
    /// field, so reference fields inside a struct stay shared. An object met again is given its
    /// first copy, so cycles and shared children keep their shape.
    /// </summary>
    private static object Process(object obj, Dictionary<object, object> copies)
    {
        if (obj == null) return null;
        var type = obj.GetType();
        if ((type.IsValueType) || (type == typeof(string)))
        {
            return obj;
        }
        if (copies.TryGetValue(obj, out var copy)) return copy;
        if (type.IsArray)
        {
            var typebase = type.GetElementType();
            var array = obj as Array;
            var copiedArray = Array.CreateInstance(typebase, array.Length);
            copies[obj] = copiedArray;
            for (var i = 0; i < array.Length; i++)
            {
                copiedArray.SetValue(Process(array.GetValue(i), copies), i);
            }
            return Convert.ChangeType(copiedArray, obj.GetType());
        }
        if (type.IsClass)
        {
            // This needs a public parameterless constructor; the fields of the runtime type and
            // of each base class are read, private ones included.
            var newObj = Activator.CreateInstance(obj.GetType());
            copies[obj] = newObj;
            for (var declaringType = type; declaringType != null; declaringType = declaringType.BaseType)
            foreach (var field in declaringType.GetFields(
                System.Reflection.BindingFlags.Public |
                System.Reflection.BindingFlags.NonPublic |
                System.Reflection.BindingFlags.Instance |
                System.Reflection.BindingFlags.DeclaredOnly))
            {
                var fieldValue = field.GetValue(obj);
                if (fieldValue == null) continue;
                field.SetValue(newObj, Process(fieldValue, copies));
            }

            return newObj;
        }

        throw new ArgumentException("Unknown type");
    }

    public LanguageCode Globallanguage
    {
        get
        {
            return globallanguage;
        }
        set
        {
            // Setting the language always recomputes the formats and name arrays.
            globallanguage = value;
            SetLanguageSpecifics();
        }
    }

    /// <summary>
    /// Used to parse a text in the Tasman TexML format (or multiple languages) 
    /// into a string for the corresponding language code
    /// </summary>
    /// <param name="sTextML">Text in the Tasman ML format</param>
    /// <param name="lcLanguageCode">Language to be extracted</param>
    /// <returns></returns>
    public static string ParseTextML(string sTextML, LanguageCode lcLanguageCode)
    {
        // Text without a semicolon is treated as one plain text and returned unchanged.
        if (sTextML.Contains(";"))
        {
            var words = sTextML.Split(';');

            var listWords = new System.Collections.Generic.List<string>(words.Length);
            listWords.AddRange(words);

            // Entries are matched by the enum name followed by "=", in any case, for example "Deu="
            // or "ENU=".
            var listWord = listWords.Find(s1 =>
                (s1.StartsWith(Enum.Format(typeof(LanguageCode), lcLanguageCode, "g") + "=", StringComparison.OrdinalIgnoreCase)));

            if (string.IsNullOrEmpty(listWord))
            {
                // If the requested language is missing, the English entry is used; if that is
                // missing too, the whole input is returned.
                listWord = listWords.Find(s1 =>
                    (s1.StartsWith(Enum.Format(typeof(LanguageCode), LanguageCode.Enu, "g") + "=", StringComparison.OrdinalIgnoreCase)));

                if (string.IsNullOrEmpty(listWord))
                {
                    return sTextML;
                }

                // Remove(0, 4) strips a three-letter code plus "=", for example "Deu=Hallo" gives
                // "Hallo".
                return listWord.Remove(0, 4);
            }

            return listWord.Remove(0, 4);
        }
        return sTextML;
    }

    /// <summary>
    /// Converts a string representation of a numerical value to a Tasman language code value
    /// </summary>
    /// <param name="sLanguageCode">String representation of a language code (can be 3 letters like "DEU" or a numerical value)</param>
    /// <returns></returns>
    public static LanguageCode LanguageFromString(string sLanguageCode)
    {
        // Both the three-letter code and the numeric locale ID are accepted; anything unknown maps
        // to English.
        switch (sLanguageCode.ToUpper())
        {
            case "DEU":
                return LanguageCode.Deu;
            case "1031":
                return LanguageCode.Deu;
            case "ENU":
                return LanguageCode.Enu;
            case "1033":
                return LanguageCode.Enu;
            default:
                return LanguageCode.Enu; //No Language found
        }
    }

    public static string LanguageToString(LanguageCode lLanguageCode)
    {
        switch (lLanguageCode)
        {
            case LanguageCode.Deu:
                return "DEU";
            case LanguageCode.Enu:
                return "ENU";
            default:
                return lLanguageCode.ToString(); // No Language Code Found
        }
    }
}

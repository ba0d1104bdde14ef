using System;

namespace Cysaria.Tasman.Api.Util;

public static class CaptionExtension {
    /// <summary>
    /// Given String value is translated depending on current language, string.Empty is returned, when the localized value is empty.
    /// </summary>
    public static string LocalizeOrSubstitude(this string caption) => DataUtil.GetLocalizationOrNullAsString(caption);

    /// <summary>
    /// Given String value is translated depending on current language, string.Empty is returned, when the localized value is empty.
    /// </summary>
    public static string Localize(this string caption) => DataUtil.GetLocalizationOrStringEmpty(caption);

    /// <summary>
    /// Returns the upper-cased letter after the first '&amp;', for example "Save &amp;as" gives
    /// "A"; returns empty when there is no '&amp;'.
    /// </summary>
    public static string GetAssistKey(this string localizedCaption) {
        if (!localizedCaption.Contains("&")) return string.Empty;
        int indexOf = localizedCaption.IndexOf("&", StringComparison.Ordinal);
        // A trailing '&' has no letter after it, so empty is returned instead of indexing past the
        // end.
        if (indexOf + 1 >= localizedCaption.Length) return string.Empty;
        return localizedCaption[indexOf + 1].ToString().ToUpper();

    }
}

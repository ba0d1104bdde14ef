namespace Cysaria.Tasman.Api.Logic;

/// <summary>
/// 
/// </summary>
public enum LanguageCode
{
    /// <summary>
    /// de-DE
    /// </summary>
    Deu = 1031,

    /// <summary>
    /// en-US
    /// </summary>
    Enu = 1033
}

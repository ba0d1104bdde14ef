namespace Cysaria.Tasman.Api.DataModel;

/// <summary>
/// Abstract object holding a name and an id, and possibly a localization of the name to support multiple languages
/// </summary>
public interface ILocalizable : INamable
{
    /// <summary>
    /// Localization of the original object name 
    /// </summary>
    string Localization { get; }
}

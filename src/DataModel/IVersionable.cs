namespace Cysaria.Tasman.Api.DataModel;

/// <summary>
/// Abstract object holding an id, a name, a localization of the name to support multiple languages, a version text and a last edited date
/// </summary>
public interface IVersionable : ILocalizable
{
    /// <summary>
    /// Version of the object
    /// </summary>
    string Version { get; }

    /// <summary>
    /// Last edited date of the object
    /// </summary>
    string LastEdited { get; }
}

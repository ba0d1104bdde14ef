namespace Cysaria.Tasman.Api.DataModel;

/// <summary>
/// Abstract object holding a name and an id
/// </summary>
public interface INamable : IIdentifiable
{
    /// <summary>
    /// Name of the object
    /// </summary>
    string Name { get; }
}

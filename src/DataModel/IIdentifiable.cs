namespace Cysaria.Tasman.Api.DataModel;

/// <summary>
/// Abstract object holding an unique identifier
/// </summary>
public interface IIdentifiable
{
    /// <summary>
    /// Id of the object
    /// </summary>
    int Id { get; }
}

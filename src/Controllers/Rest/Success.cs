namespace Cysaria.Tasman.Api.Controllers.Rest;

/// <summary>
/// A success message
/// </summary>
public class Success
{

}

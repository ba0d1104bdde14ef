/*
 * Declares validating a token, either alone or together with a user name.
 */
namespace Cysaria.Tasman.Api.ServerInterfaces;

public interface ITokenInterface
{
    void Validate (string token);
    void Validate(string userName, string token);
}

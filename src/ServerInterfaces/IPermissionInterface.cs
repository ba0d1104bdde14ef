/*
 * Declares permission checks by string: Has returns a bool, while Verify returns nothing.
 */
namespace Cysaria.Tasman.Api.ServerInterfaces
{
    public interface IPermissionInterface
    {
        void Verify(string permission);
        bool Has(string permission);
    }
}

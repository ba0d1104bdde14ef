/*
 * Declares transaction control through Begin, which returns a bool, Commit and Rollback, plus
 * reading a long timestamp.
 */
namespace Cysaria.Tasman.Api.ServerInterfaces;

public interface ITransactionInterface
{
    bool Begin();
    void Commit();
    void Rollback();
    long GetTimestamp();
}

/*
 * Exposes the session's user id, session id, company and work date as read-only properties.
 * Through this interface, the company changes only via ChangeSessionCompany.
 */
using Cysaria.Tasman.Api.DataModel;

namespace Cysaria.Tasman.Api.ServerInterfaces;

public interface ISessionInterface : IApiSingleInstance
{
    string UserId { get; }
    Guid SessionId { get; }
    Company Company { get; }
    DateTime WorkDate { get; }
    void ChangeSessionCompany(Company company);
}

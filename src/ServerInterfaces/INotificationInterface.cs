/*
 * Declares a single-instance notification store. It adds notifications and clears them per user,
 * clears the global one alone, or clears all with the global one optionally included.
 */
using Cysaria.Tasman.Api.DataModel;

namespace Cysaria.Tasman.Api.ServerInterfaces;

public interface INotificationInterface: IApiSingleInstance
{
    void AddNotification(Notification notification);
    void ClearAllNotifications(bool includeGlobalNotification);
    void ClearNotifications(string user);
    void ClearGlobalNotification();
}

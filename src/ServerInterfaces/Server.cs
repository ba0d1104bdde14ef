/*
 * Holds, as settable static properties, one implementation of each of the twenty server service
 * interfaces. Each property is null until something assigns it, and callers reach the services
 * through these shared properties. The class does no synchronisation or validation, so assignment
 * order and thread visibility are the caller's concern.
 */
using System;
using System.Threading.Tasks;

namespace Cysaria.Tasman.Api.ServerInterfaces
{
    public static class Server
    {
        public static IBaseInterface Base { get; set; }
        public static ISessionInterface Session { get; set; }
        public static ILookUpInterface LookUp { get; set; }
        public static IDatabaseInterface Database { get; set; }
        public static IDatabaseUtilInterface DatabaseUtil { get; set; }
        public static IUserMessageInterface UserMessage { get; set; }
        public static INotificationInterface Notification { get; set; }
        public static ITransactionInterface Transaction { get; set; }
        public static IActionInterface Action { get; set; }
        public static ICalculationInterface Calculation { get; set; }
        /// <summary>
        /// Inside this class, the name Task refers to this property rather than to
        /// System.Threading.Tasks.Task.
        /// </summary>
        public static ITaskInterface Task { get; set; }
        public static IFilterInterface Filter { get; set; }
        public static IFileInterface File { get; set; }
        public static ITokenInterface Token { get; set; }
        public static IPluginInterface Plugins { get; set; }
        public static ILicensingInterface Licensing { get; set; }
        public static IEventInterface Event { get; set; }
        public static INameReservationInterface NameReservation { get; set; }
        public static IPermissionInterface Permission { get; set; }
        public static IScheduler Scheduler { get; set; }
    }
}

/*
 * Declares reserving, releasing and checking names. ReserveName reports through a bool, and
 * reserved names can be listed or fetched singly as ReservedName objects.
 */
using Cysaria.Tasman.Api.DataModel;

namespace Cysaria.Tasman.Api.ServerInterfaces
{
    public interface INameReservationInterface
    {
        bool ReserveName(string name);
        void ReleaseName(string name);
        bool IsNameReserved(string name);
        List<ReservedName> GetAllReservedNames();

        ReservedName GetReservedName(string name);
    }
}

/*
 * Records a name and a user, with a read-only timestamp fixed to local time when the object is
 * created.
 */
using System;

namespace Cysaria.Tasman.Api.DataModel;

public class ReservedName
{
    public DateTime Timestamp { get; } = DateTime.Now;

    public string Name { get; set; }

    public string User { get; set; }
}

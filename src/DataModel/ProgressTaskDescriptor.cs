/*
 * Identifies a progress task by Guid and gives it a name.
 */
using System;

namespace Cysaria.Tasman.Api.DataModel;

public class ProgressTaskDescriptor
{
    public Guid Id { get; set; }

    public string Name { get; set; }
}

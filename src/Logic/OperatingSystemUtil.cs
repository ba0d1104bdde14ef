using System;

namespace Cysaria.Tasman.Api.Logic;

/// <summary>
/// Utility class used to enquire about local OS environment.
/// </summary>
public static class OperatingSystemUtil
{
    /// <summary>
    /// Returns the Pather Seperator for the Current Operating System
    /// </summary>
    /// <returns>'\' for Windows, '/' for Unix (Linux and MacOS</returns>
    public static string GetPathSeperator()
    {
        // Every platform other than Unix gets a backslash; on .NET Core macOS also reports Unix.
        return Environment.OSVersion.Platform != PlatformID.Unix ? "\\" : "/";
    }
}

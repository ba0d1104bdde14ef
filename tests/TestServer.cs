/*
 * Restarts the server for each test from the app folder next to the test binaries, with the given
 * settings and permissions and one REST token mapped to a user. Parallel test runs are switched
 * off for the assembly, so one test's restart cannot interleave with another test.
 */
using Cysaria.Tasman.Api.DataModel;
using Host;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests;

/// <summary>Starts the stand-in server afresh with the test application's definitions.</summary>
public static class TestServer
{
    /// <summary>
    /// Create, update and delete, which the REST tests need to insert rows through views.
    /// </summary>
    public static readonly string[] Writing = [ApiPermission.ModelsCreate, ApiPermission.ModelsUpdate, ApiPermission.ModelsDelete];

    public static StandInServer Start(params string[] permissions) => Start(new StandInSettings(), permissions);

    public static StandInServer Start(StandInSettings settings, params string[] permissions)
    {
        // The given list replaces any permissions in settings; with no arguments it is empty.
        settings.Permissions = [.. permissions];
        // Maps the REST token to its user for ApiToken and user-bound requests.
        settings.Tokens["secret"] = "alice";
        return StandInServer.Start(System.IO.Path.Combine(AppContext.BaseDirectory, "app"), settings);
    }
}

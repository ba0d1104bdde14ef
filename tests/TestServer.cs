using Cysaria.Tasman.Api.DataModel;
using Host;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests;

/// <summary>Starts the stand-in server afresh with the test application's definitions.</summary>
public static class TestServer
{
    public static readonly string[] Writing = [ApiPermission.ModelsCreate, ApiPermission.ModelsUpdate, ApiPermission.ModelsDelete];

    public static StandInServer Start(params string[] permissions) =>
        StandInServer.Start(System.IO.Path.Combine(AppContext.BaseDirectory, "app"),
            new StandInSettings { Permissions = [.. permissions], Tokens = { ["secret"] = "alice" } });
}

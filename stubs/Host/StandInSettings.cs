// Stand-in of the application server: what the stand-in is started with.
namespace Host;

public class StandInSettings
{
    public string UserId { get; set; } = "user";

    /// <summary>The session's language, declared for the thread at the start.</summary>
    public string Language { get; set; } = "en-US";

    /// <summary>The companies; the session starts at the App definition's default company.</summary>
    public List<string> Companies { get; set; } = ["Example Company", "Second Company"];

    /// <summary>The permissions granted (names of ApiPermission).</summary>
    public HashSet<string> Permissions { get; set; } = [];

    /// <summary>Valid API tokens, each with the user it is bound to.</summary>
    public Dictionary<string, string> Tokens { get; set; } = [];

    public DateTime? WorkDate { get; set; }

    /// <summary>The port on 127.0.0.1 at which the REST endpoints are served; 0 serves none.</summary>
    public int RestPort { get; set; }

    /// <summary>Mails are delivered as .eml files into this folder; without it no mail can be sent.</summary>
    public string MailPickupFolder { get; set; }
}

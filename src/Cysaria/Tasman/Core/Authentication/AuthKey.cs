/*
 * Holds a numeric id paired with a public key string.
 */
namespace Cysaria.Tasman.Core.Authentication;

public class AuthKey {
    public long Id { get; set; }
    public string PublicKey { get; set; }
}

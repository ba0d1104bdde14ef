using System;
using System.Security.Cryptography;
using System.Text;

namespace Cysaria.Tasman.Api.Logic
{
    public static class Cryptography
    {
        /// <summary>
        /// Base64-kodiert übergebene Zeichenkette
        /// </summary>
        /// <param name="str">Base64-kodierbaren Zeichenkette</param>
        /// <returns>Base64-kodierte Zeichenkette</returns>
        public static string EncodeBase64(string str)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(str));
        }

        /// <summary>
        /// Base64-dekodiert übergebene Zeichenkette
        /// </summary>
        /// <param name="str">Base64-kodierten Zeichenkette</param>
        /// <returns>Dekodierte Zeichenkette</returns>
        public static string DecodeBase64(string str)
        {
            return Encoding.UTF8.GetString(Convert.FromBase64String(str));
        }

        /// <summary>
        /// TripelDES verschlüsselt übergebene Zeichenkette mit errechnetem MD5-Key und gibt sie base64-enkodiert zurück.
        /// </summary>
        /// <param name="message">Zu verschlüsselnde Zeichenkette</param>
        /// <param name="passphrase">Passphrase, aus der der TripleDES Key errechnet wird.</param>
        /// <returns>Verschlüsselte Zeichenkette, Base64-codiert.</returns>
        public static string EncryptString(string message, string passphrase)
        {
            var utf8 = new UTF8Encoding();
            var hashProvider = MD5.Create();
            // The MD5 hash is 16 bytes, which TripleDES takes as a two-part key. EncryptString and
            // DecryptString must use the same key derivation, mode and padding, or nothing
            // decrypts.
            byte[] TDESKey = hashProvider.ComputeHash(utf8.GetBytes(passphrase));
            TripleDES cryptoProvider = TripleDES.Create();
            cryptoProvider.Key = TDESKey;
            // ECB takes no IV, so no IV travels with the ciphertext.
            cryptoProvider.Mode = CipherMode.ECB;
            cryptoProvider.Padding = PaddingMode.PKCS7;
            byte[] byteMessage = utf8.GetBytes(message);
            byte[] encryptedMessage;
            try
            {
                encryptedMessage = cryptoProvider.CreateEncryptor().TransformFinalBlock(byteMessage, 0, byteMessage.Length);
            }
            finally
            {
                // Clear runs in finally, so key material is released even when the transform
                // throws.
                cryptoProvider.Clear();
                hashProvider.Clear();
            }
            return Convert.ToBase64String(encryptedMessage);
        }

        /// <summary>
        /// TripelDES entschlüsselt übergebene Zeichenkette mit errechnetem MD5-Key.
        /// </summary>
        /// <param name="message">Zu entschlüsselnde Zeichenkette, Base64-codiert.</param>
        /// <param name="passphrase">Passphrase, aus der der TripleDES Key errechnet wird.</param>
        /// <returns>Entschlüsselte Zeichenkette.</returns>
        public static string DecryptString(string message, string passphrase)
        {
            var utf8 = new UTF8Encoding();
            var hashProvider = MD5.Create();
            var TDESKey = hashProvider.ComputeHash(utf8.GetBytes(passphrase));
            TripleDES cryptoProvider = TripleDES.Create();
            cryptoProvider.Key = TDESKey;
            cryptoProvider.Mode = CipherMode.ECB;
            cryptoProvider.Padding = PaddingMode.PKCS7;
            // The message must be the Base64 text from EncryptString. Anything else throws
            // FormatException.
            byte[] byteMessage = Convert.FromBase64String(message);
            byte[] decryptedMessage;
            try
            {
                // A wrong passphrase or altered ciphertext usually fails the PKCS7 padding check
                // here and throws.
                decryptedMessage = cryptoProvider.CreateDecryptor().TransformFinalBlock(byteMessage, 0, byteMessage.Length);
            }
            finally
            {
                cryptoProvider.Clear();
                hashProvider.Clear();
            }
            return utf8.GetString(decryptedMessage);
        }
    }
}

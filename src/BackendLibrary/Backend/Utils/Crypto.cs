/*
 * AES in CBC mode, with one key and one IV for the whole process, both decoded from Base64 by
 * Configure. LpBackend.Initialize calls Configure before the engine starts, and Encrypt and
 * Decrypt need it to have run. Encrypt returns Base64 of the UTF-8 text, and the token variant
 * also URL-escapes that Base64.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace BackendLibrary.Backend.Utils
{
    public static class Crypto
    {
        private static byte[] _key;
        private static byte[] _iv;

        public static void Configure(string keyBase64, string ivBase64)
        {
            _key = Convert.FromBase64String(keyBase64);
            _iv = Convert.FromBase64String(ivBase64);
        }

        public static string Encrypt(string xml)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = _key;
                return Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(xml), _iv));
            }
        }

        public static string Decrypt(byte[] body)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = _key;
                // The body is Base64 text read as ASCII; Trim drops surrounding whitespace, such
                // as a trailing newline, before decoding.
                byte[] cipher = Convert.FromBase64String(Encoding.ASCII.GetString(body).Trim());
                return Encoding.UTF8.GetString(aes.DecryptCbc(cipher, _iv));
            }
        }

        public static string GetBest2PayEncryptedToken(string token)
        {
            return Uri.EscapeDataString(Encrypt(token));
        }
    }
}

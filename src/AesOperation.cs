using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace RenbeRix
{
    /// <summary>
    /// AES (CBC, PKCS7) over UTF-8 text; the cipher text is Base64. This is the usage record's format.
    /// </summary>
    public static class AesOperation
    {
        public static string Encrypt(string text, string iv, string key)
        {
            using (Aes aes = Create(iv, key))
            using (ICryptoTransform enc = aes.CreateEncryptor())
            {
                byte[] plain = Encoding.UTF8.GetBytes(text);
                return Convert.ToBase64String(enc.TransformFinalBlock(plain, 0, plain.Length));
            }
        }

        public static string Decrypt(string text, string iv, string key)
        {
            using (Aes aes = Create(iv, key))
            using (ICryptoTransform dec = aes.CreateDecryptor())
            {
                byte[] cipher = Convert.FromBase64String(text);
                return Encoding.UTF8.GetString(dec.TransformFinalBlock(cipher, 0, cipher.Length));
            }
        }

        static Aes Create(string iv, string key)
        {
            Aes aes = Aes.Create();
            aes.Key = Encoding.UTF8.GetBytes(key);
            aes.IV = Encoding.UTF8.GetBytes(iv);
            return aes;
        }
    }
}

using System;
using System.Security.Cryptography;
using System.Text;

namespace MidaTia
{
    /// <summary>
    /// AES (ECB, PKCS7) with Config.Key; the cipher text is hex, so it goes into a URL as it is.
    /// </summary>
    class AES
    {
        public static string Encrypt(string plaintext)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = Config.Key;
                return Convert.ToHexString(aes.EncryptEcb(Encoding.UTF8.GetBytes(plaintext), PaddingMode.PKCS7));
            }
        }

        public static string Decrypt(string ciphertext)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = Config.Key;
                return Encoding.UTF8.GetString(aes.DecryptEcb(Convert.FromHexString(ciphertext), PaddingMode.PKCS7));
            }
        }
    }
}

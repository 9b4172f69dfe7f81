/*
 * Turns strings into encrypted, text-safe tokens and back, using AES-256 in CBC mode with a key
 * and IV held as constants. Before encrypting, Encrypt appends a separator and the current UTC
 * time, so tokens made from the same value differ once the second changes. Decrypt removes that
 * suffix again.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace FA_Analysis_Tool
{
    public class Security
    {
        /// <summary>
        /// Both constants are read as ASCII bytes, so the IV must give 16 bytes for BlockSize 128
        /// and the key 32 bytes for KeySize 256.
        /// </summary>
        private const string AESIV = @"PLACEHOLDER_IV_0";
        private const string AESKEY = @"PLACEHOLDER_AES_KEY_32_BYTES_000";

        public static string Encrypt(string val)
        {
            byte[] bIv = Encoding.ASCII.GetBytes(AESIV);
            byte[] bKey = Encoding.ASCII.GetBytes(AESKEY);

            using (RijndaelManaged oAes = new RijndaelManaged()
            {
                KeySize = 256,
                BlockSize = 128,
                Mode = CipherMode.CBC,
                Padding = PaddingMode.PKCS7,
                IV = bIv,
                Key = bKey,
            })
            using (ICryptoTransform Encryptor = oAes.CreateEncryptor())
            {
                byte[] bData = Encoding.UTF8.GetBytes($"{val}⁞{DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ")}");
                byte[] transformed = Encryptor.TransformFinalBlock(bData, 0, bData.Length);
                // Swaps each '+', '/' and '=' for '-', '_' and '~', one character for one; for
                // example "ab+/==" becomes "ab-_~~".
                return Convert.ToBase64String(transformed).Replace('+', '-').Replace('/', '_').Replace('=', '~');
            }
        }

        public static string Decrypt(string val)
        {
            byte[] bIv = Encoding.ASCII.GetBytes(AESIV);
            byte[] bKey = Encoding.ASCII.GetBytes(AESKEY);

            using (RijndaelManaged oAes = new RijndaelManaged()
            {
                KeySize = 256,
                BlockSize = 128,
                Mode = CipherMode.CBC,
                Padding = PaddingMode.PKCS7,
                IV = bIv,
                Key = bKey,
            })
            using (ICryptoTransform Decryptor = oAes.CreateDecryptor())
            {
                byte[] bData = Convert.FromBase64CharArray(val.Replace('-', '+').Replace('_', '/').Replace('~', '=').ToCharArray(), 0, val.Length);
                byte[] decrypted = Decryptor.TransformFinalBlock(bData, 0, bData.Length);
                // Only the text before the first separator is returned, which drops the timestamp;
                // a value that itself contains the separator comes back cut at that point.
                return Encoding.UTF8.GetString(decrypted).Split('⁞')[0];
            }
        }
    }
}

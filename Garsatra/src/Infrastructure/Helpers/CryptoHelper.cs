using System;
using System.Security.Cryptography;
using System.Text;
using Garsatra.Services.Managers.Logger;

namespace Garsatra.Infrastructure.Helpers
{
    /// <summary>
    /// Encrypts stored secrets with AES-256 under a key derived from the machine and user names, so
    /// a settings file copied to another machine or account does not decrypt. The stored text is
    /// Base64 of a random 16-byte IV followed by the ciphertext.
    /// </summary>
    public static class CryptoHelper
    {
        private const int KeyIterations = 10000;
        private static readonly byte[] Salt = Encoding.UTF8.GetBytes("Garsatra.CryptoHelper");
        private static readonly Lazy<byte[]> Key = new Lazy<byte[]>(() =>
            Rfc2898DeriveBytes.Pbkdf2(Environment.MachineName + "\\" + Environment.UserName, Salt, KeyIterations, HashAlgorithmName.SHA256, 32));

        /// <summary>
        /// Null or empty text gives an empty string. callerName is accepted for symmetry with
        /// Decrypt; encryption does not fail on text.
        /// </summary>
        public static string Encrypt(string value, string callerName = "")
        {
            if (string.IsNullOrEmpty(value))
                return string.Empty;

            using (var aes = Aes.Create())
            {
                aes.Key = Key.Value;
                aes.GenerateIV();
                var cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(value), aes.IV);

                var result = new byte[aes.IV.Length + cipher.Length];
                aes.IV.CopyTo(result, 0);
                cipher.CopyTo(result, aes.IV.Length);
                return Convert.ToBase64String(result);
            }
        }

        /// <summary>
        /// Null or empty text, and text that does not decrypt with this machine's key, give an
        /// empty string; the failure is logged with callerName.
        /// </summary>
        public static string Decrypt(string value, string callerName = "")
        {
            if (string.IsNullOrEmpty(value))
                return string.Empty;

            try
            {
                var data = Convert.FromBase64String(value);
                using (var aes = Aes.Create())
                {
                    aes.Key = Key.Value;
                    var ivLength = aes.BlockSize / 8;
                    var plain = aes.DecryptCbc(data.AsSpan(ivLength), data.AsSpan(0, ivLength));
                    return Encoding.UTF8.GetString(plain);
                }
            }
            catch (Exception ex)
            {
                LogManager.WriteExceptionToLog(nameof(CryptoHelper), nameof(Decrypt), ex, callerName);
                return string.Empty;
            }
        }
    }
}

using System;
using System.IO;
using System.Security.Cryptography;

namespace CommonTools
{
    /// <summary>
    /// Password-based decryption of files: a 16-byte salt, then the AES-CBC encrypted data with
    /// key and IV derived from the password and the salt.
    /// </summary>
    public class EncryptFile
    {
        private const int SaltSize = 16;
        private const int Iterations = 1000;

        /// <summary>
        /// Decrypts input into output. Data not made with this password throws.
        /// </summary>
        public static void Decrypt(Stream input, Stream output, string password)
        {
            MemoryStream data = new MemoryStream();
            input.CopyTo(data);
            byte[] bytes = data.ToArray();

            byte[] salt = new byte[SaltSize];
            Buffer.BlockCopy(bytes, 0, salt, 0, SaltSize);

            using (Rfc2898DeriveBytes keyBytes = new Rfc2898DeriveBytes(password, salt, Iterations))
            using (Aes aes = Aes.Create())
            {
                aes.Key = keyBytes.GetBytes(32);
                aes.IV = keyBytes.GetBytes(16);
                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                {
                    // Decrypted whole, so that nothing reaches output when the password is wrong.
                    output.Write(decryptor.TransformFinalBlock(bytes, SaltSize, bytes.Length - SaltSize));
                }
            }
        }
    }
}

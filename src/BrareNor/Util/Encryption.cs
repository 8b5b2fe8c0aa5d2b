using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace BrareNor.Util
{
    /// <summary>
    /// Text encryption with a key text: AES-256-CBC, then HMAC-SHA256 over salt, IV and cipher text.
    /// Both keys come from the key text through PBKDF2 with a random salt, so Decrypt throws on a
    /// wrong key or damaged text instead of returning garbage.
    /// </summary>
    public static class Encryption
    {
        private const int SaltSize = 16;
        private const int IvSize = 16;
        private const int MacSize = 32;
        private const int Iterations = 10000;

        public static string Encrypt(string text, string key)
        {
            byte[] salt = new byte[SaltSize];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(salt);
            }
            byte[] aesKey, macKey;
            DeriveKeys(key, salt, out aesKey, out macKey);

            using (Aes aes = Aes.Create())
            using (MemoryStream ms = new MemoryStream())
            {
                aes.Key = aesKey;
                aes.GenerateIV();
                ms.Write(salt, 0, SaltSize);
                ms.Write(aes.IV, 0, IvSize);
                using (ICryptoTransform encryptor = aes.CreateEncryptor())
                {
                    byte[] plain = Encoding.UTF8.GetBytes(text);
                    byte[] cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
                    ms.Write(cipher, 0, cipher.Length);
                }
                using (HMACSHA256 hmac = new HMACSHA256(macKey))
                {
                    byte[] mac = hmac.ComputeHash(ms.ToArray());
                    ms.Write(mac, 0, MacSize);
                }
                return Convert.ToBase64String(ms.ToArray());
            }
        }

        public static string Decrypt(string text, string key)
        {
            byte[] data = Convert.FromBase64String(text.Trim());
            byte[] salt = new byte[SaltSize];
            Buffer.BlockCopy(data, 0, salt, 0, SaltSize);
            byte[] aesKey, macKey;
            DeriveKeys(key, salt, out aesKey, out macKey);

            int signedLength = data.Length - MacSize;
            using (HMACSHA256 hmac = new HMACSHA256(macKey))
            {
                byte[] mac = hmac.ComputeHash(data, 0, signedLength);
                int diff = 0;
                for (int i = 0; i < MacSize; i++)
                {
                    diff |= mac[i] ^ data[signedLength + i];
                }
                if (diff != 0)
                {
                    throw new CryptographicException("Wrong key or damaged text");
                }
            }

            using (Aes aes = Aes.Create())
            {
                byte[] iv = new byte[IvSize];
                Buffer.BlockCopy(data, SaltSize, iv, 0, IvSize);
                aes.Key = aesKey;
                aes.IV = iv;
                using (ICryptoTransform decryptor = aes.CreateDecryptor())
                {
                    byte[] plain = decryptor.TransformFinalBlock(data, SaltSize + IvSize, signedLength - SaltSize - IvSize);
                    return Encoding.UTF8.GetString(plain);
                }
            }
        }

        /// <summary>
        /// The same account and key always give the same name: lower-case hex of HMAC-SHA256, safe
        /// as a folder name.
        /// </summary>
        public static string EncryptAccount(string email, string key)
        {
            using (HMACSHA256 hmac = new HMACSHA256(Encoding.UTF8.GetBytes(key)))
            {
                byte[] hash = hmac.ComputeHash(Encoding.UTF8.GetBytes(email));
                StringBuilder sb = new StringBuilder(hash.Length * 2);
                foreach (byte b in hash)
                {
                    sb.Append(b.ToString("x2"));
                }
                return sb.ToString();
            }
        }

        private static void DeriveKeys(string key, byte[] salt, out byte[] aesKey, out byte[] macKey)
        {
            using (Rfc2898DeriveBytes kdf = new Rfc2898DeriveBytes(key, salt, Iterations))
            {
                aesKey = kdf.GetBytes(32);
                macKey = kdf.GetBytes(32);
            }
        }
    }
}

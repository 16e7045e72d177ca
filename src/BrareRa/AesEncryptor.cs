/*
 * Encrypts and decrypts strings with AES. A single shared AesManaged instance is set up once in
 * the static constructor and supplies the key and IV to both methods. Encrypt turns UTF-8 text
 * into Base64 ciphertext, and Decrypt reverses that path back to a string.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace BrareRa
{
    public static class AesEncryptor
    {
        private const int keySize = 16;
        private const string keyString = "YOUR_AES_KEY_16B";
        private const string ivString = "YOUR_AES_IV_16B_";
        private const int IvLength = 16;

        private static readonly UTF8Encoding encoder;
        private static readonly AesManaged aes;

        static AesEncryptor()
        {
            encoder = new UTF8Encoding();
            // The key is the first keySize bytes of the UTF-8 key string, and the IV bytes are
            // used whole. BlockSize is set before IV because changing the block size discards any
            // IV already assigned, and an IV whose length differs from 16 bytes is rejected.
            aes = new AesManaged
            {
                Key = encoder.GetBytes(keyString).Take(keySize).ToArray(),
                BlockSize = 128,
                IV = Encoding.UTF8.GetBytes(ivString)
            };
        }

        public static string Encrypt(string unencrypted)
        {
            var bytes = encoder.GetBytes(unencrypted);
            // A fresh transform is made on each call, and the default padding rounds the output up
            // to a 16-byte multiple. For example, 5 input bytes become 16 cipher bytes, which is
            // 24 Base64 characters.
            using (var encryptor = aes.CreateEncryptor(aes.Key, aes.IV))
            {
                var result = encryptor.TransformFinalBlock(bytes, 0, bytes.Length);
                return Convert.ToBase64String(result);
            }
        }

        public static string Decrypt(string encrypted)
        {
            // Malformed Base64 throws FormatException here. A wrong key or altered ciphertext
            // usually fails in TransformFinalBlock with a CryptographicException.
            var bytes = Convert.FromBase64String(encrypted);
            using (var decryptor = aes.CreateDecryptor(aes.Key, aes.IV))
            {
                var result = decryptor.TransformFinalBlock(bytes, 0, bytes.Length);
                return encoder.GetString(result, 0, result.Length);
            }
        }
    }
}

/*
 * Encrypts and decrypts strings and byte arrays with DES, using a built-in key and a fixed IV.
 * Strings go UTF-8 to DES to Base64 and are wrapped in braces. Decrypt reverses this after
 * stripping the first and last characters. The byte methods accept an optional key that overrides
 * the built-in one. Failures are logged: the string methods then return their input unchanged, and
 * the byte methods return an empty array.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Alsaren.IUS.Common.Log;

namespace Alsaren.IUS.Common.Utilities
{
    public class DesBuilder
    {
        /// <summary>
        /// Converted to bytes with UTF-8, and any key used here must encode to the 8 bytes DES
        /// needs, otherwise creating the transform throws and the catch path runs.
        /// </summary>
        private const string EncryptKey = "CHANGEME";

        /// <summary>
        /// The same IV is used for every call, so equal input and key always produce equal output.
        /// </summary>
        private static readonly byte[] IV = new byte[] {0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08};

        public static string Encrypt(string value)
        {
            // Null or empty input gives an empty string without braces, which Decrypt also maps
            // back to empty.
            if (string.IsNullOrEmpty(value))
            { 
                return string.Empty;
            }
            try
            {
                var key = Encoding.UTF8.GetBytes(EncryptKey);
                var inputByteArray = Encoding.UTF8.GetBytes(value);
                var des = new DESCryptoServiceProvider();
                using (var ms = new MemoryStream())
                {
                    using (CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(key, IV),
                        CryptoStreamMode.Write))
                    {
                        cs.Write(inputByteArray, 0, inputByteArray.Length);
                        // FlushFinalBlock writes the padded last block before ms is read. For
                        // example, a 5-byte input becomes 8 bytes, then 12 Base64 characters, then
                        // 14 with braces; an 8-byte input gains a full padding block and becomes
                        // 16 bytes.
                        cs.FlushFinalBlock();
                        var str = Convert.ToBase64String(ms.ToArray());
                        return "{" + str + "}";
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLineError($"Encrypt error : {ex}");
                // On failure the plaintext is returned as is, so callers cannot tell from the
                // result alone that encryption failed.
                return value;
            }
        }

        public static string Decrypt(string value)
        {
            var input = value;
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }

            try
            {
                // The outer characters are dropped without checking that they are braces; a
                // one-character input makes Substring throw, and the catch returns it unchanged.
                value = value.Substring(1, value.Length - 2);
                var key = Encoding.UTF8.GetBytes(EncryptKey);
                var inputByteArray = Convert.FromBase64String(value);
                var des = new DESCryptoServiceProvider();
                using (var ms = new MemoryStream())
                {
                    using (var cs = new CryptoStream(ms, des.CreateDecryptor(key, IV),
                        CryptoStreamMode.Write))
                    {
                        cs.Write(inputByteArray, 0, inputByteArray.Length);
                        cs.FlushFinalBlock();
                        return Encoding.UTF8.GetString(ms.ToArray());
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLineError($"Decrypt {input} error:{ex}");
                // Non-Base64 text or a wrong key or padding lands here, so values that were never
                // encrypted come back unchanged.
                return input;
            }
        }

        public static byte[] BytesEncrypt(byte[] value, string encryptKey = null)
        {
            if (value == null)
            {
                return new byte[0];
            }

            try
            {
                // A null, empty or whitespace key falls back to the built-in one.
                var key = Encoding.UTF8.GetBytes(
                    string.IsNullOrWhiteSpace(encryptKey) ? EncryptKey : encryptKey);
                var des = new DESCryptoServiceProvider();
                using (var ms = new MemoryStream())
                {
                    using (CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(key, IV),
                        CryptoStreamMode.Write))
                    {
                        cs.Write(value, 0, value.Length);
                        cs.FlushFinalBlock();
                        return ms.ToArray();
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLineError($"BytesEncrypt {ex}");
                // Since even an empty input encrypts to one 8-byte padding block, an empty result
                // here means null input or a failure.
                return new byte[0];
            }
        }

        public static byte[] BytesDecrypt(byte[] value, string encryptKey = null)
        {
            if (value == null)
            {
                return new byte[0];
            }

            try
            {
                var key = Encoding.UTF8.GetBytes(
                    string.IsNullOrWhiteSpace(encryptKey) ? EncryptKey : encryptKey);
                var des = new DESCryptoServiceProvider();
                using (var ms = new MemoryStream())
                {
                    using (CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(key, IV),
                        CryptoStreamMode.Write))
                    {
                        cs.Write(value, 0, value.Length);
                        // Checking and removing the padding happens here, so a wrong key usually
                        // throws and yields an empty array.
                        cs.FlushFinalBlock();
                        return ms.ToArray();
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLineError($"BytesDecrypt {ex}");
                return new byte[0];
            }
        }
    }
}

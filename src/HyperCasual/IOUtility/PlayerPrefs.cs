/*
 * Stores objects and bools in Unity's PlayerPrefs as encrypted strings. Values become JSON or
 * "1"/"0", are encrypted with AES-CBC under a fixed key with a fresh IV prepended, and are
 * Base64-encoded. Loading reverses these steps and gives null or the default when the key is
 * absent.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace HyperCasual.IOUtility
{
    /// <summary>
    /// UnityEngine.PlayerPrefs へ暗号化して保存する。オブジェクトは JsonUtility で JSON にし、
    /// AES (CBC、保存ごとに新しい IV を先頭に付ける) で暗号化して Base64 で書く。
    /// </summary>
    public static class PlayerPrefs
    {
        /// <summary>
        /// 32 ASCII characters give 32 bytes, so AES runs with a 256-bit key.
        /// </summary>
        static readonly byte[] Key = Encoding.UTF8.GetBytes("HyperCasual.IOUtility.PlayerPref");

        /// <summary>
        /// 保存されていなければ null
        /// </summary>
        public static T LoadEncryptedObject<T>(string key) where T : class
        {
            if (!UnityEngine.PlayerPrefs.HasKey(key))
            {
                return null;
            }
            return JsonUtility.FromJson<T>(Decrypt(UnityEngine.PlayerPrefs.GetString(key)));
        }

        public static void SaveEncryptedObject(string key, object obj)
        {
            UnityEngine.PlayerPrefs.SetString(key, Encrypt(JsonUtility.ToJson(obj)));
        }

        public static void SaveEncryptedBool(string key, bool value)
        {
            UnityEngine.PlayerPrefs.SetString(key, Encrypt(value ? "1" : "0"));
        }

        public static bool LoadEncryptedBool(string key, bool defaultValue)
        {
            if (!UnityEngine.PlayerPrefs.HasKey(key))
            {
                return defaultValue;
            }
            // Any decrypted text other than "1" reads as false.
            return Decrypt(UnityEngine.PlayerPrefs.GetString(key)) == "1";
        }

        static string Encrypt(string plainText)
        {
            using (var aes = Aes.Create())
            {
                aes.Key = Key;
                // Aes.Create makes a random IV, and that IV is written in front of the cipher so
                // Decrypt can split it back off.
                byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(plainText), aes.IV);
                return Convert.ToBase64String(aes.IV.Concat(cipher).ToArray());
            }
        }

        static string Decrypt(string savedText)
        {
            byte[] saved = Convert.FromBase64String(savedText);
            using (var aes = Aes.Create())
            {
                aes.Key = Key;
                // The IV is one block long: a 128-bit block gives 16 bytes, taken from the front
                // before the rest is decrypted.
                int ivLength = aes.BlockSize / 8;
                return Encoding.UTF8.GetString(aes.DecryptCbc(saved.AsSpan(ivLength), saved.AsSpan(0, ivLength)));
            }
        }
    }
}

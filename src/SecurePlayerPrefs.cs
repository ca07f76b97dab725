using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

/// <summary>
/// PlayerPrefs whose names and values are not plain in the prefs file: names are hashed and values
/// encrypted with AES under the key that Init sets up.
/// </summary>
public static class SecurePlayerPrefs
{
    private static byte[] key;

    public static void Init()
    {
        key = SHA256.HashData(Encoding.UTF8.GetBytes("SecurePlayerPrefs " + Application.identifier));
    }

    private static string Name(string name)
    {
        return Convert.ToHexString(HMACSHA256.HashData(key, Encoding.UTF8.GetBytes(name)));
    }

    public static void SetString(string name, string value)
    {
        using (Aes aes = Aes.Create())
        {
            aes.Key = key;
            byte[] iv = RandomNumberGenerator.GetBytes(16);
            byte[] data = aes.EncryptCbc(Encoding.UTF8.GetBytes(value), iv);
            PlayerPrefs.SetString(Name(name), Convert.ToBase64String(iv) + ":" + Convert.ToBase64String(data));
        }
    }

    public static string GetString(string name)
    {
        return GetString(name, string.Empty);
    }

    public static string GetString(string name, string defaultValue)
    {
        string stored = PlayerPrefs.GetString(Name(name), null);
        if (stored == null)
        {
            return defaultValue;
        }
        string[] parts = stored.Split(':');
        using (Aes aes = Aes.Create())
        {
            aes.Key = key;
            return Encoding.UTF8.GetString(aes.DecryptCbc(Convert.FromBase64String(parts[1]), Convert.FromBase64String(parts[0])));
        }
    }

    public static void SetInt(string name, int value)
    {
        SetString(name, value.ToString());
    }

    public static int GetInt(string name, int defaultValue)
    {
        return int.Parse(GetString(name, defaultValue.ToString()));
    }

    public static void SetBool(string name, bool value)
    {
        SetInt(name, value ? 1 : 0);
    }

    public static bool GetBool(string name, bool defaultValue)
    {
        return GetInt(name, defaultValue ? 1 : 0) == 1;
    }

    public static void DeleteKey(string name)
    {
        PlayerPrefs.DeleteKey(Name(name));
    }
}

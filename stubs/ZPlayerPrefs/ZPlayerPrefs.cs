// Stand-in for ZPlayerPrefs (encrypted PlayerPrefs): values are kept in PlayerPrefs as text, in their own key space, without encryption.
using System.Globalization;
using UnityEngine;

public static class ZPlayerPrefs
{
    const string KeyPrefix = "ZPlayerPrefs.";
    static string password;
    static string salt;

    public static void Initialize(string newPassword, string newSalt)
    {
        password = newPassword;
        salt = newSalt;
    }

    static string Key(string key)
    {
        return KeyPrefix + key;
    }

    public static bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(Key(key));
    }

    public static void DeleteKey(string key)
    {
        PlayerPrefs.DeleteKey(Key(key));
    }

    public static void DeleteAll()
    {
        PlayerPrefs.DeleteAll();
    }

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetString(Key(key), value.ToString(CultureInfo.InvariantCulture));
    }

    public static int GetInt(string key)
    {
        return GetInt(key, 0, true);
    }

    /// <summary>
    /// This stub ignores isDecrypt and always reads the prefixed text key; in the real class the
    /// flag chooses whether the stored value is decrypted.
    /// </summary>
    public static int GetInt(string key, int defaultValue, bool isDecrypt)
    {
        int value;
        string text = PlayerPrefs.GetString(Key(key), null);
        if (text != null && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
            return value;
        return defaultValue;
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(Key(key), value);
    }

    public static string GetString(string key)
    {
        return GetString(key, "");
    }

    public static string GetString(string key, string defaultValue)
    {
        return PlayerPrefs.GetString(Key(key), defaultValue);
    }
}

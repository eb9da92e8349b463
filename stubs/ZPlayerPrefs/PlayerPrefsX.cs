// Stand-in for PlayerPrefsX (ArrayPrefs2): arrays kept in PlayerPrefs as JSON text under the key.
using Newtonsoft.Json;
using UnityEngine;

public static class PlayerPrefsX
{
    public static bool SetIntArray(string key, int[] intArray)
    {
        PlayerPrefs.SetString(key, JsonConvert.SerializeObject(intArray));
        return true;
    }

    public static int[] GetIntArray(string key)
    {
        int[] result = Read<int[]>(key);
        return result ?? new int[0];
    }

    public static int[] GetIntArray(string key, int defaultValue, int defaultSize)
    {
        if (PlayerPrefs.HasKey(key))
            return GetIntArray(key);
        int[] result = new int[defaultSize];
        for (int i = 0; i < defaultSize; i++)
            result[i] = defaultValue;
        return result;
    }

    public static bool SetStringArray(string key, string[] stringArray)
    {
        PlayerPrefs.SetString(key, JsonConvert.SerializeObject(stringArray));
        return true;
    }

    public static string[] GetStringArray(string key)
    {
        string[] result = Read<string[]>(key);
        return result ?? new string[0];
    }

    public static void DeleteKey(string key)
    {
        PlayerPrefs.DeleteKey(key);
    }

    static T Read<T>(string key) where T : class
    {
        string text = PlayerPrefs.GetString(key, null);
        if (string.IsNullOrEmpty(text))
            return null;
        try
        {
            return JsonConvert.DeserializeObject<T>(text);
        }
        catch (JsonException)
        {
            return null;
        }
    }
}

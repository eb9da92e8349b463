using System.IO;

/// <summary>
/// A folder that persists between runs for logs and profiling data ("Persistent" in the working folder here), and a
/// helper to write a file into it.
/// </summary>
public static class TruePersistenDataPath
{
    public static string persistentDataPath
    {
        get
        {
            string path = Path.Combine(Directory.GetCurrentDirectory(), "Persistent");
            Directory.CreateDirectory(path);
            return path;
        }
    }

    /// <summary>
    /// fileName is the full path; directoryName is the folder it is in.
    /// </summary>
    public static bool FileExists(string directoryName, string fileName)
    {
        return Directory.Exists(directoryName) && File.Exists(fileName);
    }

    public static void SaveData(string path, byte[] bytes)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllBytes(path, bytes);
    }
}

using System;
using System.IO;
using UnityEngine;
using System.Diagnostics;

/// <summary>
/// Manages save paths and calls an external 7z executable to pack and unpack map folders. Archives
/// live as .7z files under the Saves folder, and a new save is named with the next number. Each
/// archive's working folder is a dot-prefixed folder beside it.
/// </summary>
public static class SaveUtils
{
    /// <summary>
    /// The SEVEN_ZIP_PATH environment variable overrides the default executable location.
    /// </summary>
    private static readonly string _7zPath = Environment.GetEnvironmentVariable("SEVEN_ZIP_PATH") ?? @"C:\Program Files\7-Zip\7z.exe";
    private static readonly string savesPath = Application.dataPath + "/Saves/";

    public static string[] GetSaves()
    {
        return Directory.GetFiles (savesPath, "*.7z");
    }

    public static string GetNewSavePath()
    {
        return Path.Combine(savesPath, GetNewSaveName());
    }

    /// <summary>
    /// Only file names that parse as integers count. With 1.7z, 3.7z and backup.7z the result is
    /// 4.7z, and with no saves it is 1.7z.
    /// </summary>
    static string GetNewSaveName()
    {
        int number = 0;
        foreach (string save in GetSaves())
        {
            string name = Path.GetFileNameWithoutExtension(save);
            int com;
            if (int.TryParse(name, out com))
            {
                number = Mathf.Max(number, com);
            }
        }
        return (number + 1) + ".7z";
    }

    public static string GetMapFolder(string path)
    {
        string pathWithoutExtension = Path.ChangeExtension(path, null);
        // Saves/4.7z maps to Saves/.4.
        return Path.Combine(Path.GetDirectoryName(pathWithoutExtension), '.' + Path.GetFileName(pathWithoutExtension));
    }

    public static void Compress(string sourceDir, string archiveFile, EventHandler exited)
    {
        // The trailing wildcard archives the folder's contents rather than the folder itself.
        sourceDir = Path.Combine(sourceDir, "*");
        ProcessStartInfo processProperties = new ProcessStartInfo(_7zPath);
        processProperties.UseShellExecute = false;
        processProperties.WindowStyle = ProcessWindowStyle.Hidden;
        processProperties.Arguments = string.Format("a -t7z -m0=lzma2 -mx9 {0} {1}", AddQuotes(archiveFile), AddQuotes(sourceDir));

        Process component = new Process();
        component.StartInfo = processProperties;
        // EnableRaisingEvents is required for Exited to fire, and the callback runs after 7z ends.
        component.EnableRaisingEvents = true;
        component.Exited += exited;
        component.Start();
    }

    public static void Decompression(string archiveFile, string targetDir)
    {
        ProcessStartInfo processInfo = new ProcessStartInfo(_7zPath);
        processInfo.UseShellExecute = false;
        processInfo.WindowStyle = ProcessWindowStyle.Hidden;
        // The e command extracts files without their folder structure straight into targetDir. The
        // call blocks until 7z exits.
        processInfo.Arguments = string.Format("e {0} -o{1}", AddQuotes(archiveFile), AddQuotes(targetDir));
        Process process = Process.Start(processInfo);
        process.WaitForExit();
    }

    /// <summary>
    /// Paths are quoted so that spaces do not split them into separate command-line arguments.
    /// </summary>
    static string AddQuotes(this string value)
    {
        return '"' + value + '"';
    }
}

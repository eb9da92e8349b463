/*
 * Keeps one lazily created logger that writes lines of text to files under the persistent data
 * path. SetDirectory must run first: it builds a folder path from the given name, the current date
 * and a suffix, and creates that folder if needed. StartSession opens a file in that folder, named
 * from a base name, the current time and a suffix, and wraps it in a UTF-8 writer. Append adds a
 * line only while a session is open, and StopSession closes the writer and stream and clears both.
 */
using System;
using System.IO;
using System.Text;

public class FileLogger
{
    static FileLogger instance;

    private string directoryName;
    private string fileName;
    FileStream currentStream;
    StreamWriter currentWriter;

    public static FileLogger Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new FileLogger();
            }
            return instance;
        }
    }

    public void SetDirectory(string _directoryName, bool useIsoDateFormat = false, string _suffix = "")
    {
        string format;

        if (useIsoDateFormat)
        {
            // The ISO pattern makes folder names sort by date when sorted as text.
            format = "yyyy-MM-dd";
        }
        else
        {
            format = "d_MM_yy";
        }

        directoryName = string.Format("{0}/{1}_{2}{3}",
            TruePersistenDataPath.persistentDataPath,
            _directoryName,
            DateTime.Now.ToString(format),
            _suffix);

        if (!Directory.Exists(directoryName))
        {
            Directory.CreateDirectory(directoryName);
        }
    }

    public void StartSession(string _baseFilename, string _suffix = "")
    {
        // "hh" is the 12-hour clock, so two sessions at the same clock reading get the same name
        // and take the else branch, which opens the existing file.
        fileName = string.Format("{0}/{1}_{2}{3}.txt",
            directoryName,
            _baseFilename,
            DateTime.Now.ToString("hh_mm_ss"),
            _suffix);

        if (!TruePersistenDataPath.FileExists(directoryName, fileName))
        {
            currentStream = System.IO.File.Open(fileName, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.ReadWrite);
        }
        else
        {
            currentStream = System.IO.File.Open(fileName, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite);
        }

        if (currentStream != null)
        {
            currentWriter = new StreamWriter(currentStream, Encoding.UTF8);
        }

    }

    public void StopSession()
    {
        if (currentWriter != null)
        {
            currentWriter.Close();
        }

        if (currentStream != null)
        {
            currentStream.Dispose();
        }

        currentWriter = null;
        currentStream = null;
    }

    public void Append(string textToAppend)
    {
        if (currentWriter != null)
        {
            // Moving to the end before each write puts the line after any content already in the
            // file, including content in a reopened file.
            currentWriter.BaseStream.Seek(0, SeekOrigin.End);
            currentWriter.WriteLine(textToAppend);
        }
    }
}

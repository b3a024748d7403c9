/*
 * Stores text files under Application.persistentDataPath as Base64 of their UTF-8 bytes and reads
 * them back the same way. A failed write is logged and returns false; a missing file or a failed
 * read returns an empty string.
 */
using System.IO;
using System.Text;
using UnityEngine;

public class FileManager
{
    public static bool WriteFile(string fileName, string txt)
    {
        // Example: "hi" becomes the bytes 0x68 0x69 and is stored as "aGk=".
        txt = System.Convert.ToBase64String(Encoding.UTF8.GetBytes(txt));
        try
        {
            // File.Create overwrites any existing file with the same name.
            using (FileStream fs1 = File.Create(Application.persistentDataPath + "//" + fileName))
            {
                using (StreamWriter sw = new StreamWriter(fs1, Encoding.UTF8))
                {
                    sw.Write(txt);
                    sw.Flush();
                }
            }
        }
        catch (System.Exception ex)
        {
            Debug.LogError(ex);
            return false;
        }
        return true;
    }

    public static string ReadFile(string fileName)
    {
        string path = Application.persistentDataPath + "//" + fileName;
        // A missing file is not an error and reads as an empty string.
        if (!File.Exists(path))
        {
            return string.Empty;
        }
        string txt = string.Empty;
        try
        {
            using (FileStream fs1 = File.Open(path, FileMode.Open, FileAccess.Read))
            {
                using (StreamReader sr = new StreamReader(fs1, Encoding.UTF8))
                {
                    txt = sr.ReadToEnd();
                }
            }
        }
        catch (System.Exception ex)
        {
            Debug.LogError(ex);
            return string.Empty;
        }
        // Reverses the Base64 step from WriteFile after the stream is closed.
        txt = Encoding.UTF8.GetString(System.Convert.FromBase64String(txt));
        return txt;
    }

    public static void DeleteFile(string fileName)
    {
        string path = Application.persistentDataPath + "/" + fileName;
        if (!File.Exists(path))
        {
            return;
        }
        try
        {
            File.Delete(path);
        }
        catch (System.Exception ex)
        {
            Debug.LogError(ex);
        }
    }
}

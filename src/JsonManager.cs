using System.IO;
using UnityEngine;

/// <summary>
/// Save files as JSON: an object is written to and read from "path/fileName.json".
/// </summary>
public static class JsonManager
{
    public static string ObjectToJson(object obj)
    {
        return JsonUtility.ToJson(obj);
    }

    /// <summary>
    /// Overwrites the file. The name may start with a slash or not.
    /// </summary>
    public static void CreateJsonFile(string path, string fileName, string json)
    {
        string file = FilePath(path, fileName);
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllText(file, json);
    }

    public static T LoadJsonFile<T>(string path, string fileName)
    {
        string json = File.ReadAllText(FilePath(path, fileName));
        return JsonUtility.FromJson<T>(json);
    }

    static string FilePath(string path, string fileName)
    {
        return path + "/" + fileName.TrimStart('/') + ".json";
    }
}

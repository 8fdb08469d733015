// Stand-in helper: reads the JSON files that stand in for the services' data (string table, store prices, remote config).
using System;
using System.IO;
using LitJson;
using UnityEngine;

internal static class JsonFiles
{
    /// <summary>
    /// The JSON object in the file at path, or null: with the warning missingWarning when there is no such
    /// file, with an error when it cannot be read or holds no JSON object. logPrefix starts each log line.
    /// </summary>
    internal static JsonData ReadObject(string path, string logPrefix, string missingWarning)
    {
        if (!File.Exists(path))
        {
            Debug.LogWarning(logPrefix + missingWarning);
            return null;
        }

        try
        {
            JsonData read = JsonMapper.ToObject(File.ReadAllText(path));
            if (read != null && read.IsObject)
                return read;
            Debug.LogError(logPrefix + "Cannot read " + path + ": not a JSON object");
        }
        catch (Exception e)
        {
            Debug.LogError(logPrefix + "Cannot read " + path + ": " + e.Message);
        }
        return null;
    }
}

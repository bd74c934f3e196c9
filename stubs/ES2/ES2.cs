// Stand-in for the Easy Save 2 asset (ES2, ES2Settings): each key is one JSON file under the app's data folder (UnityHost.dataPath/ES2).
using System;
using System.IO;
using System.Text.Json;
using UnityEngine;

public class ES2Settings
{
    public enum SaveLocation { File, PlayerPrefs, Memory, Resources, Cache }
    public bool encrypt;
    public SaveLocation saveLocation = SaveLocation.File;
}

public static class ES2
{
    static readonly JsonSerializerOptions options = new JsonSerializerOptions
    {
        IncludeFields = true,
        IgnoreReadOnlyProperties = true,
        NumberHandling = System.Text.Json.Serialization.JsonNumberHandling.AllowNamedFloatingPointLiterals,
    };

    // keys may hold '?', '=', '/' (ES2 "file?tag=name"): escaped into one safe file name
    static string FileOf(string key)
    {
        var dir = Path.Combine(UnityHost.dataPath, "ES2");
        Directory.CreateDirectory(dir);
        return Path.Combine(dir, Uri.EscapeDataString(key) + ".json");
    }

    /// <summary>
    /// settings is unused in this stub: every value is written as a JSON file whatever encrypt or
    /// saveLocation say, whereas Easy Save 2 follows them.
    /// </summary>
    public static void Save<T>(T param, string identifier, ES2Settings settings)
    {
        File.WriteAllText(FileOf(identifier), JsonSerializer.Serialize(param, options));
    }

    public static T Load<T>(string identifier, ES2Settings settings)
    {
        var file = FileOf(identifier);
        if (!File.Exists(file)) throw new FileNotFoundException("ES2: no data saved under '" + identifier + "'");
        return JsonSerializer.Deserialize<T>(File.ReadAllText(file), options);
    }

    public static bool Exists(string identifier, ES2Settings settings) { return File.Exists(FileOf(identifier)); }

    public static void Delete(string identifier, ES2Settings settings)
    {
        var file = FileOf(identifier);
        if (File.Exists(file)) File.Delete(file);
    }
}

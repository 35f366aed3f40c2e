// Small working replacement of the Easy Save 2 plug-in (class ES2): each id is saved as a JSON file of its own in
// Application.persistentDataPath, so a value saved in one run is read in the next.
using System.IO;
using System.Text.Json;
using UnityEngine;

public class ES2
{
    public static void Save<T>(T data, string identifier)
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(PathOf(identifier), JsonSerializer.Serialize(data));
    }

    public static bool Exists(string identifier)
    {
        return File.Exists(PathOf(identifier));
    }

    public static T Load<T>(string identifier)
    {
        return JsonSerializer.Deserialize<T>(File.ReadAllText(PathOf(identifier)));
    }

    private static string PathOf(string identifier)
    {
        return Path.Combine(Application.persistentDataPath, identifier);
    }
}

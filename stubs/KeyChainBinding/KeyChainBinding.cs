// Stand-in for the iOS keychain plugin: the one key/data entry lives in keychain.json under persistentDataPath.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

public class KeyChainBinding
{
    private static string FilePath => Path.Combine(Application.persistentDataPath, "keychain.json");

    public static void SetKeyChainData(string key, string data)
    {
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllText(FilePath, JsonConvert.SerializeObject(new Dictionary<string, string> { ["key"] = key, ["data"] = data }));
    }

    // Empty strings when nothing is stored.
    public static void GetKeyChainData(out string key, out string data)
    {
        key = "";
        data = "";
        if (File.Exists(FilePath))
        {
            var entry = JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath));
            key = entry["key"];
            data = entry["data"];
        }
    }

    public static void DeleteKeyChainData()
    {
        File.Delete(FilePath);
    }
}

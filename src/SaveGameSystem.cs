/*
 * SaveGame writes the object as XML, through one shared serializer, to name + ".sav" under the
 * persistent data folder, replacing any earlier file; LoadGame reads it back. A failing write
 * throws rather than returning false.
 */
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

// Keeps a save as a file under Application.persistentDataPath.
public static class SaveGameSystem
{
    private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(SaveGame));

    public static bool SaveGame(SaveGame saveGame, string name, bool encrypt)
    {
        using (var stream = File.Create(GetSavePath(name)))
        {
            Serializer.Serialize(stream, saveGame);
        }
        return true;
    }

    public static SaveGame LoadGame(string name, bool encrypt)
    {
        // Throws when no save of that name exists, so check DoesSaveGameExist first.
        using (var stream = File.OpenRead(GetSavePath(name)))
        {
            return (SaveGame)Serializer.Deserialize(stream);
        }
    }

    public static bool DoesSaveGameExist(string name)
    {
        return File.Exists(GetSavePath(name));
    }

    private static string GetSavePath(string name)
    {
        return Path.Combine(Application.persistentDataPath, name + ".sav");
    }
}

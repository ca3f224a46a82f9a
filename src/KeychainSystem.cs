/*
 * Saves one KeychainData record as JSON through KeyChainBinding under a fixed name, and can load
 * it back or delete it.
 */
using UnityEngine;

public static class KeychainSystem
{



    public static void SaveData(KeychainData keychainData)
    {
        string serializedSave = JsonUtility.ToJson(keychainData);

        KeyChainBinding.SetKeyChainData("GoSurfKeychain", serializedSave);

    }


    public static KeychainData LoadSave()
    {
        string serializedSave;
        string key;

        KeyChainBinding.GetKeyChainData(out key, out serializedSave);

        // An empty key counts as no saved record, so a default record is stored and returned, and
        // later loads find one.
        if (string.IsNullOrEmpty(key))
        {
            KeychainData tempData = new KeychainData();

            SaveData(tempData);

            return tempData;
        }


        return JsonUtility.FromJson<KeychainData>(serializedSave);
    }

    public static void DeleteKeychainData()
    {
        KeyChainBinding.DeleteKeyChainData();
    }



}

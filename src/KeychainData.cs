/*
 * Serializable paid-app flag and device ID that KeychainSystem stores as JSON.
 */
using UnityEngine;
[System.Serializable]
public class KeychainData
{
    public bool IsPaidApp;
    public string DeviceUniqueID = string.Empty;



}

/*
 * Asset holding a bundle name, an asset name and three integers.
 */
using UnityEngine;

public class AssetBundleVersion : ScriptableObject
{
  public string assetBundleName;
  public string assetName;
  public int version;
  public int index;
  public int enableLevel;
}

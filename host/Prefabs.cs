using System.Collections.Generic;
using UnityEngine;

// The prefabs and assets the scenes point at.
public static partial class Prefabs
{
    public static IEnumerable<GameObject> Surfers()
    {
        yield break;
    }

    public static List<AssetBundleVersion> SurferBundles()
    {
        return new List<AssetBundleVersion>();
    }
}

using System.Collections.Generic;
using UnityEngine;

// The scenes as Unity's editor would have saved them, built in code: objects, components and
// their inspector values.
public static partial class Scenes
{
    // Gift prizes in coins, from the most likely to the least likely (GameManager.GetRandomGift).
    private static readonly int[] GiftPrizes = { 10, 15, 20, 25, 30, 40, 50, 60, 75, 90, 100, 125, 150, 200, 250, 300, 400, 500, 1000 };

    // A new object, inactive until the builder has set its inspector values.
    public static GameObject Make(string name, Transform parent = null)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        if (parent != null)
        {
            go.transform.SetParent(parent);
        }
        return go;
    }

    // Scene 0: the persistent managers and the loader that takes the player on to "game".
    public static void BuildBoot()
    {
        BuildBoot(loader => loader.AddComponent<AssetBundleGameDownloaderManager>().assetBundlesVersion = Prefabs.SurferBundles());
    }

    // The boot scene's variants: the same managers with another loader (the trailer, the loading screen).
    public static void BuildBoot(System.Action<GameObject> addLoader)
    {
        var gameManagerObject = Make("GameManager");
        var gameManager = gameManagerObject.AddComponent<GameManager>();
        gameManager._surfersList = new List<GameObject>(Prefabs.Surfers());
        gameManager._missionsGroups = Missions.Groups();
        gameManager._giftPrizesList = new List<int>(GiftPrizes);
        gameManager._uniShare = gameManagerObject.AddComponent<UniShare>();

        var bgm = Make("BGMController");
        bgm.AddComponent<AudioSource>();
        bgm.AddComponent<BGMController>()._loopMusic = new AudioClip();
        var ocean = Make("OceanSoundController");
        ocean.AddComponent<AudioSource>();
        ocean.AddComponent<OceanSoundController>();
        var pipeOcean = Make("PipeOceanSoundController");
        pipeOcean.AddComponent<AudioSource>();
        pipeOcean.AddComponent<PipeOceanSoundController>();
        var sound = Make("SoundManager");
        sound.AddComponent<AudioSource>();
        var soundManager = sound.AddComponent<SoundManager>();
        soundManager._bgMusic = bgm.GetComponent<AudioSource>();
        soundManager._oceanSound = ocean.GetComponent<AudioSource>();
        soundManager._pipeOceanSound = pipeOcean.GetComponent<AudioSource>();
        var flurry = Make("FlurryController");
        flurry.AddComponent<FlurryController>();
        var loader = Make("Loader");
        addLoader(loader);

        foreach (var go in new[] { gameManagerObject, bgm, ocean, pipeOcean, sound, flurry, loader })
        {
            go.SetActive(true);
        }
    }
}

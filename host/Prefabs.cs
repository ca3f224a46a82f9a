using System;
using System.Collections.Generic;
using UnityEngine;

// The prefabs and assets the scenes point at, built once per engine session (a reset destroys them)
// and kept outside the world as Unity keeps its prefab assets.
public static partial class Prefabs
{
    // The surfers in the shop's order; the first two ship with the game, the others are downloads.
    public static readonly string[] SurferNames = { "Rob", "JJ", "Buttons", "Samoa", "Kate" };
    public const int Shipped = 2;
    public static readonly int[] SurferLevels = { 1, 3, 5, 7, 9 };

    private static readonly Dictionary<string, GameObject> _made = new Dictionary<string, GameObject>();

    public static IEnumerable<GameObject> Surfers()
    {
        for (int i = 0; i < SurferNames.Length; i++)
        {
            yield return i < Shipped ? Surfer(SurferNames[i]) : null;
        }
    }

    // The downloadable surfers: bundle "surfer_<name>" (a file of stubs/Server/AssetBundles) holds the
    // surfer's prefab under its name; the boot loader takes it from the cache once the card's level is reached.
    public static List<AssetBundleVersion> SurferBundles()
    {
        var bundles = new List<AssetBundleVersion>();
        for (int i = Shipped; i < SurferNames.Length; i++)
        {
            AssetBundle.RegisterAsset(SurferNames[i], Surfer(SurferNames[i]));
            var bundle = ScriptableObject.CreateInstance<AssetBundleVersion>();
            bundle.assetBundleName = "surfer_" + SurferNames[i].ToLowerInvariant();
            bundle.assetName = SurferNames[i];
            bundle.version = 1;
            bundle.index = i;
            bundle.enableLevel = SurferLevels[i];
            bundles.Add(bundle);
        }
        return bundles;
    }

    public static GameObject Surfer(string name)
    {
        return Prefab(name, () => BuildSurfer(name));
    }

    // The prefab of that name, built by the builder the first time it is asked for.
    private static GameObject Prefab(string name, Func<GameObject> build)
    {
        if (!_made.TryGetValue(name, out GameObject prefab) || prefab == null)
        {
            prefab = build();
            EngineHost.MakePrefab(prefab);
            prefab.SetActive(true);
            _made[name] = prefab;
        }
        return prefab;
    }

    // An object under construction: a root stays inactive until the scene wakes it or it becomes a
    // prefab; a child is active within its (inactive) root, so nothing wakes before it is set up.
    internal static GameObject Node(string name, GameObject parent = null, float x = 0f, float y = 0f, float z = 0f)
    {
        var go = Scenes.Make(name, parent == null ? null : parent.transform);
        go.transform.localPosition = new Vector3(x, y, z);
        if (parent != null)
        {
            go.SetActive(true);
        }
        return go;
    }

    internal static BoxCollider Trigger(GameObject go, float width, float height, float depth = 10f)
    {
        var box = go.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(width, height, depth);
        return box;
    }

    internal static Animator Animated(GameObject go)
    {
        go.AddComponent<SpriteRenderer>();
        return go.AddComponent<Animator>();
    }

    // Missing art and sound: blank placeholders.
    internal static AudioClip Blank()
    {
        return new AudioClip { name = "blank" };
    }

    // The surfer: controller, wave generator and body on the root; the model the animators drive
    // under the paddle-in root; the board's trigger, which senses every zone and pickup.
    private static GameObject BuildSurfer(string name)
    {
        var surfer = Node(name);
        surfer.AddComponent<Rigidbody>();
        surfer.AddComponent<AudioSource>();
        var controller = surfer.AddComponent<SurferController>();
        controller._forwardSpeed = 10f;
        BuildWaveGenerator(surfer.AddComponent<WaveGenerator>());

        var root = Node("SurferRoot", surfer);
        var model = Node("Model", root);
        var rotator = Node("SpriteRotator", model);
        var sprite = Node("Sprite", rotator);
        sprite.AddComponent<MeshRenderer>();
        var board = Node("Board", rotator);
        board.AddComponent<MeshRenderer>();
        var shark = Node("SharkSprite", rotator);
        shark.AddComponent<MeshRenderer>();
        shark.AddComponent<Animator>();
        var trail = Node("Trail", model);
        trail.AddComponent<ParticleSystem>();
        trail.SetActive(false);

        var boardCollider = Node("BoardCollider", surfer);
        boardCollider.tag = "SurferBoard";
        var mesh = boardCollider.AddComponent<MeshCollider>();
        mesh.isTrigger = true;
        mesh.size = new Vector3(2f, 0.5f, 1f);
        var board2D = boardCollider.AddComponent<BoxCollider2D>();
        board2D.isTrigger = true;
        board2D.size = new Vector2(2f, 0.5f);
        boardCollider.AddComponent<CollisionDetector>()._surfer = controller;

        controller._surferRoot = root;
        controller._modelTransform = model.transform;
        controller._spriteRotator = rotator.AddComponent<Animator>();
        controller._spriteAnimator = sprite.AddComponent<Animator>();
        controller._animatorObject = sprite;
        controller._boardAnimator = board.AddComponent<Animator>();
        controller._boardRoot = board;
        controller._sharkSprite = shark;
        controller._foamSpriteList = new List<GameObject> { Node("Foam", model) };
        controller._trailsList = new List<ParticleSystem> { trail.GetComponent<ParticleSystem>() };
        controller._surfBoardMeshCollider = mesh;
        controller._skeletonMask = Node("SkeletonMask", surfer);
        controller._shieldObject = Hidden("Shield", surfer);
        controller._shieldObject.AddComponent<MeshRenderer>();
        controller._shieldObject.AddComponent<HueAnimator>();
        controller._supermanFeedbackObject = Hidden("SupermanFeedback", surfer);
        controller._magnetFeedbackObject = Hidden("MagnetFeedback", surfer);
        controller._highScoreMarkerPrefab = Prefab("HighScoreMarker", () => Marker("HighScoreMarker", DistanceMarkerColliderController.MarkerType.HighScore));
        controller._deathMarkerPrefab = Prefab("DeathMarker", () => Marker("DeathMarker", DistanceMarkerColliderController.MarkerType.Death));
        controller._multiplayerHeadMarkerPrefab = Prefab("HeadMarker", HeadMarker);
        controller._invincibleFeedbackPrefab = Prefab("InvincibleFeedback", InvincibleFeedback);
        controller._invincibleAudioClip = Blank();
        controller._deathSound1 = Blank();
        controller._deathSound2 = Blank();
        controller._aerialTrickSound = Blank();
        controller._cheerSound = Blank();
        controller._donutDeathSound = Blank();
        controller._invincibleHitSound = Blank();
        controller._normalHitSound = Blank();
        return surfer;
    }

    private static GameObject Hidden(string name, GameObject parent)
    {
        var go = Node(name, parent);
        go.SetActive(false);
        return go;
    }

    // A marker post at a distance: a tall trigger the board passes through.
    private static GameObject Marker(string name, DistanceMarkerColliderController.MarkerType type)
    {
        var marker = Node(name);
        Trigger(marker, 1f, 60f);
        marker.AddComponent<DistanceMarkerColliderController>()._type = type;
        return marker;
    }

    private static GameObject HeadMarker()
    {
        var marker = Node("HeadMarker");
        marker.AddComponent<WavePostController>()._sprite = marker.AddComponent<SpriteRenderer>();
        return marker;
    }

    private static GameObject InvincibleFeedback()
    {
        var feedback = Node("InvincibleFeedback");
        Animated(feedback);
        feedback.AddComponent<InvincibleFeedbackController>();
        return feedback;
    }
}

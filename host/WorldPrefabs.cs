using System.Collections.Generic;
using UnityEngine;
using Point = SpawnPointController.SpawnPointType;
using Bonus = BonusController.BonusType;
using Obstacle = SurfMission.ObstacleType;

// The world's prefabs: wave tiles, obstacles, gems and coins, the runner sharks, the tutorial's
// button tracks and the parallax parts. A wave tile is 40 wide; its face (WaveZone) runs from the
// water at y -11 up to the lip at y 4, with the sky above and the water below.
public static partial class Prefabs
{
    private const float TileWidth = 40f;

    private static void BuildWaveGenerator(WaveGenerator generator)
    {
        generator._obstaclePrefabsList = new List<GameObject>
        {
            Swimmer(),
            Prefab("DonutFatGuy", () => Hazard("DonutFatGuy", "DonutDeathZone", Obstacle.DonutFatGuy, 5f)),
        };
        generator._leftMovingObstaclesList = new List<GameObject> { Prefab("JetSky", () => Mover("JetSky", Obstacle.JetSky)) };
        generator._rightMovingObstaclesList = new List<GameObject> { Prefab("KayakGuy", () => Mover("KayakGuy", Obstacle.KayakGuy)) };
        generator._upMovingObstaclesList = new List<GameObject> { Prefab("UpLadySurfer", () => Mover("UpLadySurfer", Obstacle.UpLadySurfer)) };
        generator._downMovingObstaclesList = new List<GameObject> { Prefab("DownLadySurfer", () => Mover("DownLadySurfer", Obstacle.DownLadySurfer)) };
        generator._airObstaclesList = new List<GameObject>
        {
            Prefab("Pelican", () => Hazard("Pelican", "PelicanDeathZone", Obstacle.Pelican)),
            Prefab("Seagull", () => Hazard("Seagull", "FlyingDeathZone", Obstacle.Seagull)),
        };
        generator._bottonObstaclesList = new List<GameObject> { Prefab("SharkBoy", () => Hazard("SharkBoy", "SharkDeathZone", Obstacle.SharkBoy)) };
        generator._enemySurferList = new List<GameObject>();
        for (int i = 0; i < SurferNames.Length; i++)
        {
            string name = "Enemy" + SurferNames[i];
            var surferType = (SurfMission.SurferType)(i + 1);
            generator._enemySurferList.Add(Prefab(name, () => EnemySurfer(name, surferType)));
        }

        generator._bonusPrefabsList = new List<GameObject>
        {
            Gem("Gem360", Bonus.Maneuver360, 1),
            Gem("GemMagnet", Bonus.Magnet, 4),
            Gem("GemPipe", Bonus.Pipe, 5),
            Gem("GemBackflip", Bonus.Backflip, 6),
            Gem("GemSuperman", Bonus.Superman, 7),
            Gem("GemCutback", Bonus.Cutback, 8),
        };
        generator._allBonusPrefabsList = new List<GameObject>(generator._bonusPrefabsList);
        generator._coinPrefab = Gem("Coin", Bonus.Coin, 1);
        generator._obstacleExplosionPrefab = Explosion();

        generator._initialTutorialPart = Prefab("TutorialWavePart", () => Tile("TutorialWavePart"));
        generator._initialItemTutorialPart = Prefab("ItemTutorialWavePart", () => Tile("ItemTutorialWavePart"));
        generator._availableInitialWaveParts = new List<GameObject> { Prefab("InitialWavePart", InitialPart) };
        generator._availableWaveParts = new List<GameObject> { Prefab("WavePartA", PartA), Prefab("WavePartB", PartB) };
        generator._challengeWaveParts = new List<GameObject>(generator._availableWaveParts);
        generator._emptyWavePart = Prefab("EmptyWavePart", EmptyPart);
        generator._availablePipeParts = new List<GameObject> { Prefab("PipeWavePart", PipePart) };
        generator._currentWaveParts = new List<GameObject>();
    }

    // A tile: its model (whose x scale is the tile's width), the day/night-tinted renderers, the
    // scrolling foam, the zones and the empty spawn lists that the builders below fill.
    public static GameObject Tile(string name, string face = "WaveZone")
    {
        var tile = Node(name);
        var part = tile.AddComponent<WavePartController>();
        part._obstacleSpawnPoints = new List<GameObject>();
        part._randomObstacleSpawnPoints = new List<GameObject>();
        part._spawnColumnsList = new List<WavePartController.ListWrapper>();
        part._spawnBonusFixedList = new List<GameObject>();
        part._coinSpawnList = new List<GameObject>();
        part._randomCoinSpawnList = new List<GameObject>();

        var model = Node("WaveModel", tile);
        model.transform.localScale = new Vector3(TileWidth, 1f, 1f);
        Hue(model);
        Tint(Node("WaveGradient", tile));
        var foam = Node("WaveFoam", tile);
        foam.AddComponent<MeshRenderer>();
        foam.AddComponent<TextureOffsetAnimator>()._objectType = TextureOffsetAnimator.ObjectType.MeshObject;

        Zone(tile, face, -3.5f, 15f);
        Zone(tile, "SkyZone", 17f, 26f);
        Zone(tile, "EternalDeathBottonZone", -20.5f, 19f);
        return tile;
    }

    private static void Zone(GameObject tile, string tag, float y, float height)
    {
        var zone = Node(tag, tile, 0f, y);
        zone.tag = tag;
        Trigger(zone, TileWidth, height);
    }

    private static void Spawn(GameObject tile, List<GameObject> list, Point type, float x, float y)
    {
        var point = Node("SpawnPoint", tile, x, y);
        point.AddComponent<SpawnPointController>().Type = type;
        list.Add(point);
    }

    // The first 500 m, the same on every tile: a column of coins across the lip, then one obstacle
    // across the lip (a held surfer, bouncing between y 3.5 and 7.6, always meets both) and one on
    // the lower face, with a gem between them mid-face, where a surfer passes both.
    private static GameObject InitialPart()
    {
        var tile = Tile("InitialWavePart");
        var part = tile.GetComponent<WavePartController>();
        for (float y = 2.5f; y < 9f; y += 1.5f)
        {
            Spawn(tile, part._coinSpawnList, Point.Coin, -12f, y);
        }
        Spawn(tile, part._obstacleSpawnPoints, Point.StaticObstacle, 8f, 5.55f);
        Spawn(tile, part._obstacleSpawnPoints, Point.StaticObstacle, -2f, -7f);
        Column(tile, part, 3f, -1.5f, -1.5f);
        return tile;
    }

    // Regular tiles: fixed and random obstacles, columns of gems, random coins. A lane at y -1.5
    // runs clear of the obstacles of both.
    private static GameObject PartA()
    {
        var tile = Tile("WavePartA");
        var part = tile.GetComponent<WavePartController>();
        Spawn(tile, part._obstacleSpawnPoints, Point.StaticObstacle, -10f, -5f);
        Spawn(tile, part._randomObstacleSpawnPoints, Point.StaticObstacle, 4f, 2f);
        Spawn(tile, part._randomObstacleSpawnPoints, Point.LeftMovingObstacle, 12f, -8f);
        Spawn(tile, part._randomObstacleSpawnPoints, Point.RightMovingObstacle, 0f, -9f);
        Column(tile, part, 16f);
        RandomCoins(tile, part, -4f);
        return tile;
    }

    private static GameObject PartB()
    {
        var tile = Tile("WavePartB");
        var part = tile.GetComponent<WavePartController>();
        Spawn(tile, part._obstacleSpawnPoints, Point.AirObstacle, 0f, 9f);
        Spawn(tile, part._obstacleSpawnPoints, Point.EnemySurfer, -12f, -4f);
        Spawn(tile, part._randomObstacleSpawnPoints, Point.UpMovingObstacle, 10f, -7f);
        Spawn(tile, part._randomObstacleSpawnPoints, Point.DownMovingObstacle, 15f, 3f);
        Column(tile, part, -16f);
        Column(tile, part, 6f);
        RandomCoins(tile, part, 14f);
        return tile;
    }

    private static void Column(GameObject tile, WavePartController part, float x, float low = -6f, float high = 3f)
    {
        var column = new WavePartController.ListWrapper { _spawnPointList = new List<GameObject>() };
        for (float y = low; y <= high; y += 3f)
        {
            Spawn(tile, column._spawnPointList, Point.Bonus, x, y);
        }
        part._spawnColumnsList.Add(column);
    }

    private static void RandomCoins(GameObject tile, WavePartController part, float x)
    {
        for (int i = 0; i < 4; i++)
        {
            Spawn(tile, part._randomCoinSpawnList, Point.Coin, x + 1.5f * i, -2f + i);
        }
    }

    // The separator between wave sets: its zone, met once, calls in the runner shark.
    private static GameObject EmptyPart()
    {
        var tile = Tile("EmptyWavePart");
        var zone = Node("EmptyWaveZone", tile, -18f, 0f);
        zone.tag = "EmptyWaveZone";
        Trigger(zone, 1f, 60f);
        return tile;
    }

    private static GameObject PipePart()
    {
        var tile = Tile("PipeWavePart", "PipeZone");
        var part = tile.GetComponent<WavePartController>();
        for (float x = -15f; x <= 15f; x += 5f)
        {
            Spawn(tile, part._coinSpawnList, Point.Coin, x, 0f);
        }
        return tile;
    }

    // The renderers whose colours or hue follow the day: a gradient, a hue-shifted texture.
    internal static DayNightCycleController Tint(GameObject go)
    {
        go.AddComponent<MeshRenderer>();
        var cycle = go.AddComponent<DayNightCycleController>();
        cycle._dayTimeSettings = Colors(new Color(0.55f, 0.8f, 1f), new Color(0.2f, 0.6f, 0.8f));
        cycle._eventideTimeSettings = Colors(new Color(1f, 0.6f, 0.35f), new Color(0.6f, 0.35f, 0.4f));
        cycle._nightTimeSettings = Colors(new Color(0.05f, 0.08f, 0.25f), new Color(0.02f, 0.05f, 0.15f));
        cycle._dawnTimeSettings = Colors(new Color(1f, 0.7f, 0.75f), new Color(0.5f, 0.45f, 0.6f));
        return cycle;
    }

    private static DayNightCycleController.TimeColorSettings Colors(Color top, Color bottom)
    {
        return new DayNightCycleController.TimeColorSettings { _topColor = top, _bottonColor = bottom };
    }

    private static DayNightCycleHueController Hue(GameObject go)
    {
        go.AddComponent<MeshRenderer>();
        var cycle = go.AddComponent<DayNightCycleHueController>();
        cycle._dayTimeSettings = new DayNightCycleHueController.TimeHueSettings();
        cycle._eventideTimeSettings = new DayNightCycleHueController.TimeHueSettings { _hue = 20f, _luminance = 0.8f };
        cycle._nightTimeSettings = new DayNightCycleHueController.TimeHueSettings { _hue = 220f, _saturation = 0.6f, _luminance = 0.4f };
        cycle._dawnTimeSettings = new DayNightCycleHueController.TimeHueSettings { _hue = 330f, _luminance = 0.8f };
        return cycle;
    }

    // The swimmer, on the wave and in the tutorial's item track.
    private static GameObject Swimmer() => Prefab("Swimmer", () => Hazard("Swimmer", "DeathZone", Obstacle.Swimmer, 5f));

    // An obstacle: its sprite, sorted around the surfer, and the deadly trigger tagged with its kind
    // of death, which carries the ObstacleController that explodes it.
    private static GameObject Hazard(string name, string tag, Obstacle type, float height = 3.5f)
    {
        var root = Node(name);
        var sprite = Node("Sprite", root);
        var animator = Animated(sprite);
        sprite.AddComponent<ObstacleSorter>()._orderingPivot = root.transform;
        var zone = Node("DeathZone", root);
        zone.tag = tag;
        Trigger(zone, 2f, height);
        var obstacle = zone.AddComponent<ObstacleController>();
        obstacle._name = type;
        obstacle._explosionPrefab = Explosion();
        obstacle._obstacleRoot = root;
        zone.AddComponent<ObstacleDeathTrigger>()._spriteAnimator = animator;
        return root;
    }

    // An obstacle whose animation moves it once it is seen.
    private static GameObject Mover(string name, Obstacle type)
    {
        var root = Hazard(name, "DeathZone", type);
        var mover = root.AddComponent<Animator>();
        var moving = root.AddComponent<MovingObstacleController>();
        moving._animatorObject = root;
        moving._minSpeed = 0.8f;
        moving._maxSpeed = 1.5f;
        var trigger = root.GetComponentInChildren<ObstacleDeathTrigger>();
        trigger._moverAnimator = mover;
        trigger._pauseMover = true;
        return root;
    }

    private static GameObject EnemySurfer(string name, SurfMission.SurferType surferType)
    {
        var root = Hazard(name, "DeathZone", Obstacle.AnySurfer);
        root.GetComponentInChildren<ObstacleController>()._surferName = surferType;
        var trigger = root.GetComponentInChildren<ObstacleDeathTrigger>();
        trigger._isSurfer = true;
        trigger._boardAnimator = Animated(Node("Board", root));
        return root;
    }

    private static GameObject Explosion()
    {
        return Prefab("Explosion", () =>
        {
            var explosion = Node("Explosion");
            Animated(explosion);
            return explosion;
        });
    }

    // A pickup: a trigger tagged BonusZone with its BonusController.
    private static GameObject Gem(string name, Bonus type, int unlockLevel)
    {
        return Prefab(name, () => Pickup(name, type, unlockLevel, null));
    }

    private static GameObject Pickup(string name, Bonus type, int unlockLevel, GameObject parent, float x = 0f, float y = 0f)
    {
        var go = Node(name, parent, x, y);
        go.tag = "BonusZone";
        Trigger(go, 1.5f, 1.5f);
        var bonus = go.AddComponent<BonusController>();
        bonus._type = type;
        bonus._unlockLvl = unlockLevel;
        bonus._bonusAnimator = Animated(go);
        bonus._pickUpSound = Blank();
        bonus._sequenceFail = Blank();
        return go;
    }

    // The runner sharks: the one from behind homes in on the surfer's height and passes him; the
    // one from ahead waits where it was spawned.
    public static GameObject LeftRunner()
    {
        return Prefab("RunnerSharkLeft", () =>
        {
            var shark = Hazard("RunnerSharkLeft", "SharkDeathZone", Obstacle.Shark);
            shark.AddComponent<HomingObstacleController>()._passingSound = Blank();
            return shark;
        });
    }

    public static GameObject RightRunner()
    {
        return Prefab("RunnerSharkRight", () => Hazard("RunnerSharkRight", "SharkDeathZone", Obstacle.Shark));
    }

    // The basic tutorial's track: press buttons low on the face, release buttons at the lip. The
    // mover has a kinematic body so that its buttons are not part of the surfer's own body.
    public static GameObject QteTrack()
    {
        return Prefab("QteTrack", () =>
        {
            var track = Node("QteTrack");
            var controller = track.AddComponent<TutorialQteTrackController>();
            controller._mover = TrackMover(track);
            controller._pressButtonPrefab = Prefab("PressButton", () => QteButton("PressButton", "ButtonPressZone"));
            controller._releaseButtonPrefab = Prefab("ReleaseButton", () => QteButton("ReleaseButton", "ButtonReleaseZone"));
            controller._validHitSound = Blank();
            controller._invalidHitSound = Blank();
            return track;
        });
    }

    public static GameObject ItemSequenceTrack()
    {
        return Prefab("ItemSequenceTrack", () =>
        {
            var track = Node("ItemSequenceTrack");
            var controller = track.AddComponent<TutorialItemSequenceQteTrackController>();
            controller._mover = TrackMover(track);
            controller._tapButtonPrefab = Prefab("TapButton", TapButton);
            controller._powerUpPrefab = Gem("Gem360", Bonus.Maneuver360, 1);
            controller._obstaclePrefab = Swimmer();
            controller._itemsContainer = Prefab("ItemsContainer", ItemsContainer);
            controller._validHitSound = Blank();
            controller._invalidHitSound = Blank();
            return track;
        });
    }

    private static GameObject TrackMover(GameObject track)
    {
        var mover = Node("Mover", track);
        mover.AddComponent<Rigidbody>().isKinematic = true;
        return mover;
    }

    private static GameObject QteButton(string name, string tag)
    {
        var button = Node(name);
        button.tag = tag;
        Animated(button);
        Trigger(button, 3f, 3f);
        return button;
    }

    private static GameObject TapButton()
    {
        var button = Node("TapButton");
        var controller = button.AddComponent<QteButtonController>();
        controller._bg = button.AddComponent<SpriteRenderer>();
        button.AddComponent<Animator>();
        Trigger(button, 4f, 4f);
        controller._areaStrokesList = new List<SpriteRenderer>();
        for (int i = 0; i < 2; i++)
        {
            controller._areaStrokesList.Add(Node("Stroke", button).AddComponent<SpriteRenderer>());
        }
        controller._strokeInteractableColor = Color.white;
        controller._bgInteractableColor = new Color(1f, 1f, 1f, 0.5f);
        controller._strokeOkColor = Color.green;
        controller._bgOkColor = new Color(0f, 1f, 0f, 0.5f);
        controller._strokeFailColor = Color.red;
        controller._bgFailColor = new Color(1f, 0f, 0f, 0.5f);
        return button;
    }

    // The player's own try: three 360 gems at the lip, then a post that brings more if one was missed.
    private static GameObject ItemsContainer()
    {
        var container = Node("ItemsContainer");
        for (int i = 0; i < 3; i++)
        {
            Pickup("Gem360", Bonus.Maneuver360, 1, container, 10f * i, 3f);
        }
        var post = Node("ItemTutorialCollider", container, 35f, 0f);
        Trigger(post, 1f, 60f);
        post.AddComponent<ItemTutorialColliderController>();
        return container;
    }

    // The parallax backgrounds, each part 60 wide (the x scale of its "Base"): sky parts (sky, back
    // wave, mountains) and beach parts.
    public static GameObject SkyPart()
    {
        return Prefab("SkyPart", () =>
        {
            var part = Background("SkyPart");
            var controller = part.AddComponent<SkyPartController>();
            controller._skyDNCController = Tint(Node("Sky", part));
            controller._backWaveDNCController = Tint(Node("BackWave", part));
            controller._mountainsDNCController = Hue(Node("Mountains", part));
            return part;
        });
    }

    // A beach part with dolphins out in the bay is the one the "Spot the dolphins" mission's view passes.
    public static GameObject BeachPart(bool dolphins = false)
    {
        return Prefab(dolphins ? "DolphinsBeachPart" : "BeachPart", () =>
        {
            var part = Background("BeachPart");
            var controller = part.AddComponent<BeachPartController>();
            controller._topDNCController = Tint(Node("Top", part));
            controller._bottonDNCController = Tint(Node("Bottom", part));
            if (dolphins)
            {
                Node("Dolphins", part).AddComponent<MissionPropController>()._name = SurfMission.PropType.Dolphins;
            }
            return part;
        });
    }

    private static GameObject Background(string name)
    {
        var part = Node(name);
        Node("Base", part).transform.localScale = new Vector3(60f, 1f, 1f);
        return part;
    }
}

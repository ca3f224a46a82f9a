using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    // Scene 1, "game". Everything is built inactive, then woken in the order the lookups need: the
    // surfer spawner starts first, so that "Surfer" is in the world before the tutorial manager,
    // GameUI and the world look it up; the world's named objects are awake before the surfer's
    // Awake finds them; the day/night manager is awake before the tinted renderers register with it.
    public static void BuildGame()
    {
        var spawner = Make("SurferSpawner");
        spawner.transform.position = new Vector3(0f, 1f, 0f);
        spawner.AddComponent<SurferSpawnerController>();
        var ui = GameUI.Build();
        foreach (var root in ui)
        {
            var tutorial = root.GetComponentInChildren<TutorialManager>();
            if (tutorial != null && tutorial._qteTrackPrefab == null)
            {
                tutorial._qteTrackPrefab = Prefabs.QteTrack();
                tutorial._itemSequenceQteTrackPrefab = Prefabs.ItemSequenceTrack();
            }
        }
        var world = BuildWorld();

        spawner.SetActive(true);
        foreach (var root in ui)
        {
            root.SetActive(true);
        }
        foreach (var root in world)
        {
            root.SetActive(true);
        }
    }

    private static List<GameObject> BuildWorld()
    {
        var dayNight = Make("DayNightManager");
        var manager = dayNight.AddComponent<DayNightManager>();
        var light = Make("Directional Light");
        light.AddComponent<Light>();
        var lightController = light.AddComponent<LightController>();
        lightController._eventideColor = new Color(1f, 0.7f, 0.45f);
        lightController._nightColor = new Color(0.3f, 0.35f, 0.6f);
        lightController._dawnColor = new Color(1f, 0.8f, 0.8f);
        lightController._dayColor = Color.white;
        manager._lightController = lightController;
        manager._dayDuration = 240f;
        manager._sunUpPos = 12f;
        manager._sunDownPos = -10f;
        manager._moonUpPos = 12f;
        manager._moonDownPos = -10f;

        // The breaking wave follows 25 behind the surfer; its foam (2D) marks the pipe's mouth.
        var wave = Make("BreakingWave");
        wave.transform.position = new Vector3(-25f, 0f, 0f);
        var breaking = wave.AddComponent<BreakingWaveController>();
        breaking._animator = wave.AddComponent<Animator>();
        breaking._frontWaveAnimator = Prefabs.Node("FrontWave", wave).AddComponent<Animator>();
        breaking._emitterAnimator = Prefabs.Node("Emitter", wave).AddComponent<Animator>();
        var foam = Prefabs.Node("PipeFoam", wave, 4f);
        var foamTrigger = foam.AddComponent<BoxCollider2D>();
        foamTrigger.isTrigger = true;
        foamTrigger.size = new Vector2(8f, 40f);
        BuildFlotsam(wave);
        var pipeFoam = foam.AddComponent<PipeFoamController>();
        pipeFoam._breakingWaveController = breaking;
        pipeFoam._animator = foam.AddComponent<Animator>();

        // The camera dolly follows the wave; the sky, the mission view and the runner spawner ride
        // with it.
        var dolly = Make("CameraDolly");
        dolly.transform.position = new Vector3(0f, 2f, 0f);
        var cameraController = dolly.AddComponent<CameraController>();
        cameraController._breakingWave = breaking;
        cameraController._targetObject = wave;
        cameraController._animator = dolly.AddComponent<Animator>();
        var mainCamera = Prefabs.Node("Main Camera", dolly, 0f, 0f, -25f);
        mainCamera.tag = "MainCamera";
        mainCamera.AddComponent<Camera>().orthographicSize = 10f;
        var view = Prefabs.Node("CenterViewForMissions", dolly, 0f, 4f, 27.5f);
        view.tag = "CenterViewForMissions";
        Prefabs.Trigger(view, 30f, 24f, 65f);
        var sun = Prefabs.Node("Sun", dolly, 8f, 12f, 50f);
        var moon = Prefabs.Node("Moon", dolly, -8f, -10f, 50f);
        moon.AddComponent<MissionPropController>()._name = SurfMission.PropType.Moon;
        var stars = Prefabs.Node("Stars", dolly, 0f, 10f, 55f);
        var starsController = stars.AddComponent<StarsController>();
        starsController._starAnimatorList = new List<Animator>();
        for (int i = 0; i < 3; i++)
        {
            starsController._starAnimatorList.Add(Prefabs.Animated(Prefabs.Node("Star", stars, 6f * i - 6f)));
        }
        Prefabs.Tint(Prefabs.Node("SkyGradient", dolly, 0f, 0f, 60f));
        BuildRunnerSpawner(dolly);

        var reflection = Make("SunReflection");
        var reflectionController = reflection.AddComponent<SunReflectionController>();
        reflectionController._sunTransform = sun.transform;
        reflectionController._cameraTransform = mainCamera.transform;
        reflectionController._particlesList = new List<ParticleSystem>();

        // The tile grid starts 1.5 behind the surfer, so that for a Play on a whole or half second no
        // tile is added (14 ahead on a landscape screen) in the 0.3 s between the paddle-in's end,
        // which turns obstacles on, and the surfer's control, which turns fixed coins on.
        var initialPart = Prefabs.Tile("InitialWavePart01");
        initialPart.transform.position = new Vector3(-1.5f, 0f, 0f);
        var skyLayer = Layer("SkyLayer", breaking, Prefabs.SkyPart(), 60f);
        skyLayer.GetComponent<ParallaxLayerController>()._isSky = true;
        var beachLayer = Layer("BeachLayer", breaking, Prefabs.BeachPart(), 30f);
        beachLayer.GetComponent<ParallaxLayerController>()._availableParts.Add(Prefabs.BeachPart(true));

        var seagulls = Make("Seagulls");
        seagulls.AddComponent<AudioSource>();
        seagulls.AddComponent<SeagulSoundController>()._soundsList = new List<AudioClip> { Prefabs.Blank(), Prefabs.Blank(), Prefabs.Blank() };
        var input = Make("InputManager");
        input.AddComponent<InputManager>();
        var fps = Make("FPSDisplay");
        fps.AddComponent<FPSDisplay>();

        return new List<GameObject> { dayNight, light, wave, dolly, reflection, initialPart, skyLayer, beachLayer, seagulls, input, fps };
    }

    // The chasing shark's spawner: from behind (left) or ahead (right) of the view, each announced
    // by its warning sign at the screen's edge.
    private static void BuildRunnerSpawner(GameObject dolly)
    {
        var spawner = Prefabs.Node("RunnerSpawnController", dolly);
        var runner = spawner.AddComponent<RunnerSpawnController>();
        runner._leftRunnerPrefab = Prefabs.LeftRunner();
        runner._rightRunnerPrefab = Prefabs.RightRunner();
        runner._leftSpawnPoint = Prefabs.Node("LeftSpawnPoint", spawner, -30f, -3f).transform;
        runner._rightSpawnPoint = Prefabs.Node("RightSpawnPoint", spawner, 30f, -3f).transform;
        runner._leftWarningSign = Prefabs.Node("LeftWarningSign", spawner, -10f, -3f);
        runner._rightWarningSign = Prefabs.Node("RightWarningSign", spawner, 10f, -3f);
        runner._cameraDolly = dolly.transform;
        runner._sharkAlarmSound = Prefabs.Blank();
    }

    // Driftwood far out in the bay (50 behind the surfer's plane), carried along by the wave in front
    // of the camera: each drifts off on its own, and a tap pushes the pieces near the tapped point
    // away from it.
    private static void BuildFlotsam(GameObject wave)
    {
        for (int i = 0; i < 3; i++)
        {
            var wood = Prefabs.Node("Driftwood", wave, 12f * i + 13f, 6f, 50f);
            wood.AddComponent<Rigidbody>().useGravity = false;
            wood.AddComponent<Drifter>().initVelocityRange = 1f;
        }
        var push = Prefabs.Node("Flotsam", wave, 25f, 0f, 75f).AddComponent<ExplotionAtMouseclick>();
        push.force = 600f;
        push.radius = 30f;
    }

    private static GameObject Layer(string name, BreakingWaveController wave, GameObject part, float depth)
    {
        var layer = Make(name);
        layer.transform.position = new Vector3(0f, 0f, depth);
        var parallax = layer.AddComponent<ParallaxLayerController>();
        parallax._breakingWave = wave;
        parallax._availableParts = new List<GameObject> { part };
        parallax._availableEventideParts = new List<GameObject>();
        parallax._availableNightParts = new List<GameObject>();
        parallax._availableDawnParts = new List<GameObject>();
        parallax._currentParts = new List<GameObject>();
        return layer;
    }
}

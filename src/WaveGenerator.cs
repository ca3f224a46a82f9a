/*
 * Streams the endless wave: every physics step it measures the camera's width in world units,
 * drops wave parts that have fallen far behind the surfer, and appends one new part when none
 * starts beyond a point just ahead of the surfer. AddWavePart picks the prefab by mode (tutorial,
 * pipe, challenge replay, challenge recording or regular play), places it flush against the
 * rightmost part, links it to the previous part and fills its spawn points with obstacles, bonuses
 * and coins parented to it. Public flags set from outside gate what gets filled. ClearWave and
 * ClearBonuses blow up tracked items and destroy them through timed Invoke calls.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class WaveGenerator : MonoBehaviour
{
    // This class Spawns the Wave
    // and manages the spawn tasks (coins, obstacles, bonuses)

    // Wave Prefab References

    // use lists for prefabs of obtacles, bonuses and coins

    // lists for obstacles
    public List<GameObject> _obstaclePrefabsList;
    /// <summary>
    /// Each directional list is drawn from only by spawn points whose SpawnPointType has the same
    /// direction.
    /// </summary>
    public List<GameObject> _leftMovingObstaclesList;
    public List<GameObject> _rightMovingObstaclesList;
    public List<GameObject> _upMovingObstaclesList;
    public List<GameObject> _downMovingObstaclesList;
    /// <summary>
    /// Indexes here are compared with the save's CurrentSurferIndex, so entry order must match the
    /// player's surfer order.
    /// </summary>
    public List<GameObject> _enemySurferList;
    public List<GameObject> _airObstaclesList;

    // lists for bonuses
    public List<GameObject> _bonusPrefabsList;
    /// <summary>
    /// Also holds bonuses outside the random pool; the fixed-bonus spawn points look prefabs up
    /// here by BonusType.
    /// </summary>
    public List<GameObject> _allBonusPrefabsList;

    // list for "botton" type obstacles (really specific obstacles)
    public List<GameObject> _bottonObstaclesList;

    // prefab for coins
    public GameObject _coinPrefab;

    // lists for WavePart objects to build the new path
    public GameObject _initialTutorialPart;
    /// <summary>
    /// Spawned once each time the surfer raises ShouldSpawnBonusTutorialTile during the tutorial.
    /// </summary>
    public GameObject _initialItemTutorialPart;
    /// <summary>
    /// Drawn from while TravelledDistance is below _initialPartPeriod; _availableWaveParts takes
    /// over after that.
    /// </summary>
    public List<GameObject> _availableInitialWaveParts;
    public List<GameObject> _availableWaveParts;
    /// <summary>
    /// Separator tile; in recorded challenge sequences it is stored as the marker 9999 rather than
    /// as an index.
    /// </summary>
    public GameObject _emptyWavePart;
    public List<GameObject> _availablePipeParts;
    /// <summary>
    /// Every live part, oldest first; parts are appended by AddWavePart and removed once they end
    /// behind the surfer's view.
    /// </summary>
    public List<GameObject> _currentWaveParts;

    // last spawned part
    public WavePartController _lastSpawnedPart;
    /// <summary>
    /// Measured in the surfer's TravelledDistance units; below it only initial parts spawn and
    /// separator tiles are not allowed.
    /// </summary>
    public float _initialPartPeriod = 500f;

    // explosion prefab for destroyed wave itens
    public GameObject _obstacleExplosionPrefab;

    /// <summary>
    /// Challenge recordings store indexes into _challengeWaveParts, so replay only reproduces the
    /// run if this list keeps the same order.
    /// </summary>
    [Header ("Challenge")]
    public List<GameObject> _challengeWaveParts;

    // Internal Helpers
    private float _screenWidthInPoints;
    // pipe mode helpers
    private bool _isInPipeMode;
    /// <summary>
    /// Start leaves this false, so no obstacles, bonuses or random coins spawn until
    /// CanSpawnObstacles is set from outside.
    /// </summary>
    private bool _canSpawnObstacles;
    private bool _canSpawnBonuses;
    /// <summary>
    /// Set true after a regular or challenge part and false after an empty one, so two separator
    /// tiles never follow each other.
    /// </summary>
    private bool _canSpawnEmptyTile;
    private bool _gameStarted;
    private bool _isCrowdTutorialObstaclesSpawned;

    private SurferController _surfer;

    /// <summary>
    /// Shared by ClearWave and ClearBonuses; every DestroyExplosions call destroys and empties the
    /// whole list, whichever call filled it.
    /// </summary>
    private List<GameObject> _spawnedExplosionsList;

    // pipe properties
    public bool IsInPipeMode {
        get {
            return _isInPipeMode;
        }
    }
    public bool CanSpawnObstacles {
        set { _canSpawnObstacles = value; }
        get { return _canSpawnObstacles; }
    }
    public bool CanSpawnBonuses {
        set { _canSpawnBonuses = value; }
        get { return _canSpawnBonuses; }
    }
    public bool CanSpawnEmptyTile {
        set { _canSpawnEmptyTile = value; }
        get { return _canSpawnEmptyTile; }
    }
    public bool GameStarted {
        set { _gameStarted = value; }
        get { return _gameStarted; }
    }

    /// <summary>
    /// Copies of the prefab lists sorted by ascending _unlockLvl, built in Start; the random bonus
    /// pick depends on that order.
    /// </summary>
    private List<GameObject> _internalBonusesList;
    private List<GameObject> _internalAllBonusesList;

    // used in challenge for sequence checking
    private List<int> _challengeSpawnedSequence;
    /// <summary>
    /// Advances by one per replayed part; once it reaches the sequence length, replay stops and
    /// parts are generated randomly again.
    /// </summary>
    private int _challengeSpawnedSequenceReadingIndex;
    /// <summary>
    /// Holds one entry per recorded part: an index into _challengeWaveParts, or 9999 for an empty
    /// tile.
    /// </summary>
    public List<int> ChallengeSpawnedSequence {
        set { _challengeSpawnedSequence = value; }
        get { return _challengeSpawnedSequence; }
    }

    /// <summary>
    /// Runs before Start and before any FixedUpdate, so the list already has one part when
    /// GenerateWavePartIfRequired first measures it.
    /// </summary>
    void Awake()
    {
        // initially place a wave part under the Surfer.
        // This prevents errors when querying the last Wave Part information.
        _currentWaveParts.Add(GameObject.Find("InitialWavePart01"));
        // GameObject.Find only returns an active object, so the scene needs an active object with
        // exactly this name carrying a WavePartController.
        _lastSpawnedPart = _currentWaveParts[0].GetComponent<WavePartController>();
        _spawnedExplosionsList = new List<GameObject>();
        _challengeSpawnedSequence = new List<int>();
    }

    void Start()
    {
        // The generator must sit on the surfer's own GameObject; GenerateWavePartIfRequired also
        // uses this transform's X as the surfer position.
        _surfer = this.gameObject.GetComponent<SurferController>();

        // orthographicSize is half the view height, so doubling it and multiplying by aspect gives
        // the width: size 5 at 16:9 gives 10 × 1.78 ≈ 17.8 units.
        float cameraOrthoSize = 2.0f * Camera.main.orthographicSize;
        _screenWidthInPoints = cameraOrthoSize * Camera.main.aspect;

        _isInPipeMode = false;
        _canSpawnBonuses = true;
        _gameStarted = false;
        _isCrowdTutorialObstaclesSpawned = false;

        // load list for sorted bonuses
        _internalBonusesList = new List<GameObject>();

        // OrderBy is stable, so bonuses sharing an unlock level keep their Inspector order.
        _internalBonusesList.AddRange(_bonusPrefabsList.OrderBy(bonus => bonus.GetComponent<BonusController>()._unlockLvl));

        // load all bonus (including exclusive ones, for tutorial)
        _internalAllBonusesList = new List<GameObject>();
        _internalAllBonusesList.AddRange(_allBonusPrefabsList.OrderBy(bonus => bonus.GetComponent<BonusController>()._unlockLvl));
    }

    /// <summary>
    /// The width is recomputed each step so a changed orthographic size or aspect immediately
    /// widens or narrows the spawn and cleanup window.
    /// </summary>
    void FixedUpdate()
    {
        float cameraOrthoSize = 2.0f * Camera.main.orthographicSize;
        _screenWidthInPoints = cameraOrthoSize * Camera.main.aspect;

        GenerateWavePartIfRequired();

    }

    /// <summary>
    /// farhtestWavePartEndX is the right edge of the rightmost live part; the new part's left edge
    /// is placed exactly there.
    /// </summary>
    void AddWavePart(float farhtestWavePartEndX)
    {
        // random indexes
        int randomWavePartIndex = 0;

        // put the instantiated WavePart into an easier to edit handle
        GameObject wavePartInstance = null;

        // Tutorial tiles win over every other mode unless a challenge is running, including pipe
        // mode.
        if ((!TutorialManager.Instance.IsBasicTutorialFinished || TutorialManager.Instance.IsItemSequenceTutorialStarted) && !GameManager.Instance.IsPerformingChallenge)
        {
            // have to spawn the tutorial part
            if (_surfer.ShouldSpawnBonusTutorialTile)
            {
                wavePartInstance = Instantiate(_initialItemTutorialPart);

                // Cleared right away so the item tutorial tile spawns once per request and the
                // plain tutorial tile follows it.
                _surfer.ShouldSpawnBonusTutorialTile = false;
            }
            else
            {
                wavePartInstance = Instantiate(_initialTutorialPart);
            }
        }
        else if (_isInPipeMode)
        {
            // pipes require their own set of tiles
            randomWavePartIndex = Random.Range(0, _availablePipeParts.Count);
            // While pipe mode lasts, only pipe tiles spawn and the separator and challenge
            // branches are skipped.
            wavePartInstance = Instantiate(_availablePipeParts[randomWavePartIndex]);
        }
        else if (GameManager.Instance.IsPerformingChallenge && 
                 !GameManager.Instance.IsChallengeCreator && 
                 _challengeSpawnedSequenceReadingIndex < _challengeSpawnedSequence.Count && 
                 GameStarted)
        {
            // 9999 is the empty-tile marker written by the recording branches below.
            if (_challengeSpawnedSequence[_challengeSpawnedSequenceReadingIndex] == 9999)
            {
                // empty
                wavePartInstance = Instantiate(_emptyWavePart);
                _canSpawnEmptyTile = false;
            }
            else
            {
                // Any other value is treated as an index into _challengeWaveParts.
                wavePartInstance = Instantiate(_challengeWaveParts[_challengeSpawnedSequence[_challengeSpawnedSequenceReadingIndex]]);
            }
            _challengeSpawnedSequenceReadingIndex ++;
        }
        else
        {
            // Random.value lies in [0, 1], so this is a 10% chance per new part.
            bool shouldSpawnSeparator = Random.value <= 0.1f;

            // A separator also needs the final tutorial done, the surfer past the initial period,
            // no shark mode and no separator just before.
            if (shouldSpawnSeparator && _canSpawnEmptyTile && TutorialManager.Instance.IsFinalTutorialFinished &&
                !_isInPipeMode && _surfer.TravelledDistance > _initialPartPeriod && !_surfer.IsInSharkMode)
            {
                // have to spawn an empty tile
                wavePartInstance = Instantiate(_emptyWavePart);
                _canSpawnEmptyTile = false;

                if (GameManager.Instance.IsPerformingChallenge && GameManager.Instance.IsChallengeCreator && GameStarted)
                {
                    // Recording a challenge: the marker lets a replay insert an empty tile at the
                    // same position in the sequence.
                    _challengeSpawnedSequence.Add(9999);
                }
            }
            else if (GameManager.Instance.IsPerformingChallenge && GameManager.Instance.IsChallengeCreator && GameStarted)
            {
                // spawn the challenge sequence
                randomWavePartIndex = Random.Range(0, _challengeWaveParts.Count);
                // Recording a challenge: parts come only from the challenge list so the stored
                // index can be replayed by another player.
                wavePartInstance = Instantiate(_challengeWaveParts[randomWavePartIndex]);
                    
                _challengeSpawnedSequence.Add(randomWavePartIndex);

                _canSpawnEmptyTile = true;
            }
            else
            {
                // spawn the regular wave parts
                if (_surfer.TravelledDistance < _initialPartPeriod)
                {
                    // The range is chosen from the same distance test as the list below, so the
                    // index is always valid for the list it is used on.
                    randomWavePartIndex = Random.Range(0, _availableInitialWaveParts.Count);
                }
                else
                {
                    randomWavePartIndex = Random.Range(0, _availableWaveParts.Count);
                }

                if (_surfer.TravelledDistance < _initialPartPeriod)
                {
                    wavePartInstance = Instantiate(_availableInitialWaveParts[randomWavePartIndex]);
                }
                else
                {
                    wavePartInstance = Instantiate(_availableWaveParts[randomWavePartIndex]);
                }

                // Records the regular index only when the recording condition holds.
                if (GameManager.Instance.IsPerformingChallenge && GameManager.Instance.IsChallengeCreator && GameStarted)
                {
                    // save spawned object
                    _challengeSpawnedSequence.Add(randomWavePartIndex);
                }

                // enables empty part spawn in the next loop
                if (_gameStarted)
                {
                    // Before GameStarted this stays unchanged, so separator tiles cannot start
                    // appearing before the game begins.
                    _canSpawnEmptyTile = true;
                }
            }
        }

       // set position of wave Part just after the last Part
        float wavePartWidth = wavePartInstance.transform.FindChild("WaveModel").transform.localScale.x;
        // Each part prefab needs a child named WaveModel whose X scale is its width; example:
        // previous end at 40 and width 20 give a center at 50.
        float wavePartCenterX = farhtestWavePartEndX + wavePartWidth * 0.5f;

        // Parts sit on a fixed line at Y 0 and Z 0; only X varies.
        wavePartInstance.transform.position = new Vector3(wavePartCenterX, 0, 0);

        // will save in the global list and everything is all right
        _currentWaveParts.Add(wavePartInstance);

        // save references to spawned wave in the new wave script
        WavePartController newWaveScript = wavePartInstance.GetComponent<WavePartController>();
        // Linking to the prior part forms a back-chain from the newest part; _lastSpawnedPart
        // starts as the scene's initial part from Awake.
        newWaveScript.PreviousPart = _lastSpawnedPart;

        _lastSpawnedPart = newWaveScript;

        // fill wave properties: Obstacles, bonuses and coins

        if (_canSpawnObstacles)
        {
            // use if clauses for child validation, because script crashes when not spawning anything		
            // === OBSTACLES ===
            // for all children on spawn lists, for the current WavePart
            if (newWaveScript.ObstacleSpawnPoints.Count > 0)
            {
                int listLength = newWaveScript.ObstacleSpawnPoints.Count;
                for (int i = 0; i < listLength; i++)
                {
                    // Every fixed obstacle spawn point gets exactly one obstacle, chosen from the
                    // list that matches its type.
                    SpawnPointController spawner = newWaveScript.ObstacleSpawnPoints[i].GetComponent<SpawnPointController>();

                    GameObject newItem = null;

                    if (spawner.Type == SpawnPointController.SpawnPointType.StaticObstacle)
                    {
                        // normal static obstacles

                        int randomIndex = Random.Range(0, _obstaclePrefabsList.Count);
                        newItem = Instantiate(_obstaclePrefabsList[randomIndex]);

                    }
                    else if (spawner.Type == SpawnPointController.SpawnPointType.LeftMovingObstacle)
                    {
                        int randomIndex = Random.Range(0, _leftMovingObstaclesList.Count);
                        newItem = Instantiate(_leftMovingObstaclesList[randomIndex]);
                    }
                    else if (spawner.Type == SpawnPointController.SpawnPointType.RightMovingObstacle)
                    {
                        int randomIndex = Random.Range(0, _rightMovingObstaclesList.Count);
                        newItem = Instantiate(_rightMovingObstaclesList[randomIndex]);
                    }
                    else if (spawner.Type == SpawnPointController.SpawnPointType.UpMovingObstacle)
                    {
                        int randomIndex = Random.Range(0, _upMovingObstaclesList.Count);
                        newItem = Instantiate(_upMovingObstaclesList[randomIndex]);
                    }
                    else if (spawner.Type == SpawnPointController.SpawnPointType.DownMovingObstacle)
                    {
                        int randomIndex = Random.Range(0, _downMovingObstaclesList.Count);
                        newItem = Instantiate(_downMovingObstaclesList[randomIndex]);
                    }
                    else if (spawner.Type == SpawnPointController.SpawnPointType.EnemySurfer)
                    {
                        // Builds every enemy surfer index except the player's current one, so the
                        // player never meets their own surfer as an enemy.
                        List<int> validSurfers = new List<int>();

                        for (int j = 0; j < _enemySurferList.Count; j++)
                        {
                            if (j != GameManager.Instance.GoSurfSave.CurrentSurferIndex)
                            {
                                validSurfers.Add(j);
                            }
                        }

                        // The list needs at least one index besides the player's current surfer
                        // for this pick to land on an entry.
                        int randomIndex = validSurfers[Random.Range(0, validSurfers.Count)];
                        newItem = Instantiate(_enemySurferList[randomIndex]);

                    }
                    else if (spawner.Type == SpawnPointController.SpawnPointType.AirObstacle)
                    {
                        int randomIndex = Random.Range(0, _airObstaclesList.Count);
                        newItem = Instantiate(_airObstaclesList[randomIndex]);
                    }

                    // item properties
                    Vector3 spawnPosition = spawner.transform.position;

                    // Float Random.Range includes both ends, so items land within ±0.5 units in X
                    // and ±0.25 in Y of the spawn point.
                    spawnPosition.x = Random.Range(spawnPosition.x - 0.5f, spawnPosition.x + 0.5f);
                    spawnPosition.y = Random.Range(spawnPosition.y - 0.25f, spawnPosition.y + 0.25f);

                    newItem.transform.position = spawnPosition;

                    // fix child load
                    newItem.transform.parent = wavePartInstance.transform;

                    // Created on demand before the first add, since a part may reach here without
                    // a list.
                    if (newWaveScript.ObstaclesList == null)
                    {
                        newWaveScript.ObstaclesList = new List<GameObject>();
                    }

                    newWaveScript.ObstaclesList.Add(newItem);
                }
            }

            // === RANDOM OBSTACLES ===
            // for all children on random spawn lists, for the current WavePart
            if (newWaveScript.RandomObstacleSpawnPoints.Count > 0)
            {
                // The integer upper bound is exclusive, so with 4 points this spawns 1 to 3
                // obstacles; with a single point Range(1, 1) returns 1.
                int numberOfObstacles = Random.Range(1, newWaveScript.RandomObstacleSpawnPoints.Count);

                for (int i = 0; i < numberOfObstacles; i++)
                {
                    // The used point is removed at the end of the pass, so later passes pick among
                    // the remaining points and no point is used twice.
                    int randomSpawnPoint = Random.Range(0, newWaveScript.RandomObstacleSpawnPoints.Count);
                    SpawnPointController spawner = newWaveScript.RandomObstacleSpawnPoints[randomSpawnPoint].GetComponent<SpawnPointController>();

                    GameObject newItem = null;

                    if (spawner.Type == SpawnPointController.SpawnPointType.StaticObstacle)
                    {
                        // normal static obstacles

                        int randomIndex = Random.Range(0, _obstaclePrefabsList.Count);
                        newItem = Instantiate(_obstaclePrefabsList[randomIndex]);

                    }
                    else if (spawner.Type == SpawnPointController.SpawnPointType.LeftMovingObstacle)
                    {
                        int randomIndex = Random.Range(0, _leftMovingObstaclesList.Count);
                        newItem = Instantiate(_leftMovingObstaclesList[randomIndex]);
                    }
                    else if (spawner.Type == SpawnPointController.SpawnPointType.RightMovingObstacle)
                    {
                        int randomIndex = Random.Range(0, _rightMovingObstaclesList.Count);
                        newItem = Instantiate(_rightMovingObstaclesList[randomIndex]);
                    }
                    else if (spawner.Type == SpawnPointController.SpawnPointType.UpMovingObstacle)
                    {
                        int randomIndex = Random.Range(0, _upMovingObstaclesList.Count);
                        newItem = Instantiate(_upMovingObstaclesList[randomIndex]);
                    }
                    else if (spawner.Type == SpawnPointController.SpawnPointType.DownMovingObstacle)
                    {
                        int randomIndex = Random.Range(0, _downMovingObstaclesList.Count);
                        newItem = Instantiate(_downMovingObstaclesList[randomIndex]);
                    }
                    else if (spawner.Type == SpawnPointController.SpawnPointType.EnemySurfer)
                    {
                        List<int> validSurfers = new List<int>();

                        for (int j = 0; j < _enemySurferList.Count; j++)
                        {
                            if (j != GameManager.Instance.GoSurfSave.CurrentSurferIndex)
                            {
                                validSurfers.Add(j);
                            }
                        }

                        int randomIndex = validSurfers[Random.Range(0, validSurfers.Count)];
                        newItem = Instantiate(_enemySurferList[randomIndex]);

                    }
                    else if (spawner.Type == SpawnPointController.SpawnPointType.AirObstacle)
                    {
                        int randomIndex = Random.Range(0, _airObstaclesList.Count);
                        newItem = Instantiate(_airObstaclesList[randomIndex]);
                    }

                    // item properties
                    Vector3 spawnPosition = spawner.transform.position;

                    spawnPosition.x = Random.Range(spawnPosition.x - 0.5f, spawnPosition.x + 0.5f);
                    spawnPosition.y = Random.Range(spawnPosition.y - 0.25f, spawnPosition.y + 0.25f);

                    newItem.transform.position = spawnPosition;

                    // fix child load
                    newItem.transform.parent = wavePartInstance.transform;

                    if (newWaveScript.ObstaclesList == null)
                    {
                        newWaveScript.ObstaclesList = new List<GameObject>();
                    }


                    newWaveScript.ObstaclesList.Add(newItem);

                    // This shrinks the new part's own list, so its remaining random points are not
                    // reused on this part.
                    newWaveScript.RandomObstacleSpawnPoints.RemoveAt(randomSpawnPoint);
                }
            }

            // ===  "BOTTON" OBSTACLE CASE ===
            // custom scripted spawn point, try to spawn a sort of obstacle in a fixed spot

            if (newWaveScript.BottonSpawnPoint != null)
            {
                // A 33% chance per part; unlike other obstacles it goes exactly on the point
                // without random offset.
                bool bottonShouldBeSpawned = Random.value <= 0.33f;

                if (bottonShouldBeSpawned)
                {
                    int randomIndex = Random.Range(0, _bottonObstaclesList.Count);

                    GameObject newItem = Instantiate(_bottonObstaclesList[randomIndex]);

                    Vector3 spawnPoint = newWaveScript.BottonSpawnPoint.transform.position;
                    newItem.transform.position = spawnPoint;

                    newItem.transform.parent = wavePartInstance.transform;

                    newWaveScript.ObstaclesList.Add(newItem);
                }
            }
        }

        // Bonuses also need the final tutorial finished and no shark mode; coins below have their
        // own conditions.
        if (_canSpawnObstacles && _canSpawnBonuses &&  TutorialManager.Instance.IsFinalTutorialFinished && !_surfer.IsInSharkMode)
        {
            // === SPAWN COLUMNS BONUSES ===
            if (newWaveScript.SpawnColumnsList.Count > 0)
            {
                // for all column lists, chech if should spawn
                foreach (WavePartController.ListWrapper column in newWaveScript.SpawnColumnsList)
                {
                    // Each column is a 50% coin flip and, if it spawns, gets one bonus at one
                    // random point of that column.
                    bool shouldSpawn = Random.value > 0.5f;

                    if (shouldSpawn && column.SpawnPointList.Count > 0)
                    {
				        int randomSpawnIndex = Random.Range(0, column.SpawnPointList.Count);
                        GameObject newBonus;

                        // get max unlocked bonus index
                        int maxUnlockedIndex = 0;
                        // Because the list is sorted by unlock level, the highest unlocked index
                        // marks a prefix of unlocked bonuses: levels [1, 1, 3, 5] at player level
                        // 3 give index 2.
                        for (int i = 0; i < _internalBonusesList.Count; i++)
                        {
                            if (_internalBonusesList[i].GetComponent<BonusController>()._unlockLvl <= _surfer.StartPlayerLevel && i > maxUnlockedIndex)
                            {
                                maxUnlockedIndex = i;
                            }
                        }

                        // choose random bonus
                        int randomBonusIndex = Random.Range(0, maxUnlockedIndex + 1);

                        // The +1 above makes the integer range inclusive of maxUnlockedIndex; if
                        // nothing is unlocked the index stays 0, so the first bonus is still used.
                        newBonus = Instantiate(_internalBonusesList[randomBonusIndex]);

				        Vector3 newBonusPosition = column.SpawnPointList[randomSpawnIndex].transform.position;

                        newBonusPosition.x = Random.Range(newBonusPosition.x - 0.5f, newBonusPosition.x + 0.5f);
                        newBonusPosition.y = Random.Range(newBonusPosition.y - 0.25f, newBonusPosition.y + 0.25f);

				        newBonus.transform.position = newBonusPosition;

				        // fix for null pointer when loading other than first wavepart after play
				        if (newWaveScript.BonusesList == null)
				        {
					        // Created on demand so the add below has a list even on parts that
					        // reach here without one.
					        newWaveScript.BonusesList = new List<GameObject>();
				        }

				        newWaveScript.BonusesList.Add(newBonus);
				        // Parenting makes the bonus move with its part and be destroyed along with
				        // it.
				        newBonus.transform.parent = wavePartInstance.transform;
                    }
                }
            }

            // === SPAWN FIXED BONUSES IF REQUIRED - SHARK TUTORIAL ===
            if (newWaveScript.SpawnBonusFixedList.Count > 0)
            {
                // These scripted bonuses are taken from the full list, so exclusive bonuses
                // missing from the random pool can still appear here.
                GameObject newBonus = null;
                
                foreach (GameObject bonus in newWaveScript.SpawnBonusFixedList)
                {
                    SpawnPointController spawner = bonus.GetComponent<SpawnPointController>();
                    // Spawn points of any other type in the fixed list are skipped.
                    if(spawner.Type == SpawnPointController.SpawnPointType.Bonus)
                    {
                        switch (spawner.BonusType)
                        {
                            case SpawnPointController.SpawnBonusType.Maneuver360:
				                // Scans the whole list and instantiates every prefab whose
				                // BonusController type matches; the cases below do the same for
				                // their own type.
				                for (int i = 0; i < _internalAllBonusesList.Count; i++)
				                {
				                    if (_internalAllBonusesList [i].GetComponent <BonusController> ().Type == BonusController.BonusType.Maneuver360) 
				                    {
							            newBonus = Instantiate(_internalAllBonusesList[i]);
				                    }
				                }
                            break;
                                
                            case SpawnPointController.SpawnBonusType.Pipe:
				                for (int i = 0; i < _internalAllBonusesList.Count; i++)
				                {
                                    if (_internalAllBonusesList[i].GetComponent<BonusController>().Type == BonusController.BonusType.Pipe)
				                    {
							            newBonus = Instantiate(_internalAllBonusesList[i]);
				                    }
				                }
                            break;
                                
                            case SpawnPointController.SpawnBonusType.Magnetic:
				                for (int i = 0; i < _internalAllBonusesList.Count; i++)
				                {
				                    if (_internalAllBonusesList [i].GetComponent <BonusController> ().Type == BonusController.BonusType.Magnet) 
				                    {
							            newBonus = Instantiate(_internalAllBonusesList[i]);
				                    }
				                }
                            break;
                                
                            case SpawnPointController.SpawnBonusType.Superman:
				                for (int i = 0; i < _internalAllBonusesList.Count; i++)
				                {
                                    if (_internalAllBonusesList[i].GetComponent<BonusController>().Type == BonusController.BonusType.Superman)
				                    {
							            newBonus = Instantiate(_internalAllBonusesList[i]);
				                    }
				                }      
                            break;                          
                                
                            case SpawnPointController.SpawnBonusType.Backflip:
				                for (int i = 0; i < _internalAllBonusesList.Count; i++)
				                {
                                    if (_internalAllBonusesList[i].GetComponent<BonusController>().Type == BonusController.BonusType.Backflip)
				                    {
							            newBonus = Instantiate(_internalAllBonusesList[i]);
				                    }
				                }      
                            break;
                            
                            // Unlisted spawn bonus types fall back to the Maneuver360 bonus.
                            default:
				                for (int i = 0; i < _internalAllBonusesList.Count; i++)
				                {
                                    if (_internalAllBonusesList[i].GetComponent<BonusController>().Type == BonusController.BonusType.Maneuver360)
				                    {
							            newBonus = Instantiate(_internalAllBonusesList[i]);
				                    }
				                }
                            break;
                        }
                        
                        // Only positioned and tracked when a prefab of the requested type was
                        // found.
                        if (newBonus != null)
                        {
				            Vector3 newBonusPosition = bonus.gameObject.transform.position;

                            newBonusPosition.x = Random.Range(newBonusPosition.x - 0.5f, newBonusPosition.x + 0.5f);
                            newBonusPosition.y = Random.Range(newBonusPosition.y - 0.25f, newBonusPosition.y + 0.25f);

				            newBonus.transform.position = newBonusPosition;

				            // fix for null pointer when loading other than first wavepart after play
				            if (newWaveScript.BonusesList == null)
				            {
					            newWaveScript.BonusesList = new List<GameObject>();
				            }

				            newWaveScript.BonusesList.Add(newBonus);
				            newBonus.transform.parent = wavePartInstance.transform;
                        }
                    }
                }



            }
        }

        // === SPAWN FIXED COINS IF REQUIRED ===
        // do not spawn coins when starting a challenge or hasn't beat surf tutorial
        if (newWaveScript.CoinSpawnList.Count > 0 && _surfer.PreGameEnded)
        {
            // Fixed coins ignore the obstacle and bonus flags and only wait for the surfer's
            // PreGameEnded.
            foreach (GameObject coinSpawnPoint in newWaveScript.CoinSpawnList)
            {
                GameObject newCoin = Instantiate(_coinPrefab);

                newCoin.transform.position = coinSpawnPoint.transform.position;

                // Coins are not added to any part list, so ClearWave and ClearBonuses leave them
                // in place; they go away with their part.
                newCoin.transform.parent = wavePartInstance.transform;
            }
        }

        // check if random coins can be generated
        if (_canSpawnObstacles && _canSpawnBonuses)
        {
            if (newWaveScript.RandomCoinSpawnList.Count > 0)
            {
                // Same 1 to count−1 rule as random obstacles; coins sit exactly on their points
                // with no offset.
                int numberOfCoins = Random.Range(1, newWaveScript.RandomCoinSpawnList.Count);

                for (int i = 0; i < numberOfCoins; i++)
                {
                    int randomSpawnPoint = Random.Range(0, newWaveScript.RandomCoinSpawnList.Count);

                    GameObject newCoin = Instantiate(_coinPrefab);

                    newCoin.transform.position = newWaveScript.RandomCoinSpawnList[randomSpawnPoint].transform.position;

                    newCoin.transform.parent = wavePartInstance.transform;

                    // Removing the used point keeps two coins from stacking on one spot.
                    newWaveScript.RandomCoinSpawnList.RemoveAt(randomSpawnPoint);
                }
            }
        }
    }

    // ================= PIPE MODE ==========================================

    public void EnterPipeMode()
    {
        // While set, AddWavePart spawns only pipe tiles.
        _isInPipeMode = true;

        // how long will be the pipe?
        Invoke("ExitPipeMode", _surfer.PipeTime);

        // remove all other wave part items
        ClearWave();

        // do not spawn items
        _canSpawnObstacles = false;
        _surfer.MCameraController.ScreenShake();
    }

    /// <summary>
    /// Runs in three timed steps: explosions now, item removal and coin drops at 0.1 s, explosion
    /// removal at 0.417 s.
    /// </summary>
    public void ClearWave()
    {
        // create explosion effects on objects to be removed
        foreach (GameObject waveMesh in _currentWaveParts)
        {
            if (waveMesh.GetComponent<WavePartController>().ObstaclesList != null)
            {
                foreach (GameObject obstacle in waveMesh.GetComponent<WavePartController>().ObstaclesList)
                {
                    if (obstacle != null)
                    {
                        GameObject newExplosion = Instantiate(_obstacleExplosionPrefab);
                        // The ObstacleController may sit on the obstacle or one of its children,
                        // so the children are searched when the root has none.
                        ObstacleController controller = obstacle.GetComponent<ObstacleController>();

                        if (controller == null)
                        {
                            controller = obstacle.GetComponentInChildren<ObstacleController>();
                        }

                        // An obstacle can define its own explosion point; otherwise the effect
                        // appears at the obstacle's origin.
                        if (controller._explosionPoint != null)
                        {
                            newExplosion.transform.position = controller._explosionPoint.position;
                        }
                        else
                        {
                            newExplosion.transform.position = obstacle.transform.position;
                        }

                        // Parenting to the part rather than the obstacle keeps the explosion alive
                        // when the obstacle is destroyed at 0.1 s, and lets SpawnExplosionCoins
                        // find a parent.
                        newExplosion.transform.parent = obstacle.transform.parent;

                        _spawnedExplosionsList.Add(newExplosion); 
                    }
                }
            }

            if (waveMesh.GetComponent<WavePartController>().BonusesList != null)
            {
                foreach (GameObject bonus in waveMesh.GetComponent<WavePartController>().BonusesList)
                {
                    if (bonus != null)
                    {
                        GameObject newExplosion = Instantiate(_obstacleExplosionPrefab);
                        // Bonus explosions get no parent here, so SpawnExplosionCoins skips them
                        // and only destroyed obstacles leave coins.
                        newExplosion.transform.position = bonus.transform.position;

                        _spawnedExplosionsList.Add(newExplosion); 
                    }
                }
            }
        }

        // destroy wave items after explosion showup
        Invoke("DestroyWaveItens", 0.1f);

        // spawn bonus coins
        Invoke("SpawnExplosionCoins", 0.1f);

        // destroy explosion effects after their duration
        Invoke("DestroyExplosions", 0.1f + 0.317f);

    }

    /// <summary>
    /// Runs together with DestroyWaveItens, while the explosions still exist, turning each parented
    /// explosion into a coin on the same part.
    /// </summary>
    void SpawnExplosionCoins()
    {
        foreach (GameObject explosion in _spawnedExplosionsList)
        {
            // A null parent marks a bonus explosion from ClearWave, or a part already gone.
            if (explosion != null && explosion.transform.parent != null)
            {
                GameObject newCoin = Instantiate(_coinPrefab);
                newCoin.transform.position = explosion.transform.position;
                newCoin.transform.parent = explosion.transform.parent;
            }
        }

    }

    /// <summary>
    /// Destroys every explosion in the shared list, including those from ClearBonuses and
    /// ClearWave.
    /// </summary>
    void DestroyExplosions()
    {

        foreach (GameObject explosion in _spawnedExplosionsList)
        {
            Destroy(explosion);
        }

        _spawnedExplosionsList.Clear();
    }

    /// <summary>
    /// Clears both tracked lists on every live part, so later clears do not revisit destroyed
    /// items.
    /// </summary>
    void DestroyWaveItens()
    {
        foreach (GameObject waveMesh in _currentWaveParts)
        {
            if (waveMesh.GetComponent<WavePartController>().ObstaclesList != null)
            {
                foreach (GameObject obstacle in waveMesh.GetComponent<WavePartController>().ObstaclesList)
                {
                    Destroy(obstacle);
                }

                waveMesh.GetComponent<WavePartController>().ObstaclesList.Clear();
            }

            if (waveMesh.GetComponent<WavePartController>().BonusesList != null)
            {
                foreach (GameObject bonus in waveMesh.GetComponent<WavePartController>().BonusesList)
                {
                    Destroy(bonus);
                }

                waveMesh.GetComponent<WavePartController>().BonusesList.Clear();
            }
        }
    }

    /// <summary>
    /// Same timing as ClearWave but only for bonuses; obstacles stay and no coins are dropped.
    /// </summary>
    public void ClearBonuses()
    {
        // create explosion effects on objects to be removed
        foreach (GameObject waveMesh in _currentWaveParts)
        {
            if (waveMesh.GetComponent<WavePartController>().BonusesList != null)
            {
                foreach (GameObject bonus in waveMesh.GetComponent<WavePartController>().BonusesList)
                {
                    if (bonus != null)
                    {
                        GameObject newExplosion = Instantiate(_obstacleExplosionPrefab);
                        newExplosion.transform.position = bonus.transform.position;
                        // SetParent keeps the world position, so the effect stays where the bonus
                        // was while it moves with the part.
                        newExplosion.transform.SetParent(bonus.transform.parent);
                        _spawnedExplosionsList.Add(newExplosion); 
                    }
                }
            }
        }

        // Both are called by name through Invoke, so DestroyBonuses and DestroyExplosions must
        // keep their names.
        Invoke("DestroyBonuses", 0.1f);
        Invoke("DestroyExplosions", 0.1f + 0.317f);
    }


    void DestroyBonuses()
    {

        foreach (GameObject waveMesh in _currentWaveParts)
        {
            if (waveMesh.GetComponent<WavePartController>().BonusesList != null)
            {
                foreach (GameObject bonus in waveMesh.GetComponent<WavePartController>().BonusesList)
                {
                    Destroy(bonus);
                }

                waveMesh.GetComponent<WavePartController>().BonusesList.Clear();
            }
        }
    }

    /// <summary>
    /// Called through Invoke from EnterPipeMode after the surfer's PipeTime.
    /// </summary>
    public void ExitPipeMode()
    {
        _isInPipeMode = false;
    }

    // ================= INTERNAL METHODS ===================================
    // refactored to avoid code duplicity
    void GenerateWavePartIfRequired()
    {
        // destroy farhest wave parts
        List<GameObject> wavesToDestroy = new List<GameObject>();

        // Set to false as soon as any part already starts beyond the right limit, so at most one
        // part is added per physics step.
        bool shouldGenerateNewWavePart = true;

        // position used for comparison
        float surferX = transform.position.x;

        // Parts are kept until they end more than a screen width plus 10 units behind the surfer;
        // surfer X 100 and width 18 give 72.
        float farthesLeft = surferX - _screenWidthInPoints - 10f;
        // With the same numbers, new parts are added until one starts beyond 100 + 18 × 0.4 =
        // 107.2.
        float farthesRight = surferX + _screenWidthInPoints * 0.4f;

        // helpers for wave parts placement and wave generation 
        float farhtestWavePartEndX = 0f;

        foreach (GameObject wavePartMesh in _currentWaveParts)
        {
            // Uses the same WaveModel width rule as AddWavePart, so start and end match the
            // placement used there.
            float wavePartWidth = wavePartMesh.transform.FindChild("WaveModel").localScale.x;

            float wavePartStartX = wavePartMesh.transform.position.x - wavePartWidth * 0.5f;
            float wavePartEndX = wavePartStartX + wavePartWidth;

            if (wavePartStartX > farthesRight)
            {
                // prevent spawn of other waveparts
                shouldGenerateNewWavePart = false;
            }

           // Only parts wholly behind the left limit are queued; removal waits until after the
           // loop because a list cannot change while foreach walks it.
           if (wavePartEndX < farthesLeft) 
           {
               wavesToDestroy.Add (wavePartMesh);
           }

			// Starts from 0, so if every part ended left of 0 the next part would still be placed
			// from X 0.
			farhtestWavePartEndX = Mathf.Max(farhtestWavePartEndX, wavePartEndX);
        }

        // Parts are removed from the list before Destroy so later passes never measure a destroyed
        // object.
        foreach (GameObject waveMeshToDestroy in wavesToDestroy)
        {
            _currentWaveParts.Remove(waveMeshToDestroy);
            Destroy(waveMeshToDestroy);
        }

        // The end position still includes parts just destroyed, but these lie behind the surfer,
        // so the maximum comes from the rightmost surviving part.
        if (shouldGenerateNewWavePart)
        {
            AddWavePart(farhtestWavePartEndX);
        }
    }
}

/*
 * Spawns one hazard runner at a time from a random side, with a warning sign first. Left: the sign
 * appears, the alarm plays, the runner spawns 1.5 s later and is destroyed 9 s after that. Right:
 * the sign appears while the right spawn point follows the surfer's height for 3.4 s, the runner
 * spawns at 3.5 s and is destroyed 2 s later. SpawnRunner refuses new requests until DespawnRunner
 * runs. Update keeps visible signs pinned near the screen edges.
 */
using UnityEngine;

public class RunnerSpawnController : MonoBehaviour {

	public GameObject _rightRunnerPrefab;
	public GameObject _leftRunnerPrefab;
	public Transform _rightSpawnPoint;
	public Transform _leftSpawnPoint;
	public GameObject _leftWarningSign; 
    public GameObject _rightWarningSign; 
    public Transform _cameraDolly;
    public AudioClip _sharkAlarmSound;

    public float _rightRunnerFollowTime = 3.4f;
    public float _timeToSpawnAfterFollow = 0.1f;

    private SurferController _surfer;
	private GameObject _currentRunner;
    private bool _spawnable;
    private bool _shouldMoveRightSpawnPoint;
    private float _currentYVelocity;

	// Use this for initialization
	void Awake () 
    {
        _leftWarningSign.SetActive(false);
        _rightWarningSign.SetActive(false);
        // Both signs start hidden and spawning starts allowed.
        _spawnable = true;
	}

    void Start()
    {
        _surfer = GameObject.Find("Surfer").GetComponent< SurferController >();
    }

    public void SpawnRunner()
    {
        if (_spawnable == true)
        {
            // Integer Range excludes the upper bound, so the result is 0 or 1 with even odds.
            int spawnSide = UnityEngine.Random.Range(0, 2);

            if (spawnSide == 0)
            {
                StartLeftSpawn();
            }
            else
            {
                StartRightSpawn();
            }

            _spawnable = false;
        }
    }

    public void StartRightSpawn()
    {
        _shouldMoveRightSpawnPoint = true;
        _rightWarningSign.SetActive(true);
        // The follow stops at 3.4 s and the spawn happens at 3.5 s, so the spawn point holds still
        // for 0.1 s before the runner appears there.
        Invoke("SpawnRightRunner", 3.5f);
        Invoke("StopRightSpawnPointMovement", 3.4f);
    }

    public void StopRightSpawnPointMovement()
    {
        _shouldMoveRightSpawnPoint = false;
    }

    public void StartLeftSpawn()
    {
        
        _leftWarningSign.SetActive(true);
        if (_sharkAlarmSound != null)
        {
            SoundManager.Instance.PlayOneShot(_sharkAlarmSound);
        }
        Invoke("SpawnLeftRunner", 1.5f);
    }

    void SpawnRightRunner()
    {
        _rightWarningSign.SetActive(false);
        _currentRunner = Instantiate(_rightRunnerPrefab, _rightSpawnPoint.position, _rightSpawnPoint.rotation);
        // Detached from any parent, so the runner moves independently of the spawn point's
        // hierarchy.
        _currentRunner.transform.parent = null;
        Invoke("DespawnRunner", 2);
    }

    void SpawnLeftRunner()
    {
        _leftWarningSign.SetActive(false);
        _currentRunner = Instantiate(_leftRunnerPrefab, _leftSpawnPoint.position, _leftSpawnPoint.rotation);
        _currentRunner.transform.parent = null;
        Invoke("DespawnRunner", 9);
    }

	void DespawnRunner()
	{
		Destroy(_currentRunner);
        // The only place spawning is re-enabled, which keeps at most one runner from SpawnRunner
        // alive.
        _spawnable = true;
	}

    void Update()
    {
        if (_leftWarningSign.activeInHierarchy == true)
        {
            var position = _leftWarningSign.transform.position;
            // The z value is the depth from the camera that ScreenToWorldPoint needs. With a 1000
            // px wide screen and dolly z = -10, this maps pixel x = 30 at depth 35.
            var viewportPosition = new Vector3(Screen.width * 0.03f, 0, 25 - _cameraDolly.position.z );

            position.x = Camera.main.ScreenToWorldPoint(viewportPosition).x;
            _leftWarningSign.transform.position = position;
        }

        if (_rightWarningSign.activeInHierarchy == true)
        {
            var position = _rightWarningSign.transform.position;
            var viewportPosition = new Vector3(Screen.width - Screen.width * 0.03f, 0, 25 - _cameraDolly.position.z);

            position.x = Camera.main.ScreenToWorldPoint(viewportPosition).x;
            _rightWarningSign.transform.position = position;
        }

        if (_shouldMoveRightSpawnPoint == true)
        {
            // Eases toward the surfer's y with a 0.5 s smoothing time, clamped to the range -11 to
            // 3.78.
            var newY = Mathf.Clamp(Mathf.SmoothDamp(_rightSpawnPoint.position.y, _surfer.transform.position.y, ref _currentYVelocity, .5f), -11f,3.78f);
            var position = _rightSpawnPoint.position;
            position.y = newY;
            _rightSpawnPoint.position = position;
        }
    }
}

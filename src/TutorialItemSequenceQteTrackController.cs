/*
 * Runs the item-sequence tutorial track. Tap buttons go on an upper row, and an obstacle and
 * power-ups go on a lower row. An item container is also spawned, and every item is parented under
 * _mover at a position taken from two running X cursors in the mover's local space.
 * SpawnFirstTapButton and SpawnObstacle seed those cursors from the surfer's position, and
 * StartMoving then offsets them before spawning power-ups. Once moving, Update slides _mover left
 * at the breaking wave's forward speed so the items scroll toward the surfer. OnTap and OnTapFail
 * report the result for the current tap button, and a failure queues a replacement further along.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialItemSequenceQteTrackController : MonoBehaviour
{
    /// <summary>
    /// Parent of every spawned item. Update scrolls it, so all children move together.
    /// </summary>
    public GameObject _mover;
    public GameObject _tapButtonPrefab;
    public GameObject _powerUpPrefab;
    public GameObject _obstaclePrefab;
    public GameObject _itemsContainer;

    public float _horizontalSpacing = 31.362f;
    public float _tracksOffset = 15.654f;
    public float _overallOffset;
    public AudioClip _validHitSound;
    public AudioClip _invalidHitSound;

    private SurferController _surfer;
    private bool _shouldMove;
    private bool _moving;

    /// <summary>
    /// Local X in _mover where the next upper-row and lower-row item goes. Each spawn advances its
    /// cursor by one or two spacings.
    /// </summary>
    private float _upperTrackCurrentX;
    private float _lowerTrackCurrentX;

    private List <GameObject> _buttonsList;
    private int _currentButtonIndex;
    private bool _currentButtonActive;
    private bool _qteHasBegun;
    private bool _readyForNextButton;
    private int _validHits;
    private EventType _lastEventType;
    private bool _qteEnded;
    /// <summary>
    /// Index into _buttonsList of the button the next tap result applies to; only OnTapFail
    /// advances it.
    /// </summary>
    private int _currentTapIndex;

    // Start is called before the first frame update
    void Start() {
        _surfer = GameManager.Instance.CurrentSurfer;
        _shouldMove = false;
        _buttonsList = new List<GameObject>();
        _currentButtonIndex = 0;
        _currentButtonActive = false;
        _qteHasBegun = false;
        _readyForNextButton = true;
        _qteEnded = false;
        _currentTapIndex = 0;
    }

    // Update is called once per frame
    void Update()
    {
        // Mantendo o MOVER sempre na mesma altura, independente de onde o BW esta passando na view
        Vector3 pos = this.transform.position;
        pos.y = 1;
        this.transform.position = pos;
        
        if (_shouldMove) {
            Vector3 moverPos = _mover.transform.localPosition;
            // Moves left by ForwardSpeed units per second. Example: at speed 10 and a 0.02 s
            // frame, the mover shifts 0.2 units.
            moverPos.x = moverPos.x - _surfer.BreakingWave.ForwardSpeed * Time.deltaTime;
            _mover.transform.localPosition = moverPos;
        }
    }

    public void OnTap () {
        // SpawnFirstTapButton provides index 0, and each OnTapFail adds one button as it advances
        // the index, so the index stays within the list.
        _buttonsList[_currentTapIndex].GetComponent<QteButtonController>().OnTap();
        _surfer.ReadyForNonJumpingAutoSurf = true;
        SoundManager.Instance.PlayOneShot(_validHitSound);
        AnalyticManager.Instance.Track("T2_tap1", null);
    }

    public void OnTapFail () {
        // A fail moves on to the next button and appends a replacement two spacings further along
        // the upper row.
        _currentTapIndex++;
        SpawnOneMoreTapButton();
        SoundManager.Instance.PlayOneShot(_invalidHitSound);
    }

    public void StartMoving() {
        if (!_moving) {
            _shouldMove = true;
            _moving = true;

            // With the defaults (spacing 31.362, tracks offset 15.654, overall offset 0), the
            // upper cursor moves 31.362 and the lower cursor 15.708. This staggers the two rows.
            _upperTrackCurrentX += _horizontalSpacing + _overallOffset;
            _lowerTrackCurrentX += _horizontalSpacing - _tracksOffset + _overallOffset;

            // Power-ups are added only while the guided item-sequence tutorial is unfinished.
            if (!TutorialManager.Instance.IsItemSequenceGuidedTutorialFinished) {
                SpawnPowerUps(3);
            }
        }
        
    }

    private void SpawnPowerUps(int amount) {
        // Alternates rows, starting with the lower one at y -1.3. With amount 3 the items go
        // lower, upper, lower, and each row's cursor advances one spacing after use.
        bool shouldUpper = true;
        for(int i = 0; i < amount; i++) {
            if (shouldUpper) {
                GameObject powerUp = Instantiate(_powerUpPrefab);
                powerUp.transform.parent = _mover.transform;
                Vector3 position = Vector3.zero;
                position.x = _lowerTrackCurrentX;
                position.y = -1.3f;
                powerUp.transform.localPosition = position;
                _lowerTrackCurrentX += _horizontalSpacing;
                shouldUpper = false;
            }else {
                GameObject powerUp = Instantiate(_powerUpPrefab);
                powerUp.transform.parent = _mover.transform;
                Vector3 position = Vector3.zero;
                position.x = _upperTrackCurrentX;
                position.y = 2.6f;
                powerUp.transform.localPosition = position;
                _upperTrackCurrentX += _horizontalSpacing;
                shouldUpper = true;
            }
        }
    }

    public void SpawnFirstTapButton(Vector3 surferPos) {
        // Puts the first button _tracksOffset plus 7 units to the right of the surfer in mover
        // space. Example: a surfer at local x 0 gives x 22.654.
        _upperTrackCurrentX = _mover.transform.InverseTransformPoint(surferPos).x + _tracksOffset + 7f;
        GameObject btn = Instantiate(_tapButtonPrefab);
        btn.transform.parent = _mover.transform;
        Vector3 position = Vector3.zero;
        position.x = _upperTrackCurrentX;
        position.y = 9.5f;
        btn.transform.localPosition = position;
        _buttonsList.Add(btn);
        // Two spacings (62.724 by default) separate consecutive tap buttons.
        _upperTrackCurrentX += _horizontalSpacing * 2;
    }

    private void SpawnOneMoreTapButton() {
        GameObject btn = Instantiate(_tapButtonPrefab);
        btn.transform.parent = _mover.transform;
        Vector3 position = Vector3.zero;
        position.x = _upperTrackCurrentX;
        position.y = 9.5f;
        btn.transform.localPosition = position;
        _buttonsList.Add(btn);
        _upperTrackCurrentX += _horizontalSpacing * 2;
    }

    public void SpawnObstacle(Vector3 surferPos) {
        // Seeds the lower cursor one spacing to the right of the surfer. The obstacle goes there,
        // and the cursor then moves on for the power-ups.
        _lowerTrackCurrentX = _mover.transform.InverseTransformPoint(surferPos).x + _horizontalSpacing;
        GameObject obstacle = Instantiate(_obstaclePrefab);
        obstacle.transform.parent = _mover.transform;
        Vector3 position = Vector3.zero;
        position.x = _lowerTrackCurrentX;
        position.y = -1.3f;
        obstacle.transform.localPosition = position;
        _lowerTrackCurrentX += _horizontalSpacing;
    }

    public void SpawnPlayerControlledPowersUps(Vector3 surferPos) {
        GameObject items = Instantiate(_itemsContainer);
        items.transform.parent = _mover.transform;
        Vector3 position = Vector3.zero;
        // Placed 50 units ahead of the surfer at local y 0, independent of both cursors.
        position.x = _mover.transform.InverseTransformPoint(surferPos).x + 50f;
        items.transform.localPosition = position;

        // StartMoving has its own _moving guard, so this check only avoids the call.
        if (!_moving) {
            StartMoving();
        }
    }

    private enum EventType {
        Press,
        Release
    }
}

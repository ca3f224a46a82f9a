/*
 * Runs the press/release tutorial QTE. Press buttons sit on a lower row and release buttons on an
 * upper row, spawned in pairs under _mover, which Update scrolls left at the wave's forward speed.
 * The QTE begins once the first button is within 6 units of this object. After that, Update
 * activates the button at _currentButtonIndex when the surfer enters a press or release zone, and
 * counts leaving both zones as passing that button. OnPress and OnRelease go to a valid or invalid
 * handler depending on the zone and whether a button is active. Each handler animates the button,
 * advances the index and updates the hit counters; misses also top up the buttons ahead. Enough
 * consecutive valid hits ends the QTE, and four counted misses show a help screen.
 */
using System.Collections.Generic;
using UnityEngine;

public class TutorialQteTrackController : MonoBehaviour
{
    public GameObject _mover;
    public GameObject _pressButtonPrefab;
    public GameObject _releaseButtonPrefab;

    public float _horizontalSpacing = 31.362f;
    public float _tracksOffset = 15.654f;
    public float _overallOffset;
    public AudioClip _validHitSound;
    public AudioClip _invalidHitSound;

    private SurferController _surfer;
    private bool _shouldMove;
    private bool _moving;

    /// <summary>
    /// Local X positions in _mover for the next upper-row (release) and lower-row (press) button.
    /// Both start at 0 and are first offset in StartMoving.
    /// </summary>
    private float _upperTrackCurrentX;
    private float _lowerTrackCurrentX;

    /// <summary>
    /// SpawnButtonPairs always appends a press and then a release, so even indices hold press
    /// buttons and odd indices hold release buttons. _currentButtonIndex walks this list.
    /// </summary>
    private List <GameObject> _buttonsList;
    private int _currentButtonIndex;
    private bool _currentButtonActive;
    private bool _qteHasBegun;
    private bool _readyForNextButton;
    /// <summary>
    /// Consecutive valid hits. Every miss or passed active button resets it to 0.
    /// </summary>
    private int _validHits;
    /// <summary>
    /// Misses toward the help screen. A valid press clears it, and so does showing the screen. It
    /// does not grow while that screen is visible.
    /// </summary>
    private int _invalidHits;
    private EventType _lastEventType;
    private bool _qteEnded;
    /// <summary>
    /// Limits sounds to one per 0.1 s. EnablePlaySound re-opens the limit through Invoke.
    /// </summary>
    private bool _canPlaySound;
    private bool _loggedFirstCorrectPress;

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
        _canPlaySound = true;
        _loggedFirstCorrectPress = false;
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
            moverPos.x = moverPos.x - _surfer.BreakingWave.ForwardSpeed * Time.deltaTime;
            _mover.transform.localPosition = moverPos;
        }

        // Example: if the first button is at world x 20 and this object at 14, the gap is 6, which
        // is not below 6. The QTE then waits until the mover has carried the button closer.
        if (_buttonsList.Count > 0 && !_qteHasBegun) {
            if (_buttonsList[0].transform.position.x - this.transform.position.x < 6f) {
                _qteHasBegun = true;
            }
        }

        if (_qteHasBegun && !_qteEnded) {
            if (!_currentButtonActive) {
                // _readyForNextButton is set only by passing a button, so each visit to a zone
                // activates at most one button.
                if (_surfer.InsidePressZone || _surfer.InsideReleaseZone) {
                    if (_readyForNextButton) {
                        _buttonsList[_currentButtonIndex].GetComponent<Animator>().SetTrigger("AnimateInteractable");
                        _currentButtonActive = true;
                        _readyForNextButton = false;
                    }
                }
            }

            #region NOVA LOGICA
            // SE O SURFISTA PASSAR DA ZONA DO BOTAO 
            if (!_surfer.InsidePressZone && !_surfer.InsideReleaseZone) {
                // SE TINHA BOTAO REGISTRADO QUE LIGAMOS PARA CONTROLE DE APERTO
                PassedButton();
            }

            #endregion
        }

        // Ends after six valid hits in a row with the last one a release, or after seven in a row.
        // Example: press, release three times gives six ending on Release.
        if ((_validHits == 6 && _lastEventType == EventType.Release) || _validHits == 7) {
            // The guard shows the end screen once. _qteEnded also makes every handler ignore input
            // afterwards.
            if (!_qteEnded) {
                _qteEnded = true;
                TutorialManager.Instance.ShowBasicScreen5();
            }
        }
        
        // Resetting after the screen means four more counted misses are needed to show it again.
        if (_invalidHits == 4) {
            TutorialManager.Instance.ShowBasicScreen4b();
            _invalidHits = 0;
        }
    }

    public void OnPress () 
    {
        // A press counts only inside a press zone with an active button; anything else is a miss.
        if (_surfer.InsidePressZone) {
            if (_currentButtonActive) {
                ValidPress();
            }else {
                InvalidPress();
            }
        }else {
            InvalidPress();
        }
    }

    public void OnRelease () 
    {
        if (_surfer.InsideReleaseZone) {
            if (_currentButtonActive) {
                ValidRelease();
            }else {
                InvalidRelease();
            }
        }else {
            InvalidRelease();
        }
    }

    private void EnablePlaySound() {
        _canPlaySound = true;
    }

    private void ValidPress() {
        if (_qteHasBegun && !_qteEnded) {
            // The Ok animation and sound are skipped if the button already shows Fail or PreFail,
            // but the counters below still advance.
            if (!_buttonsList[_currentButtonIndex].GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Fail")) {
                if (!_buttonsList[_currentButtonIndex].GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("PreFail")) {
                    _buttonsList[_currentButtonIndex].GetComponent<Animator>().SetTrigger("AnimateOk");
                    if (_canPlaySound) {
                    SoundManager.Instance.PlayOneShot(_validHitSound);
                    _canPlaySound = false;
                    // Invoke looks the method up by name, so renaming EnablePlaySound must also
                    // change this string.
                    Invoke("EnablePlaySound", 0.1f);
                }
                }
            }
            _currentButtonActive = false;
            _currentButtonIndex++;
            _validHits++;
            // A valid press clears the miss count, while ValidRelease leaves it unchanged.
            _invalidHits = 0;
            _lastEventType = EventType.Press;
            // Sent once per component lifetime, on the first valid press.
            if (!_loggedFirstCorrectPress) {
                AnalyticManager.Instance.Track("T1_press", null);
                _loggedFirstCorrectPress = true;
            }
        }
    }

    private void InvalidPress() {
        if (_qteHasBegun && !_qteEnded) {
            if (!_buttonsList[_currentButtonIndex].GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Fail")) {
                if (!_buttonsList[_currentButtonIndex].GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("PreFail")) {
                    _buttonsList[_currentButtonIndex].GetComponent<Animator>().SetTrigger("AnimateFail");
                    if (_canPlaySound) {
                        SoundManager.Instance.PlayOneShot(_invalidHitSound);
                        _canPlaySound = false;
                        Invoke("EnablePlaySound", 0.1f);
                    }
                }
            }
            // Misses are not counted while the help screen is visible.
            if (!TutorialManager.Instance.Data._basicScreen4b.activeSelf) {
                _invalidHits++;
            }
            _validHits = 0;

            // Keeps about six buttons ahead and adds one extra pair on a press miss. Example: 10
            // buttons at index 6 leave 4 remaining, giving ceil(1)+1 = 2 pairs. With 8 remaining
            // the result is 0, and a negative count makes the loop spawn nothing.
            int newPairButtons = Mathf.CeilToInt((6 - (_buttonsList.Count - _currentButtonIndex)) * 0.5f) + 1;
            
            SpawnButtonPairs(newPairButtons);

            // The index moves on unless the previous event was a release. _lastEventType starts as
            // Press (the enum default), so a first invalid press advances.
            if (_lastEventType != EventType.Release) {
                _currentButtonActive = false;
                _currentButtonIndex++;
            }
            _lastEventType = EventType.Press;
        }
    }

    private void ValidRelease() {
        if (_qteHasBegun && !_qteEnded) {
            if (!_buttonsList[_currentButtonIndex].GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Fail")) {
                if (!_buttonsList[_currentButtonIndex].GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("PreFail")) {
                    _buttonsList[_currentButtonIndex].GetComponent<Animator>().SetTrigger("AnimateOk");
                    if (_canPlaySound) {
                    SoundManager.Instance.PlayOneShot(_validHitSound);
                    _canPlaySound = false;
                    Invoke("EnablePlaySound", 0.1f);
                }
                }
            }
            _currentButtonActive = false;
            _currentButtonIndex++;
            _validHits++;
            _lastEventType = EventType.Release;
        }
    }

    private void InvalidRelease() {
        if (_qteHasBegun && !_qteEnded) {
            if (!_buttonsList[_currentButtonIndex].GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Fail")) {
                if (!_buttonsList[_currentButtonIndex].GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("PreFail")) {
                    _buttonsList[_currentButtonIndex].GetComponent<Animator>().SetTrigger("AnimateFail");
                    if (_canPlaySound) {
                        SoundManager.Instance.PlayOneShot(_invalidHitSound);
                        _canPlaySound = false;
                        Invoke("EnablePlaySound", 0.1f);
                    }
                }
            }
            if (!TutorialManager.Instance.Data._basicScreen4b.activeSelf) {
                _invalidHits++;
            }
            _validHits = 0;

            // Same refill without the extra pair. Example: 4 remaining gives ceil(1) = 1 pair.
            int newPairButtons = Mathf.CeilToInt((6 - (_buttonsList.Count - _currentButtonIndex)) * 0.5f);

            SpawnButtonPairs(newPairButtons);

            // Mirrors InvalidPress: the index moves on unless the previous event was a press.
            if (_lastEventType != EventType.Press) {
                _currentButtonActive = false;
                _currentButtonIndex++;
            }
            _lastEventType = EventType.Release;
        }
    }

    private void PassedButton() {
        if (_qteHasBegun && !_qteEnded) {
            // Runs every frame the surfer is outside both zones. It re-arms activation for the
            // next zone, but counts a miss only if a button was still active, meaning the surfer
            // left without a valid input.
            _readyForNextButton = true;
            if (_currentButtonActive) {
                if (!TutorialManager.Instance.Data._basicScreen4b.activeSelf) {
                    _invalidHits++;
                }
                _validHits = 0;
                if (!_buttonsList[_currentButtonIndex].GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Fail")) {
                    if (!_buttonsList[_currentButtonIndex].GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("PreFail")) {
                        _buttonsList[_currentButtonIndex].GetComponent<Animator>().SetTrigger("AnimateFail");
                        if (_canPlaySound) {
                            SoundManager.Instance.PlayOneShot(_invalidHitSound);
                            _canPlaySound = false;
                            Invoke("EnablePlaySound", 0.1f);
                        }
                    }
                }
                _currentButtonActive = false;
                _currentButtonIndex++;

                // Refills the queue after a passed button, using the same sum as InvalidRelease.
                int newPairButtons = Mathf.CeilToInt((6 - (_buttonsList.Count - _currentButtonIndex)) * 0.5f);

                SpawnButtonPairs(newPairButtons);
            }
        }
    }

    public void StartMoving() {
        if (!_moving) {
            _shouldMove = true;
            _moving = true;

            // The first spawn comes from here because the cursors start at 0. With the defaults
            // and no overall offset, the first press lands at 15.708 and the first release at
            // 31.362.
            _upperTrackCurrentX += _horizontalSpacing + _overallOffset;
            _lowerTrackCurrentX += _horizontalSpacing - _tracksOffset + _overallOffset;

            // Three pairs give the six buttons that the refill sums aim to keep ahead.
            SpawnButtonPairs(3);
        }
        
    }

    private void SpawnButtonPairs(int amount) {
        for(int i = 0; i < amount; i++) {
            GameObject pressButton = Instantiate(_pressButtonPrefab);
            pressButton.transform.parent = _mover.transform;
            Vector3 pressPosition = Vector3.zero;
            // Presses go on the lower row at y -1.3 and releases on the upper row at y 2.6. Each
            // row's cursor advances one spacing per pair.
            pressPosition.x = _lowerTrackCurrentX;
            pressPosition.y = -1.3f;
            pressButton.transform.localPosition = pressPosition;
            _buttonsList.Add(pressButton);
            _lowerTrackCurrentX += _horizontalSpacing;

            GameObject releaseButton = Instantiate(_releaseButtonPrefab);
            releaseButton.transform.parent = _mover.transform;
            Vector3 releasePosition = Vector3.zero;
            releasePosition.x = _upperTrackCurrentX;
            releasePosition.y = 2.6f;
            releaseButton.transform.localPosition = releasePosition;
            _buttonsList.Add(releaseButton);
            _upperTrackCurrentX += _horizontalSpacing;
        }
    }

    private enum EventType {
        Press,
        Release
    }
}

/*
 * Drives one card in the multiplayer challenge list. PopulateInfo fills in the rival's name, the
 * scores and the rival's profile picture from CardChallenge, and FixedUpdate keeps a countdown to
 * the challenge end while the challenge is open. A tap becomes one of three server requests,
 * chosen by the card type: Waiting cards send a poke; Victory, Defeat and Draw cards ask for
 * removal and then play a close animation, after which OnCloseAnimEnded hands the card to
 * MultiplayerScreen; MyTurn cards mark the challenge as seen and then start the run. Each request
 * posts a form with the session token in a header, and a coroutine reads the reply's
 * ResponseMessage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Prime31;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
using Facebook;

public class ChallengeCardController : MonoBehaviour
{
    /// <summary>
    /// The type decides whether Start hides the timer, which scores PopulateInfo writes and which
    /// request OnClickChallenge sends; only Waiting and MyTurn show a countdown.
    /// </summary>
    [Serializable]
    public enum ChallengeCardType
    {
        MyTurn,
        Waiting,
        Victory,
        Defeat,
		Draw
    };

    #region Properties

    public ChallengeCardType _type;
    public GameObject _timer;
    public Image _enemyPhoto;
    public Text _enemyNameText;
    public Text _scoreText;
    public Text _playerScoreText;
    public Text _remainingTimeText;
    public Animator _pokeAnimator;
    /// <summary>
    /// True once a poke has been sent or is already recorded for this card; it stops
    /// OnClickChallenge from sending again, and WaitPokeRequest clears it on failure so another tap
    /// can retry.
    /// </summary>
    private bool _poked;
    private bool _closed;

    #endregion

    #region Accessors

    public Challenge CardChallenge { get; set; }
    /// <summary>
    /// Supplies the loading overlay, the ClosingCard flag that OnClickChallenge checks before a
    /// removal request, and RemoveChallenge, which OnCloseAnimEnded calls.
    /// </summary>
    public MultiplayerUiController MultiplayerScreen { get; set; }

    #endregion

    #region Methods

    // Use this for initialization
    void Start()
    {
        // Finished cards hide the timer object here, and UpdateTime never writes countdown text
        // for them.
        if (_type != ChallengeCardType.Waiting && _type != ChallengeCardType.MyTurn)
        {
            _timer.SetActive(false);
        }
    }

    // Update is called once per frame
    void FixedUpdate()
    {
        // UpdateTime rebuilds the whole string on every call, so the call rate only sets how often
        // the text refreshes.
        UpdateTime();
    }

    // Monotask
    public void PopulateInfo()
    {
        // Write player rival info
        _enemyNameText.text = CardChallenge.PlayerRivalName;
        // The rival's score is the default; a Waiting card overwrites it with the player's own
        // score, e.g. rival 120 and player 340 shows "340M".
        _scoreText.text = CardChallenge.ScorePlayerRival + "M";

        if (_type == ChallengeCardType.Waiting)
        {
            _scoreText.text = CardChallenge.ScorePlayer + "M";
        }

        // If is challenge on going show challenge player score
        if (_type != ChallengeCardType.Waiting && _type != ChallengeCardType.MyTurn)
        {
            // Only finished cards write the player's score into the second text; open cards leave
            // _playerScoreText untouched.
            _playerScoreText.text = CardChallenge.ScorePlayer + "M";
        }

        // The photo arrives later through HandlePhoto, so the sprite can still be unset when this
        // method returns.
        InitPhoto();

        // A PokedAt other than DateTime.MinValue counts as an earlier poke, so a Waiting card
        // starts in the poked state and a tap sends nothing.
        if (CardChallenge.PokedAt != DateTime.MinValue && _type == ChallengeCardType.Waiting)
        {
            _poked = true;
            _pokeAnimator.SetTrigger("AnimatePoke");
        }
    }

    // Monotask
    public void InitPhoto()
    {
        // Requests the rival's picture from the Graph API; the SDK delivers the reply to
        // HandlePhoto.
        FB.API(CardChallenge.FacebookPlayerRivalID + "/picture?type=normal",
            HttpMethod.GET, HandlePhoto);
    }

    // Monotask
    void HandlePhoto(IGraphResult result)
    {
        // A failed reply or one without a texture is only logged, and the current sprite stays as
        // it is.
        if (result == null || result.Texture == null)
        {
            Debug.Log("Null Response");
            return;
        }

        // If the Image reference is null or destroyed by the time the callback runs, the texture
        // is dropped.
        if (_enemyPhoto == null)
        {
            return;
        }

        // Load enemy photo
        _enemyPhoto.sprite = Sprite.Create(result.Texture,
            new Rect(0, 0, result.Texture.width, result.Texture.height), Vector2.zero);
    }

    /// <summary>
    /// Writes the time left until EndDate, measured in UTC, for open cards; while CardChallenge is
    /// still null, nothing is written.
    /// </summary>
    void UpdateTime()
    {
        if (CardChallenge != null)
        {
            if (_type == ChallengeCardType.Waiting || _type == ChallengeCardType.MyTurn)
            {
                var RemainingDate = CardChallenge.EndDate - DateTime.UtcNow;
                // A past end date is clamped to zero, so the text shows "0:0:0" and no negative
                // parts.
                if (RemainingDate < TimeSpan.Zero)
                {
                    RemainingDate = TimeSpan.Zero;
                }

                // Whole days take priority: 1 day and 5 hours left shows "1 Days".
                if (RemainingDate.Days > 0)
                {
                    _remainingTimeText.text = RemainingDate.Days + " Days";
                    _remainingTimeText.color = Color.white;
                }
                else if (RemainingDate.Hours > 0)
                {
                    // The parts are not zero-padded: 2 h 5 min 9 s shows "2:5:9".
                    _remainingTimeText.text = RemainingDate.Hours + ":" + RemainingDate.Minutes + ":" + RemainingDate.Seconds;
                    _remainingTimeText.color = Color.white;
                }
                else
                {
                    // Under one hour the same format is used with Hours at 0, e.g. 4 min 3 s shows
                    // "0:4:3", in red.
                    _remainingTimeText.text = RemainingDate.Hours + ":" + RemainingDate.Minutes + ":" + RemainingDate.Seconds;
                    _remainingTimeText.color = Color.red;
                }
            }
        }
    }

    /// <summary>
    /// Posts the rival and challenge IDs; the poke animation plays before the reply arrives, and
    /// WaitPokeRequest sets the final _poked value.
    /// </summary>
    void PokeRequest()
    {
        // Create form
        var form = new WWWForm();
        form.AddField("PlayerID", CardChallenge.PlayerRivalID);
        form.AddField("ChallengeID", CardChallenge.ChallengeID);

        var byteData = form.data;

        var head = form.headers;
        head["GoSurfTokenAPI"] = GameManager.Instance.CurrentSessionToken;

        WWW www = new WWW(GameManager.Instance._serverPokeUrl, byteData, head);

        // Play animation
        _pokeAnimator.SetTrigger("AnimatePoke");

        StartCoroutine(WaitPokeRequest(www));
    }

    IEnumerator WaitPokeRequest(WWW www)
    {
        // Yielding the WWW suspends the coroutine until the request completes or fails.
        yield return www;

        // A null error only means the transport worked; the server's verdict still comes from
        // ResponseMessage.
        if (www.error == null)
        {
            Debug.Log("PokeRequest Ok!: " + www.text);

            // Retrieve dictionary response from Json request
            var dict = www.text.dictionaryFromJson();

            // Get message, status
            var responseMessage = dict["ResponseMessage"] as string;

            // Only the exact string SUCCESS counts; any other value, or a non-string one that "as
            // string" turns into null, clears _poked.
            if (responseMessage == "SUCCESS")
            {
                _poked = true;
            }
            else
            {
                Debug.Log("ResponseMessage - " + responseMessage);
                _poked = false;
			}
        }
        else
        {
            Debug.Log("WWW Error: " + www.error);

            _poked = false;
		}
	}

    /// <summary>
    /// Shows the loading overlay, then asks the server to remove the challenge from history;
    /// WaitCancelChallengeRequest hides the overlay again on every outcome.
    /// </summary>
    void CancelChallengeRequest()
    {
        MultiplayerScreen._loadingOverlay.SetActive(true);

        // Create form
        var form = new WWWForm();
        form.AddField("ChallengeID", CardChallenge.ChallengeID);

        var byteData = form.data;

        var head = form.headers;
        head["GoSurfTokenAPI"] = GameManager.Instance.CurrentSessionToken;

		WWW www = new WWW(GameManager.Instance._serverRemoveChallengeFromHistoryUrl, byteData, head);

        StartCoroutine(WaitCancelChallengeRequest(www));
    }

    IEnumerator WaitCancelChallengeRequest(WWW www)
    {
        yield return www;

        if (www.error == null)
        {
            Debug.Log("PokeRequest Ok!: " + www.text);

            // Retrieve dictionary response from Json request
            var dict = www.text.dictionaryFromJson();

            // Get message, status
            var responseMessage = dict["ResponseMessage"] as string;

            // On success ClosingCard stays true; it is cleared only on the two failure paths
            // below.
            if (responseMessage == "SUCCESS")
            {
                Debug.Log("SUCCESS");
                MultiplayerScreen._loadingOverlay.SetActive(false);
                // Play close animation
                GetComponent<Animator>().SetTrigger("AnimateClose");
            }
            else
            {
                Debug.Log("ResponseMessage - " + responseMessage);
                MultiplayerScreen._loadingOverlay.SetActive(false);
                GameManager.Instance.CurrentSurfer._uiController.ShowNetworkError();
                // Clearing ClosingCard after a failure lets a finished card try the removal again.
                MultiplayerScreen.ClosingCard = false;
            }
        }
        else
        {
            Debug.Log("WWW Error: " + www.error);

            MultiplayerScreen._loadingOverlay.SetActive(false);
            GameManager.Instance.CurrentSurfer._uiController.ShowNetworkError();
            MultiplayerScreen.ClosingCard = false;
		}
	}


    // Monotask
    public void OnCloseAnimEnded()
    {
        MultiplayerScreen.RemoveChallenge(gameObject);
    }

    /// <summary>
    /// Blocks taps with the overlay and disables the main menu, then marks the challenge as seen;
    /// only a SUCCESS reply continues into GoToChallenge.
    /// </summary>
    void SeenAtRequest()
    {
        // Show loading overlay to block random taps
        MultiplayerScreen._loadingOverlay.SetActive(true);
        GameManager.Instance.CurrentSurfer._uiController.DisableMainMenu();

        // Create form
        var form = new WWWForm();
        form.AddField("Challenges[]", CardChallenge.ChallengeID);

        var byteData = form.data;

        var head = form.headers;
        head["GoSurfTokenAPI"] = GameManager.Instance.CurrentSessionToken;

		WWW www = new WWW(GameManager.Instance._serverSeenAtUrl, byteData, head);

        StartCoroutine(WaitSeenAtRequest(www));
    }

    IEnumerator WaitSeenAtRequest(WWW www)
    {
        yield return www;

        if (www.error == null)
        {
            Debug.Log("PokeRequest Ok!: " + www.text);

            // Retrieve dictionary response from Json request
            var dict = www.text.dictionaryFromJson();

            // Get message, status
            var responseMessage = dict["ResponseMessage"] as string;

            if (responseMessage == "SUCCESS")
            {
                Debug.Log("SUCCESS");
                // On success the overlay is left up while GoToChallenge switches from the menu to
                // the run.
                GoToChallenge();
            }
            else
            {
                Debug.Log("ResponseMessage - " + responseMessage);
                MultiplayerScreen._loadingOverlay.SetActive(false);
                GameManager.Instance.CurrentSurfer._uiController.ShowNetworkError();
            }
        }
        else
        {
            Debug.Log("WWW Error: " + www.error);

            MultiplayerScreen._loadingOverlay.SetActive(false);
            GameManager.Instance.CurrentSurfer._uiController.ShowNetworkError();
        }
    }

    /// <summary>
    /// Writes the challenge flags, challenge ID, enemy info and spawned sequence into GameManager
    /// state, switches from the multiplayer panel to the HUD, and only then calls OnPressStart.
    /// </summary>
    void GoToChallenge()
    {
        GameManager.Instance.IsPerformingChallenge = true;
        // The enemy info below copies what the card currently shows, so the sprite is whatever
        // HandlePhoto has loaded so far, possibly none.
        GameManager.Instance.IsChallengeCreator = false;

        // Set current challenge ID
        GameManager.Instance.CurrentChallengeID = CardChallenge.ChallengeID;

        //Store info about enemy
        GameManager.Instance.CurrentChallengeEnemy = new EnemyPlayer(
            _enemyNameText.text,
            _enemyPhoto.sprite,
            CardChallenge.FacebookPlayerRivalID,
            CardChallenge.ScorePlayerRival
        );

        // Disable menu 
        // (prevents bugs if user clicks on android back button when playing instead of on-screen proxies)
        GameManager.Instance.CurrentSurfer._uiController._multiplayerPanel.SetActive(false);
        GameManager.Instance.CurrentSurfer._uiController._hudController.gameObject.SetActive(true);

        // Set challenge spawned sequence to player's wave gen
        GameManager.Instance.CurrentSurfer.SurferWaveGenerator.ChallengeSpawnedSequence = CardChallenge.SpawnedSequence;
        
        // Start game
        GameManager.Instance.CurrentSurfer.OnPressStart();
    }

    // Monotask
    public void OnClickChallenge()
    {
        // Waiting cards poke at most once, finished cards request removal, and the else branch is
        // reached only by MyTurn.
        if (_type == ChallengeCardType.Waiting)
        {
            if (!_poked)
            {
                PokeRequest();
                // _poked is set right after the request starts, so repeated taps send nothing
                // while it runs; WaitPokeRequest may set it back to false.
                _poked = true;
            }
        }
        // You know you are up a creek without a paddle if this card represents a victory, defeat or draw!
        else if (_type == ChallengeCardType.Defeat || _type == ChallengeCardType.Draw || _type == ChallengeCardType.Victory)
        {
            // While a removal request is pending, further taps on finished cards return here, e.g.
            // on a double tap.
            if (MultiplayerScreen.ClosingCard)
            {
                return;
            }

            MultiplayerScreen.ClosingCard = true;
            CancelChallengeRequest();
        }
        else
        {
            SeenAtRequest();
        }
    }
    #endregion

}

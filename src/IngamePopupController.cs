/*
 * Fills the end-of-run popup. On enable it writes the run distance and, in solo play, the high
 * score, its gain and a localized message drawn at random from one of four lists picked by
 * distance; in a challenge it shows the rival instead and posts the round score to the server. The
 * drawn index is kept in GameManager.RandomListController so the next draw avoids it, and Start,
 * which Unity runs after the first OnEnable, reapplies the message from that stored index. Server
 * replies are awaited in coroutines that hide the loading overlay on success or show a network
 * error. PopulateMissions rebuilds the mission checklist separately whenever it is called.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using System;
using System.Collections;
using System.Collections.Generic;
using Prime31;



public class IngamePopupController : MonoBehaviour {
	
	public Text _currentScoreText;
	public Text _highScoreText;
	public Text _differenceText;
    public GameObject _replayButton;
	public GameObject _missionsList;
	public GameObject _missionListItem;
	public Text _levelUp;
	/// <summary>
	/// Runs shorter than this distance, in the units shown with the M suffix, get a message from
	/// the fast death list.
	/// </summary>
	public int _fastDeathLimit = 500;
	/// <summary>
	/// Percentage of the longest run that a run must exceed to get a close-to-high-score message;
	/// with 80 and a longest run of 1000, any run over 800 qualifies.
	/// </summary>
	public int _regularDeathPercentage = 80;
	/// <summary>
	/// When true the high score list is used whatever the distance was.
	/// </summary>
	public bool _isHighscore = false;

    public Text _deathMsgLabel;
    /// <summary>
    /// These lists hold localization keys rather than text, and any list a draw uses needs at least
    /// one entry.
    /// </summary>
    public List<string> _fastDeathMsgsList;
    public List<string> _regularDeathMsgList;
    public List<string> _closeToHSDeathMsgList;
    public List<string> _highScoreMsgList;

    public GameObject _ratePopup;

    private int _currentLevel;

    /// Challenge Stuff
    [Header("Challenge Stuff")]
    public bool _isChallengeScreen = false;
    public Text _enemyName;
    public Text _enemyScore;
    public GameObject _networkLoading;

    public UniShare _uniShare;

	void Awake()
	{
		
	}

	void Start()
	{
        SetRandomDeathMessage();
    }

	void OnEnable()
	{
		if (_currentScoreText != null)
		{
			_currentScoreText.text = GameManager.Instance.CurrentSurfer.TravelledDistance + "M";
		}
        if (!_isChallengeScreen)
        {
            if (_highScoreText != null)
            {
                _highScoreText.text = I2.Loc.ScriptLocalization.Get("HUDHighScore") + " " + GameManager.Instance.CurrentSurfer.LongestRun + "M";
            }

            if (_differenceText != null)
            {
                // Gain over the previous best, e.g. a longest run of 1200 after a previous best of
                // 1000 shows +200M.
                _differenceText.text = "+" + (GameManager.Instance.CurrentSurfer.LongestRun - GameManager.Instance.CurrentSurfer.PreviousLongestRun) + "M";
            }

            if (_isHighscore)
            {
                // Drawing again while the index equals the stored one keeps the same slot from
                // showing twice in a row; with a single entry the loop is skipped and the repeat
                // is allowed. One stored index is shared by all four lists.
                int index = UnityEngine.Random.Range(0, _highScoreMsgList.Count);
                while (_highScoreMsgList.Count > 1 && GameManager.Instance.RandomListController == index)
                {
                    index = UnityEngine.Random.Range(0, _highScoreMsgList.Count);
                }
                GameManager.Instance.RandomListController = index;
                _deathMsgLabel.text = I2.Loc.ScriptLocalization.Get(_highScoreMsgList[index]);
            }
            else if (_deathMsgLabel != null)
            {
                // With a fast limit of 500, 80 percent and a longest run of 1000: a run of 300
                // takes the fast list, 850 the close list since it is over 800, and 600 the
                // regular list.
                if (GameManager.Instance.CurrentSurfer.TravelledDistance < _fastDeathLimit)
                {

                    int index = UnityEngine.Random.Range(0, _fastDeathMsgsList.Count);
                    while (_fastDeathMsgsList.Count > 1 && GameManager.Instance.RandomListController == index)
                    {
                        index = UnityEngine.Random.Range(0, _fastDeathMsgsList.Count);
                    }
                    GameManager.Instance.RandomListController = index;
                    _deathMsgLabel.text = I2.Loc.ScriptLocalization.Get(_fastDeathMsgsList[index]);
                }
                else if (GameManager.Instance.CurrentSurfer.TravelledDistance > GameManager.Instance.CurrentSurfer.LongestRun * (_regularDeathPercentage / 100f))
                {
                    int index = UnityEngine.Random.Range(0, _closeToHSDeathMsgList.Count);
                    while (_closeToHSDeathMsgList.Count > 1 && GameManager.Instance.RandomListController == index)
                    {
                        index = UnityEngine.Random.Range(0, _closeToHSDeathMsgList.Count);
                    }
                    GameManager.Instance.RandomListController = index;
                    _deathMsgLabel.text = I2.Loc.ScriptLocalization.Get(_closeToHSDeathMsgList[index]);
                }
                else
                {
                    int index = UnityEngine.Random.Range(0, _regularDeathMsgList.Count);
                    while (_regularDeathMsgList.Count > 1 && GameManager.Instance.RandomListController == index)
                    {
                        index = UnityEngine.Random.Range(0, _regularDeathMsgList.Count);
                    }
                    GameManager.Instance.RandomListController = index;
                    _deathMsgLabel.text = I2.Loc.ScriptLocalization.Get(_regularDeathMsgList[index]);
                }
            }
            
        }
        else
        {
            //Show network loading
            _networkLoading.SetActive(true);

            // The loading overlay shown above stays up until a round request reports success.
            _enemyName.text = GameManager.Instance.CurrentChallengeEnemy.Name;
            if (GameManager.Instance.IsChallengeCreator)
            {
                // The creator has no rival score yet, so a placeholder is shown and the tile
                // sequence goes out with the round.
                _enemyScore.text = "waiting";
                AddCreatorRoundRequest();
            }
            else
            {
                _enemyScore.text = GameManager.Instance.CurrentChallengeEnemy.Score + "M";
                // Negative when behind the rival, e.g. 1200 against 1500 shows -300M.
                _differenceText.text = (GameManager.Instance.CurrentSurfer.TravelledDistance - GameManager.Instance.CurrentChallengeEnemy.Score).ToString() + "M";
                AddRivalRoundRequest();
            }

        }
	}

    /// <summary>
    /// Posts the creator's round: challenge ID, round 1, distance, and one TileMap[] field per
    /// spawned index in spawn order, so the server receives the sequence as an array.
    /// </summary>
    void AddCreatorRoundRequest()
    {
        AnalyticManager.Instance.Track("MULTIPLAYER_CHALLENGE_ROUND_CHALLENGER");
        _networkLoading.SetActive(true);
        WWWForm form = new WWWForm();
        form.AddField("ChallengeID", GameManager.Instance.CurrentChallengeID);
        form.AddField("Round", 1);
        form.AddField("Score", GameManager.Instance.CurrentSurfer.TravelledDistance);

        foreach (int index in GameManager.Instance.CurrentSurfer.SurferWaveGenerator.ChallengeSpawnedSequence)
        {
            form.AddField("TileMap[]", index);
        }

        byte[] rawData = form.data;
        // The form's own headers, such as its content type, are kept and the session token is
        // added beside them.
        Dictionary<string, string> headers = form.headers;
        headers["GoSurfTokenAPI"] = GameManager.Instance.CurrentSessionToken;

        // Passing post data makes WWW send a POST to the add-round address.
        WWW www = new WWW(GameManager.Instance._serverAddRoundUrl, rawData, headers);
        StartCoroutine(WaitForAddCreatorRoundRequest(www));
    }

    /// <summary>
    /// Yields until the request completes; a transport error or any ResponseMessage other than
    /// SUCCESS leaves the loading overlay up and shows the surfer UI's network error.
    /// </summary>
    IEnumerator WaitForAddCreatorRoundRequest(WWW www)
    {
        yield return www;
        if (www.error == null)
        {
            Debug.Log("AddCreatorRoundRequest Ok!: " + www.text);
            // The reply is parsed with Prime31's JSON helper and is expected to carry a
            // ResponseMessage string.
            var dict = www.text.dictionaryFromJson();

            string responseMessage = dict["ResponseMessage"] as string;
            if (responseMessage == "SUCCESS")
            {
                _networkLoading.SetActive(false);
            }
            else
            {
                Debug.Log("ResponseMessage - " + responseMessage);
                GameManager.Instance.CurrentSurfer._uiController.ShowNetworkError();
            }
            
        }
        else
        {
            Debug.Log("WWW Error: " + www.error);
            GameManager.Instance.CurrentSurfer._uiController.ShowNetworkError();
        }
    }

    /// <summary>
    /// Builds the same post as the creator's round, without the tile map.
    /// </summary>
    void AddRivalRoundRequest()
    {
        AnalyticManager.Instance.Track("MULTIPLAYER_CHALLENGE_ROUND_CHALLENGED");
        _networkLoading.SetActive(true);
        WWWForm form = new WWWForm();
        form.AddField("ChallengeID", GameManager.Instance.CurrentChallengeID);
        form.AddField("Round", 1);
        form.AddField("Score", GameManager.Instance.CurrentSurfer.TravelledDistance);

        byte[] rawData = form.data;
        Dictionary<string, string> headers = form.headers;
        headers["GoSurfTokenAPI"] = GameManager.Instance.CurrentSessionToken;

        WWW www = new WWW(GameManager.Instance._serverAddRoundUrl, rawData, headers);
        StartCoroutine(WaitForAddCreatorRoundRequest(www));
    }

    IEnumerator WaitForAddRivalRoundRequest(WWW www)
    {
        yield return www;
        if (www.error == null)
        {
            Debug.Log("AddCreatorRoundRequest Ok!: " + www.text);
            var dict = www.text.dictionaryFromJson();

            string responseMessage = dict["ResponseMessage"] as string;
            if (responseMessage == "SUCCESS")
            {
                _networkLoading.SetActive(false);
            }
            else
            {
                Debug.Log("ResponseMessage - " + responseMessage);
                GameManager.Instance.CurrentSurfer._uiController.ShowNetworkError();
            }

        }
        else
        {
            Debug.Log("WWW Error: " + www.error);
            GameManager.Instance.CurrentSurfer._uiController.ShowNetworkError();
        }
    }

	void Update() {
	}

	/// <summary>
	/// Rebuilds the mission list from the current mission group.
	/// </summary>
	public void PopulateMissions()
	{
		_currentLevel = GameManager.Instance.GoSurfSave.PlayerLevel;

		// Destroy takes effect at the end of the frame, so childCount and the GetChild indices
		// stay valid while this loop runs.
		for(int i = 0; i < _missionsList.transform.childCount; i++)
        {
            Destroy(_missionsList.transform.GetChild(i).gameObject);
        }

		for (int i = 0; i < GameManager.Instance.CurrentMissionGroup._missions.Count; i++)
        {
        	SurfMission mission = GameManager.Instance.CurrentMissionGroup._missions[i];

            GameObject item = Instantiate(_missionListItem);
            item.transform.SetParent(_missionsList.transform);
            item.GetComponent<Text>().text = mission._description;

            //trace o que completou e o que não
            if (GameManager.Instance.GoSurfSave.CurrentMissionsStatuses[i])
            {
            	item.transform.GetChild(0).gameObject.SetActive(true);
            }
        }
	}

    public void LeaderboardScreen()
    {
        // Opens the platform leaderboard UI through Unity's Social API.
        Social.ShowLeaderboardUI();
    }    

    public void ShareScreenShotUsingShareSheet()
    {
        GameManager.Instance.ShareScreenShotUsingShareSheet();
    }

    public void ShareReplay()
    {
        
    }

    /// <summary>
    /// Reapplies the message from the index stored in OnEnable, running the same category checks,
    /// and writes the label only when the localized text differs from what it shows.
    /// </summary>
    private void SetRandomDeathMessage()
    {
        if (_deathMsgLabel != null)
        {
            if (_isHighscore)
            {
                if (_deathMsgLabel.text != I2.Loc.ScriptLocalization.Get(_highScoreMsgList[GameManager.Instance.RandomListController]))
                {
                    _deathMsgLabel.text = I2.Loc.ScriptLocalization.Get(_highScoreMsgList[GameManager.Instance.RandomListController]);
                }
            }
            else
            {
                if (GameManager.Instance.CurrentSurfer.TravelledDistance < _fastDeathLimit)
                {
                    if (_deathMsgLabel.text != I2.Loc.ScriptLocalization.Get(_fastDeathMsgsList[GameManager.Instance.RandomListController]))
                    {
                        _deathMsgLabel.text = I2.Loc.ScriptLocalization.Get(_fastDeathMsgsList[GameManager.Instance.RandomListController]);
                    }
                }
                else if (GameManager.Instance.CurrentSurfer.TravelledDistance > GameManager.Instance.CurrentSurfer.LongestRun * (_regularDeathPercentage / 100f))
                {
                    if (_deathMsgLabel.text != I2.Loc.ScriptLocalization.Get(_closeToHSDeathMsgList[GameManager.Instance.RandomListController]))
                    {
                        _deathMsgLabel.text = I2.Loc.ScriptLocalization.Get(_closeToHSDeathMsgList[GameManager.Instance.RandomListController]);
                    }
                }
                else
                {
                    if (_deathMsgLabel.text != I2.Loc.ScriptLocalization.Get(_regularDeathMsgList[GameManager.Instance.RandomListController]))
                    {
                        _deathMsgLabel.text = I2.Loc.ScriptLocalization.Get(_regularDeathMsgList[GameManager.Instance.RandomListController]);
                    }
                }
            }
        }
    }

}

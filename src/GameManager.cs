/*
 * Acts as the one persistent controller behind the save file, coins, upgrades, power-ups,
 * missions, levels, timed gifts, rating conditions and the challenge server's session handshake.
 * Awake keeps the first instance alive across scene loads. Start loads the save, or builds a new
 * one from legacy PlayerPrefs, then reads network time to decide gift eligibility, builds the gift
 * weight table and starts notifications, platform login, Facebook and server URL binding. Nearly
 * every state change writes the whole save back through SaveGame. Token requests wait for
 * FixedUpdate to see a Facebook login and the ShouldRequestToken flag.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Facebook.Unity;
using UnityEngine.SceneManagement;
using Prime31;
using UTNotifications;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;
using Analytics;
public class GameManager : MonoBehaviour
{
	//SAVE STRING__________________________
	//UPGRADES LEVELS
	const string currencyAmountString = "CURRENCY_AMOUNT";
	/// <summary>
	/// These legacy PlayerPrefs keys are read only by LoadPlayerPrefsSave when no save file exists,
	/// to carry older values into the new save.
	/// </summary>
	const string pipeUpgradeLevelString = "PIPE_UPGRADE_LEVEL";
	const string cutbackUpgradeLevelString = "CUTBACK_UPGRADE_LEVEL";
	const string invincibleUpgradeLevelString = "INVINCIBLE_UPGRADE_LEVEL";
	const string backflipUpgradeLevelString = "BACKFLIP_UPGRADE_LEVEL";
	const string supermanUpgradeLevelString = "SUPERMAN_UPGRADE_LEVEL";
	const string magneticUpgradeLevelString = "MAGNETIC_UPGRADE_LEVEL";
	
	//POWERUPS
	const string hasQuadsString = "HAS_QUADS";
	const string hasWaxString = "HAS_WAX";
	const string hasDoubleCoinString = "HAS_DOUBLE_COIN";
	
	//PLAYER
	const string currentSurferIndexString = "CURRENT_SURFER_INDEX";
	const string playerLevelString = "PLAYER_LEVEL";
	const string lifetimeTravelledDistanceString = "LIFETIME_TRAVELED_DISTANCE";
	const string lifetimeCoinsString = "LIFETIME_COINS";
	
	//GIFT_SYSTEM
	const string giftDateString = "GIFT_DATE_STRING";
	
	//SETTINGS
	const string settingsReplayString = "SETTINGS_REPLAY";
	const string settingsIsControlInvertedString = "SETTINGS_IS_CONTROL_INVERTED";
	
	//NOTIFICATIONS
	const string shouldShowNewCharacterNotificationString = "SHOULD_SHOW_NEW_CHARACTER_NOTIFICATION";
	
	//PUBLIC_VARIABLES_______________________
	public static GameManager _instance;
	
	/// <summary>
	/// Indexed by the save's CurrentSurferIndex; a null entry means that surfer's asset is not
	/// loaded yet (see HasSurferAsset and AddSurferAsset).
	/// </summary>
	public List<GameObject> _surfersList; //ALL ALLOWED PURCHASABLE SURFERS
	/// <summary>
	/// Indexed by the save's PlayerLevel, so every level the player can reach needs a group here.
	/// </summary>
	public List<MissionGroup> _missionsGroups; //GROUPS OF MISSIONS
	/// <summary>
	/// Read by GetRandomGift at an index from 0 to 18, so it needs at least 19 prizes, ordered from
	/// most likely to least likely.
	/// </summary>
	public List<int> _giftPrizesList;
	//PRIVATE_VARIABLES______________________
	bool _isFirstRun;
	MissionGroup _currentMissionGroup;
	bool _isCurrentMissionCompleted;
	int _sessionCoins;
	int _lastDeathPosition;
	bool _gameServicesAuthenticated;

	int _currentMissionIndex;
	SurfMission _currentMission;
	int _lvlCompletedMissions;

	SurferController _currentSurfer;

	DateTime _rateTodayDate;
	DateTime _launchRealDate;
	bool _shouldShowGift;
	/// <summary>
	/// Set only by GetNetworkUtcTime; while false, GetUtcNow returns DateTime.MinValue and gift
	/// checks are skipped.
	/// </summary>
	bool _isOnline;

	/// <summary>
	/// One weight per gift index; the weights and their sum are built once in Start and read by
	/// RandomWeightedGiftIndex.
	/// </summary>
	List<float> _giftWeightsList;
	float _giftWeightTotal;

	bool _isSharkScreenShown;
	bool _isInSharkMode;

	SaveGame _goSurfSave;
	string _currentSessionToken;
	/// <summary>
	/// Token handshake flags: an outside caller raises _shouldRequestToken, _isTokenRequested stops
	/// FixedUpdate from sending twice, and _hasSessionToken turns true only after a session token
	/// arrives.
	/// </summary>
	bool _shouldRequestToken;
	bool _isTokenRequested;
	bool _hasSessionToken;

	bool _isPerformingChallenge;
	bool _isChallengeCreator;
	int _currentChallengeID;
	EnemyPlayer _currentChallengeEnemy;

	int _randomListController;
	/// <summary>
	/// Latched true by CheckMissionsCompletion and cleared only in setLevelUp, so LevelUp still
	/// advances even if mission statuses were reset in between.
	/// </summary>
	bool _havePassedLevel;

	[HideInInspector]
	public string _serverBaseUrl;

	[HideInInspector]
	public string _serverTemporarySessionUrl;
	[HideInInspector]
	public string _serverSessionUrl;
	[HideInInspector]
	public string _serverAddPlayerUrl;
	[HideInInspector]
	public string _serverPlayerResultsRequestUrl;
	[HideInInspector]
	public string _serverAddChallengeUrl;
	[HideInInspector]
	public string _serverAddRoundUrl;
	[HideInInspector]
	public string _serverGetChallengeHistoryUrl;
	[HideInInspector]
	public string _serverRemoveChallengeFromHistoryUrl;
	[HideInInspector]
	public string _serverGetChallengeByIdUrl;
	[HideInInspector]
	public string _serverPokeUrl;
	[HideInInspector]
	public string _serverGetRandomPlayer;
	[HideInInspector]
	public string _serverSeenAtUrl;

	//PLAYERPREFS
	string dateInitializedString;
	string rateDaysPassedString;
	string appLaunchesString;
	string rateLaunchesPassedString;
	string rateDistancePassedString;
	string rateShownString;

	public UniShare _uniShare;

	public int RandomListController
	{
		get{return _randomListController;}
		set{_randomListController = value;}
	}

	public string _androidKey = "YOUR_GOOGLE_PLAY_LICENSE_KEY";

	[SerializeField]
	private string _androidLeaderboardID = "YOUR_ANDROID_LEADERBOARD_ID";

	[SerializeField]
	private string _iosLeaderboardID = "high_scores";

	private bool _isNotificationsOn = true;

	private ServerManager _serverManager = new ServerManager();

	[HideInInspector]
	public string _serverkey = "YOUR_SERVER_KEY";
	[HideInInspector]
	public string _serverSecret = "YOUR_SERVER_SECRET";

	public string _buildVersion = "1.4.5";

	// Singleton pattern
	public static GameManager Instance
	{
		get
		{
			// If no instance exists yet, a new bare GameObject is created; its Awake runs inside
			// AddComponent, and its inspector lists start out empty.
			if(_instance == null)
			{
				GameObject managerObject = new GameObject ("GameManager");
				_instance = managerObject.AddComponent<GameManager>(); 
			}      
			return _instance;

		}
	}

	public bool IsFirstRun
	{
		get{return _isFirstRun;}

		set{_isFirstRun = value;}
	}

	public GameObject CurrentSurferPrefab
	{
		get
		{
			// Returns null when the chosen surfer's asset has not been added yet.
			return _surfersList[_goSurfSave.CurrentSurferIndex]; 		
		}
	}

	public string AndroidLeaderboardID
	{
		get{return _androidLeaderboardID;}
	}

	public string IOSLeaderboardID
	{
		get{return _iosLeaderboardID;}
	}

	public MissionGroup CurrentMissionGroup
	{
		get{return _currentMissionGroup;}
	}

	public int SessionCoins
	{
		get{return _sessionCoins;}

		set{_sessionCoins = value;}
	}

	public List<MissionGroup> MissionGroups
	{
		get{return _missionsGroups;}
	}

	public int LastDeathPosition
	{
		get{return _lastDeathPosition;}

		set{_lastDeathPosition = value;}
	}

	public bool GameServicesAuthenticated
	{
		get{return _gameServicesAuthenticated;}
	}

	public int CurrentMissionIndex
	{
		get{return _currentMissionIndex;}
	}

	public SurfMission CurrentMission
	{
		get{return _currentMission;}

		set{_currentMission = value;}
	}

	public int LvlCompletedMissions
	{
		get{return _lvlCompletedMissions;}
	}

	public SurferController CurrentSurfer
	{
		get{return _currentSurfer;}

		set{_currentSurfer = value;}
	}

	public bool ShouldShowGift
	{
		get{return _shouldShowGift;}

		set{_shouldShowGift = value;}
	}

	public bool IsOnline
	{
		get{return _isOnline;}
	}

	public bool IsSharkScreenShown
	{
		get{return _isSharkScreenShown;}

		set{_isSharkScreenShown = value;}
	}

	public bool IsInSharkMode
	{
		get{return _isInSharkMode;}

		set{_isInSharkMode = value;}
	}

	public SaveGame GoSurfSave
	{
		get{return _goSurfSave;}
	}

	public string CurrentSessionToken
	{
		get{return _currentSessionToken;}
	}

	public bool ShouldRequestToken
	{
		set{_shouldRequestToken = value;}
		get{return _shouldRequestToken;}
	}

	public bool HasSessionToken
	{
		get{return _hasSessionToken;}
	}

	public bool IsPerformingChallenge
	{
		set{_isPerformingChallenge = value;}
		get{return _isPerformingChallenge;}
	}

	public int CurrentChallengeID
	{
		set{_currentChallengeID = value;}
		get{return _currentChallengeID;}
	}

	public bool IsChallengeCreator
	{
		set{_isChallengeCreator = value;}
		get{return _isChallengeCreator;}
	}

	public EnemyPlayer CurrentChallengeEnemy
	{
		set{_currentChallengeEnemy = value;}
		get{return _currentChallengeEnemy;}
	}

	/*
	 * ============ EVENT FUNCTIONS START =============
	 */

	void OnLevelWasLoaded(int levelIndex)
	{
		// Scene indices 2 and 3 both lead to a reload of the "game" scene with unused assets
		// freed; index 3 also opens the multiplayer panel afterwards.
		if (levelIndex == 2) 
		{
			SceneManager.UnloadScene("game");
			Resources.UnloadUnusedAssets();
			SceneManager.LoadScene("game");
		}
		else if (levelIndex == 3)
		{
			// The coroutine runs on this persistent object, so it outlives the unload and reload
			// that follow; the delay lets the reloaded scene set CurrentSurfer before the panel is
			// reached.
			StartCoroutine(ActiveMultiplayer(1.2f));
			SceneManager.UnloadScene("game");
			Resources.UnloadUnusedAssets();
			SceneManager.LoadScene("game");
		}
	}

	/// <summary>
	/// Opens the multiplayer panel after waitTime seconds; it throws if CurrentSurfer has not been
	/// set by then.
	/// </summary>
	IEnumerator ActiveMultiplayer(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		Instance.CurrentSurfer._uiController._multiplayerPanel.SetActive(true);
	}

	void Awake () 
	{
		// The object survives scene loads; a later duplicate destroys its own GameObject, so only
		// the first instance stays.
		DontDestroyOnLoad (this);
		if (_instance == null)
		{
			_instance = this;
		}
		else if (_instance != this) 
		{
			Destroy (this.gameObject);
		}

		_isFirstRun = true;
		// Runs on every Awake, including in a duplicate that is about to be destroyed.
		IAP.init (_androidKey);
	}
	
	void Start() 
	{
		//Load local data
		if(SaveGameSystem.DoesSaveGameExist("data"))
		{
			// The save's PlayerLevel picks the mission group, and the stored mission statuses are
			// expected to line up with that group's missions.
			_goSurfSave = SaveGameSystem.LoadGame("data", true);
			_currentMissionGroup = _missionsGroups[_goSurfSave.PlayerLevel];
			Debug.Log("Local data loaded!");
		}
		else
		{
			_goSurfSave = new SaveGame();

			// A new save starts with one false status per mission in the group for its starting
			// level.
			_goSurfSave.CurrentMissionsStatuses = new List<bool>();
			_currentMissionGroup = _missionsGroups[_goSurfSave.PlayerLevel];
			foreach(SurfMission mission in CurrentMissionGroup._missions)
			{
				_goSurfSave.CurrentMissionsStatuses.Add(false);
			}
			//LOAD PLAYERPREFS DATA (Update V1.0 to V2.0)
			LoadPlayerPrefsSave();
			// Saving right away means the next launch loads the file, so the PlayerPrefs migration
			// runs only once; the migration also deletes all PlayerPrefs.
			SaveGame();
		}

		dateInitializedString = "DATE_INITIALIZED" + _buildVersion;
		rateDaysPassedString = "RATE_DAYS_PASSED" + _buildVersion;
		appLaunchesString = "APP_LAUNCHES" + _buildVersion;
		rateLaunchesPassedString = "RATE_LAUNCHES_PASSED" + _buildVersion;
		rateDistancePassedString = "RATE_DISTANCE_PASSED" + _buildVersion;
		rateShownString = "RATE_SHOWN" + _buildVersion;

		//RATE
		if(!_goSurfSave.IsRateShown)
		{
			// Rating conditions are counted only until the prompt has been shown.
			CheckRateDays();
			CheckRateLaunches();
		}

		//GIFT CHECK
		_isOnline = false;
		// Start clears _isOnline just before this call, so gift logic below runs only if this
		// launch's NTP request succeeded.
		_launchRealDate = GetNetworkUtcTime();

		if(_isOnline)
		{
			// An existing gift date is compared with the network clock; with no date yet, the
			// first online launch schedules the gift instead of showing it.
			if(_goSurfSave.GiftDate != DateTime.MinValue)
			{
				if(GetUtcNow() >= _goSurfSave.GiftDate)
				{
					_shouldShowGift = true;	
				}
				else
				{
					_shouldShowGift = false;
				}
			}
			else
			{
				_shouldShowGift = false;
				// The int overload of Random.Range excludes its maximum, so the gift comes 6 to 23
				// whole hours after this launch's network time; for example, 12:00 plus 9 gives
				// 21:00 UTC.
				int randomTime = UnityEngine.Random.Range(6,24);
				_goSurfSave.GiftDate = _launchRealDate.AddHours(randomTime);
				SaveGame();
			}
		}
		else
		{
			_shouldShowGift = false;
		}

		//GIFT WEIGHTS
		_giftWeightsList = new List<float>();
		_giftWeightTotal = 0;

		float weight = 0;

		// Weight for index i is ((i-20)/2)^2, so index 0 weighs 100 and index 18 weighs 1; the 19
		// weights add up to 717.25, which makes index 0 about 13.9% likely and index 18 about
		// 0.14%.
		for(int i=0; i<19;i++)
		{	
			weight = Mathf.Pow((i-20f)/2f , 2f);
			_giftWeightsList.Add(weight);
		}

		foreach(float tempWeight in _giftWeightsList)
		{
			_giftWeightTotal += tempWeight;
		}

		//NOTIFICATION
		_isNotificationsOn = _goSurfSave.IsNotificationsOn;
		if(_isNotificationsOn)
		{
			// The handler is attached before Initialize so a token delivered during initialization
			// is not missed.
			Manager.Instance.OnSendRegistrationId += DidFinishRegisterForRemoteNotificationEvent;
			Manager.Instance.Initialize(false);
		}

		//GAMESERVICES AUTHENTICATION
		Social.localUser.Authenticate ((bool success) => {
			if (success) 
			{
				Debug.Log ("==iOS GC authenticate OK");
				// On success the save also records that game services are on; a failure changes
				// nothing.
				_gameServicesAuthenticated = true;
				_goSurfSave.IsGameservicesOn = true;
				SaveGame();
			}
			else 
			{
				Debug.Log ("==iOS GC authenticate Failed");
			}
		});

		_isSharkScreenShown = false;
		_isInSharkMode = false;

		//GENERAL INITIALIZATION

		AppsFlyer.setAppID("YOUR_APPSFLYER_APP_ID");
		Debug.Log("FB.Init()");
		// The two callbacks only log; login state is polled later in FixedUpdate.
		FB.Init(OnFacebookInitComplete, OnHideUnity);
		// Runs last in Start because CheckVersion reads the loaded save's build version and server
		// URL.
		CheckVersion();
		// Last in Start: a provider's Init may throw on the profile's gender or birthday.
		AnalyticManager.Instance.Init(_goSurfSave);
	}

	void DidFinishRegisterForRemoteNotificationEvent(string provider, string deviceToken)
	{
		Debug.Log("Device Push Token : " + deviceToken);
		// The stored push token is sent later as PlatformToken when the player is registered with
		// the server.
		_goSurfSave.DevicePushToken = deviceToken;
		SaveGame();
	}

	void FixedUpdate ()
	{
		// Polling needs a Facebook login and an outside request. A save without a DeviceID takes
		// the registration path (temporary token, add player, UUID, session token); otherwise the
		// stored UUID goes straight to the session request.
		if(FB.IsLoggedIn && !_isTokenRequested && _shouldRequestToken)
		{
			if(_goSurfSave.DeviceID == string.Empty)
			{
				TemporaryTokenRequest();
			}
			else
			{
				TokenRequest();
			}
			// Set at once so later fixed steps don't start a second request while this one is in
			// flight; the failure branches clear it again.
			_isTokenRequested = true;
		}
	}

	void TemporaryTokenRequest ()
	{
		// The temporary token is requested with the server key and secret and is used only to
		// authorize the add-player call.
		WWWForm form = new WWWForm();
		form.AddField("Key", _serverkey);
		form.AddField("Secret", _serverSecret);

		WWW temporaryTokenRequestWWW = new WWW(_serverTemporarySessionUrl, form);
		StartCoroutine(WaitForTemporaryTokenRequest(temporaryTokenRequestWWW));
	}

	IEnumerator WaitForTemporaryTokenRequest(WWW www)
	{
		// Yielding the WWW suspends the coroutine until the request finishes, with or without an
		// error.
		yield return www;

		if(www.error == null)
		{
			var dict = www.text.dictionaryFromJson();
			string responseMessage = dict["ResponseMessage"] as string;

			if(responseMessage == "SUCCESS")
			{
				Debug.Log("TemporaryTokenRequest Ok!");

				// On success the temporary token becomes the current token, and registration
				// continues with AddUserRequest.
				_currentSessionToken = dict["Token"] as string;
				AddUserRequest();
			}
			else
			{
				Debug.Log("ResponseMessage - " + responseMessage);
				CurrentSurfer._uiController.ShowNetworkError();
				// Both flags are cleared, so nothing retries until a caller sets
				// ShouldRequestToken again.
				_isTokenRequested = false;
				_shouldRequestToken = false;
			}
		}
		else
		{
			Debug.Log("WWW Error: " + www.error);
			CurrentSurfer._uiController.ShowNetworkError();
			_isTokenRequested = false;
			_shouldRequestToken = false;
		}
	}

	void TokenRequest ()
	{
		WWWForm form = new WWWForm();
		// The session request sends only the UUID that the server returned when the player was
		// added.
		form.AddField("UUID", _goSurfSave.UUID);
		WWW tokenRequestWWW = new WWW(_serverSessionUrl, form);

		StartCoroutine(WaitForTokenRequest(tokenRequestWWW));
	}

	IEnumerator WaitForTokenRequest(WWW www)
	{
		yield return www;

		if(www.error == null)
		{
			var dict = www.text.dictionaryFromJson();
			string responseMessage = dict["ResponseMessage"] as string;

			if(responseMessage == "SUCCESS")
			{
				Debug.Log("TokenRequest Ok!");

				_currentSessionToken = dict["Token"] as string;
				// Only this path sets _hasSessionToken; the temporary token never does.
				_hasSessionToken = true;
			}
			else
			{
				Debug.Log("ResponseMessage - " + responseMessage);
				CurrentSurfer._uiController.ShowNetworkError();
				_isTokenRequested = false;
				_shouldRequestToken = false;
			}
		}
		else
		{
			Debug.Log("WWW Error: " + www.error);
			CurrentSurfer._uiController.ShowNetworkError();
			_isTokenRequested = false;
			_shouldRequestToken = false;
		}
	}

	void AddUserRequest ()
	{
		Debug.Log("Add User");
		// The device identifier is stored and saved before the request is sent, so a later launch
		// takes the TokenRequest path in FixedUpdate; a failed request clears it again.
		_goSurfSave.DeviceID = SystemInfo.deviceUniqueIdentifier;
		SaveGame();

		// facebook info
		//__________________________________________________________________
		WWWForm form = new WWWForm();
		form.AddField("Level", _goSurfSave.PlayerLevel);
		form.AddField("Alias", _goSurfSave.UserName);
		form.AddField("Email", _goSurfSave.UserEmail);
		form.AddField("Gender", _goSurfSave.UserGender);
		form.AddField("City", _goSurfSave.UserCity);
		form.AddField("Country", _goSurfSave.UserCountry);
		form.AddField("DateOfBirth", _goSurfSave.UserBirthday);
		form.AddField("UniqueID", _goSurfSave.DeviceID);
		form.AddField("FacebookID", _goSurfSave.UserFacebookID);
		form.AddField("OS", "android");
		form.AddField("Language", _goSurfSave.UserLocale);

		if(Social.localUser.authenticated)
		{
			form.AddField("PlatformID", Social.localUser.id);
		}

		form.AddField("PlatformToken", _goSurfSave.DevicePushToken);

		byte[] data = form.data;
		Dictionary<string, string> headers = form.headers;
		// The temporary session token travels in a custom header, so form.data and form.headers
		// are used to build the POST by hand.
		headers["GoSurfTokenAPI"] = _currentSessionToken;
		WWW addUserRequestWWW = new WWW(_serverAddPlayerUrl, data, headers);

		StartCoroutine(WaitForAddUserRequest(addUserRequestWWW));
	}

	IEnumerator WaitForAddUserRequest(WWW www)
	{
		yield return www;

		if(www.error == null)
		{
			var dict = www.text.dictionaryFromJson();
			string responseMessage = dict["ResponseMessage"] as string;

			if(responseMessage == "SUCCESS")
			{
				Debug.Log("AddUserRequest Ok!");

				// The UUID the server returned is saved before the session token request that
				// needs it.
				_goSurfSave.UUID = dict["UUID"] as string;
				SaveGame();
				TokenRequest();
			}
			else
			{
				Debug.Log("ResponseMessage - " + responseMessage);
				CurrentSurfer._uiController.ShowNetworkError();
				_goSurfSave.DeviceID = string.Empty;
				SaveGame();
				_isTokenRequested = false;
				_shouldRequestToken = false;
			}
		}
		else
		{
			Debug.Log("WWW Error: " + www.error);
			CurrentSurfer._uiController.ShowNetworkError();
			_goSurfSave.DeviceID = string.Empty;
			SaveGame();
			_isTokenRequested = false;
			_shouldRequestToken = false;
		}
	}

	private void OnFacebookInitComplete()
	{
		Debug.Log(String.Format("OnInitCompleteCalled IsLoggedIn='{0}' IsInitialized='{1}'", FB.IsLoggedIn, FB.IsInitialized));

		// Only logs; the access token is not stored here.
		if (AccessToken.CurrentAccessToken != null)
		{
			Debug.Log(AccessToken.CurrentAccessToken.ToString());
		}
	}

	private void OnHideUnity(bool isGameShown)
	{
		Debug.Log("Is game shown: " + isGameShown);
	}

	/*
	 * ============ EVENT FUNCTIONS END =============
	 */

	//RESET SAVE GAME DATA
	public void ResetSave()
	{
		// Replaces the whole save with defaults, sets the mission group from the default
		// PlayerLevel and writes the save to disk.
		_goSurfSave = new SaveGame();

		_goSurfSave.CurrentMissionsStatuses = new List<bool>();
		_currentMissionGroup = _missionsGroups[_goSurfSave.PlayerLevel];
		for(int i=0; i<CurrentMissionGroup._missions.Count; i++)
		{
			_goSurfSave.CurrentMissionsStatuses.Add(false);
		}
		TutorialManager.Instance.Reset();
		Instance.SaveGame();
	}

	//RESET MISSION COMPLETED IN LEVEL
	public void ResetLevel ()
	{		
		// Unlike ResetSave, this keeps all progress and only clears the mission statuses for the
		// current level.
		_goSurfSave.CurrentMissionsStatuses = new List<bool>();
		_currentMissionGroup = _missionsGroups[_goSurfSave.PlayerLevel];
		for(int i=0; i<CurrentMissionGroup._missions.Count; i++)
		{
			_goSurfSave.CurrentMissionsStatuses.Add(false);
		}
		Instance.SaveGame();
	}

	void LoadPlayerPrefsSave()
	{
		// Copies each legacy PlayerPrefs key that exists into the new save and leaves defaults for
		// the rest, then deletes all PlayerPrefs at the end. Power-up and tutorial flags count as
		// true when their key is present, whatever its value.
		if(PlayerPrefs.HasKey(giftDateString))
		{
			_goSurfSave.GiftDate = Convert.ToDateTime(PlayerPrefs.GetString (giftDateString));
		}

		//UPGRADES LEVELS
		if(PlayerPrefs.HasKey(currencyAmountString))
		{
			_goSurfSave.CurrencyAmount = PlayerPrefs.GetInt(currencyAmountString);
		}
		if(PlayerPrefs.HasKey(pipeUpgradeLevelString))
		{
			_goSurfSave.PipeUpgradeLevel = PlayerPrefs.GetInt(pipeUpgradeLevelString);
		}
		if(PlayerPrefs.HasKey(cutbackUpgradeLevelString))
		{
			_goSurfSave.CutbackUpgradeLevel = PlayerPrefs.GetInt(cutbackUpgradeLevelString);
		}
		if(PlayerPrefs.HasKey(invincibleUpgradeLevelString))
		{
			_goSurfSave.InvincibleUpgradeLevel = PlayerPrefs.GetInt(invincibleUpgradeLevelString);
		}
		if(PlayerPrefs.HasKey(backflipUpgradeLevelString))
		{
			_goSurfSave.BackflipUpgradeLevel = PlayerPrefs.GetInt(backflipUpgradeLevelString);
		}
		if(PlayerPrefs.HasKey(supermanUpgradeLevelString))
		{
			_goSurfSave.SupermanUpgradeLevel = PlayerPrefs.GetInt(supermanUpgradeLevelString);
		}
		if(PlayerPrefs.HasKey(magneticUpgradeLevelString))
		{
			_goSurfSave.MagneticUpgradeLevel = PlayerPrefs.GetInt(magneticUpgradeLevelString);
		}

		//POWERUPS
		if(PlayerPrefs.HasKey(hasQuadsString))
		{
			_goSurfSave.HasQuads = true;
		}
		if(PlayerPrefs.HasKey(hasWaxString))
		{
			_goSurfSave.HasWax = true;
		}
		if(PlayerPrefs.HasKey(hasDoubleCoinString))
		{
			_goSurfSave.HasDoubleCoin = true;
		}

		//PLAYER
		if(PlayerPrefs.HasKey(currentSurferIndexString))
		{
			_goSurfSave.CurrentSurferIndex = PlayerPrefs.GetInt(currentSurferIndexString);
		}
		if(PlayerPrefs.HasKey(playerLevelString))
		{
			_goSurfSave.PlayerLevel = PlayerPrefs.GetInt(playerLevelString);
		}
		if(PlayerPrefs.HasKey(lifetimeTravelledDistanceString))
		{
			_goSurfSave.LifetimeTravelledDistance = PlayerPrefs.GetInt(lifetimeTravelledDistanceString);
		}
		if(PlayerPrefs.HasKey(lifetimeCoinsString))
		{
			_goSurfSave.LifetimeCoins = PlayerPrefs.GetInt(lifetimeCoinsString);
		}

		//MISSIONS

		_currentMissionGroup = _missionsGroups[_goSurfSave.PlayerLevel];
		// The status list is rebuilt after PlayerLevel is migrated, because the level can change
		// which group, and how many missions, apply.
		_goSurfSave.CurrentMissionsStatuses.Clear();
		foreach(SurfMission mission in CurrentMissionGroup._missions)
		{
			_goSurfSave.CurrentMissionsStatuses.Add(false);
		}

		//MISSIONS
		for(int i=0; i<_currentMissionGroup._missions.Count; i++)
		{
			// Legacy mission completion was stored as a MISSION_ key per index; only the presence
			// of the key matters.
			if(PlayerPrefs.HasKey("MISSION_"+i))
			{
				_goSurfSave.CurrentMissionsStatuses[i] = true;
			}
		}

		//NOTIFICATIONS
		if(PlayerPrefs.HasKey(shouldShowNewCharacterNotificationString))
		{
			// Legacy booleans were stored as ints: 0 means false, and any other value means true.
			_goSurfSave.ShouldShowNewCharacterNotification = PlayerPrefs.GetInt(shouldShowNewCharacterNotificationString) == 0 ? false : true;
		}

		//SETTINGS
		if(PlayerPrefs.HasKey("LONGEST_RUN"))
		{
			_goSurfSave.LongestRun = PlayerPrefs.GetInt("LONGEST_RUN");
		}
		if(PlayerPrefs.HasKey("SETTINGS_BGM"))
		{
			_goSurfSave.IsBgmOn = PlayerPrefs.GetInt("SETTINGS_BGM") == 0 ? false : true;
		}
		if(PlayerPrefs.HasKey("SETTINGS_SFX"))
		{
			_goSurfSave.IsSfxOn = PlayerPrefs.GetInt("SETTINGS_SFX") == 0 ? false : true;
		}
		if(PlayerPrefs.HasKey("SETTINGS_GAMESERVICES"))
		{
			_goSurfSave.IsGameservicesOn = PlayerPrefs.GetInt("SETTINGS_GAMESERVICES") == 0 ? false : true;
		}
		else
		{
			// Game services count as off unless the legacy setting says otherwise; a later
			// successful login in Start turns them on.
			_goSurfSave.IsGameservicesOn = false;
		}
		if(PlayerPrefs.HasKey("SETTINGS_NOTIFICATIONS"))
		{
			_goSurfSave.IsNotificationsOn = PlayerPrefs.GetInt("SETTINGS_NOTIFICATIONS") == 0 ? false : true;
		}
		if(PlayerPrefs.HasKey(settingsReplayString))
		{
			_goSurfSave.IsReplayOn = PlayerPrefs.GetInt(settingsReplayString) == 0 ? false : true;
		}
		if(PlayerPrefs.HasKey(settingsIsControlInvertedString))
		{
			_goSurfSave.IsControlInverted = PlayerPrefs.GetInt(settingsIsControlInvertedString) == 0 ? false : true;
		}

		//TUTORIAL
		if(PlayerPrefs.HasKey("BASIC_TUTORIAL_FINISHED"))
		{
			_goSurfSave.IsBasicTutorialFinished = true;
		}
		if(PlayerPrefs.HasKey("ITEM_SEQUENCE_TUTORIAL_STARTED"))
		{
			_goSurfSave.IsItemSequenceTutorialStarted = true;
		}
		if(PlayerPrefs.HasKey("ITEM_SEQUENCE_TUTORIAL_FINISHED"))
		{
			_goSurfSave.IsItemSequenceTutorialFinished = true;
		}
		if(PlayerPrefs.HasKey("ITEM_SEQUENCE_GUIDED_TUTORIAL_FINISHED"))
		{
			_goSurfSave.IsItemSequenceGuidedTutorialFinished = true;
		}
		if(PlayerPrefs.HasKey("FINAL_TUTORIAL_FINISHED"))
		{
			_goSurfSave.IsFinalTutorialFinished = true;
		}
		if(PlayerPrefs.HasKey("DEATH_TUTORIAL_FINISHED"))
		{
			_goSurfSave.IsDeathTutorialFinished = true;
		}
		if(PlayerPrefs.HasKey("DEATH_TUTORIAL_BY_OBSTACLE"))
		{
			_goSurfSave.IsDeathTutorialByObstacleFinished = true;
		}

		//DELETE EVERYTHING
		PlayerPrefs.DeleteAll();
	}

	public void SaveGame ()
	{
		// Every change to the save calls this, and it writes the whole object under the "data"
		// name used by Start.
		SaveGameSystem.SaveGame(_goSurfSave, "data", true);
	}

	//RANDOM FUNCTIONS

	public int RandomWeightedGiftIndex ()
	{
		// Draws a point between 0 and the weight total and walks the cumulative sums. For example,
		// with weights 100, 90.25, 81 and so on, a draw of 150 passes 100 and stops at 190.25,
		// giving index 1.
		int index = 0;
		float cumulativeWeight = 0; 
		float rand = UnityEngine.Random.Range(0, _giftWeightTotal);

		for(index=0;index<_giftWeightsList.Count;index++)
		{
			cumulativeWeight += _giftWeightsList[index];
			// The first cumulative sum that reaches the draw picks the index, so heavier early
			// weights cover wider ranges.
			if(cumulativeWeight >= rand)
			{
				break;
			}
		}

		// Returns a value from 0 to 18 when the loop breaks, and the list count if it never does.
		return index; 
	}

	public int GetRandomGift ()
	{
		// The weighted index picks a prize, so early entries in _giftPrizesList come up most
		// often.
		return _giftPrizesList[RandomWeightedGiftIndex()];
	}

	//SPECIAL OPPORTINITY
	public void CheckGiftTime ()
	{
		// Called while the game runs to turn the gift on, and show its screen, once the network clock
		// reaches the saved gift date; offline, or with no date yet, the flag is left as it is.
		if(_isOnline && _goSurfSave.GiftDate != DateTime.MinValue)
		{
			if(GetUtcNow() >= _goSurfSave.GiftDate)
			{
				_shouldShowGift = true;	
				CurrentSurfer._uiController.ShowGiftScreen();
			}
			else
			{
				_shouldShowGift = false;
			}
		}
	}

	//RATE
	public void RateDistanceCompleted ()
	{
		// These two flags are only recorded and saved here; the prompt's decision reads them
		// elsewhere.
		_goSurfSave.RateDistancePassed = true;
		SaveGame();
	}

	public void RateShownCompleted()
	{
		_goSurfSave.IsRateShown = true;
		SaveGame();
	}

	void CheckRateDays()
	{
		if(!_goSurfSave.RateDaysPassed)
		{
			// Uses the local clock. For example, a save initialized on the 1st counts as passed
			// from the 4th at the same time of day.
			TimeSpan dateDifference = DateTime.Now.Subtract(_goSurfSave.DateInitialized);

			if(dateDifference.TotalDays >= 3)
			{
				_goSurfSave.RateDaysPassed = true;
				SaveGame();
			}
		}
	}

	void CheckRateLaunches()
	{
		if(!_goSurfSave.RateLaunchesPassed)
		{
			// Launches are counted only until the threshold is met, so the third counted launch
			// sets the flag and counting stops.
			_goSurfSave.AppLaunches++;

			if(_goSurfSave.AppLaunches >= 3)
			{
				_goSurfSave.RateLaunchesPassed = true;
			}

			SaveGame();
		}
	}

	public void SetNotifications(bool active)
	{
		// Read only in Start, so a change takes effect on the next launch.
		_isNotificationsOn = active;
	}

	//UPGRADES
	public void AddCoin(int amount)
	{
		// With the double-coin power-up the doubled amount goes into currency and lifetime coins;
		// for example, 5 picked up adds 10 to both.
		if(_goSurfSave.HasDoubleCoin)
		{
			amount *= 2;
		}

		_goSurfSave.CurrencyAmount += amount;
		_goSurfSave.LifetimeCoins += amount;

		int lenght = _currentMissionGroup._missions.Count;
		for(int i=0; i<lenght; i++)
		{
			SurfMission currentMission = _currentMissionGroup._missions [i];
			// SessionCoins grows by the amount once when any SessionCoins mission in the current
			// group qualifies, however many do.
			if(currentMission != null && currentMission._type == SurfMission.MissionType.SessionCoins)
			{
				if(!currentMission._hasDayTimeLimit)
				{
					if(!currentMission._hasSurferLimit || currentMission._surferIndex == _goSurfSave.CurrentSurferIndex)
					{
						SessionCoins += amount;
						break;
					}
				}
				else
				{
					// The time window excludes both ends: a mission limited to 0.2 to 0.5 counts
					// coins only when TimePosition is strictly between them.
					if(DayNightManager.Instance.TimePosition > currentMission._limitStart && DayNightManager.Instance.TimePosition < currentMission._limitEnd)
					{
						if(!currentMission._hasSurferLimit || currentMission._surferIndex == _goSurfSave.CurrentSurferIndex)
						{
							SessionCoins += amount;
							break;
						}
					}
				}
			}
		}

		// Saves after every pickup.
		SaveGame();
	}

	public void RemoveCoin(int amount)
	{
		// Takes the full amount with no lower bound checked here, then saves.
		_goSurfSave.CurrencyAmount -= amount;
		GameManager.Instance.SaveGame();
	}

	public void AddPipeUpgrade()
	{
		// Each upgrade raises its level by one, saves, and logs a Flurry event named with the new
		// level, such as BUY_PIPE_LVL_3.
		_goSurfSave.PipeUpgradeLevel ++;
		SaveGame();

		MonoSingleton<Flurry>.Instance.LogEvent("BUY_PIPE_LVL_"+_goSurfSave.PipeUpgradeLevel.ToString());
	}

	public void Add360Upgrade()
	{
		_goSurfSave.InvincibleUpgradeLevel ++;
		SaveGame();

		MonoSingleton<Flurry>.Instance.LogEvent("BUY_INVINCIBLE_LVL_"+_goSurfSave.InvincibleUpgradeLevel.ToString());
	}

	public void AddCutbackUpgrade()
	{
		_goSurfSave.CutbackUpgradeLevel ++;
		SaveGame();

		MonoSingleton<Flurry>.Instance.LogEvent("BUY_CUTBACK_LVL_"+_goSurfSave.CutbackUpgradeLevel.ToString());
	}

	public void AddBackflipUpgrade()
	{
		_goSurfSave.BackflipUpgradeLevel ++;
		SaveGame();

		MonoSingleton<Flurry>.Instance.LogEvent("BUY_BACKFLIP_LVL_"+_goSurfSave.BackflipUpgradeLevel.ToString());
	}

	public void AddSupermanUpgrade()
	{
		_goSurfSave.SupermanUpgradeLevel ++;
		SaveGame();

		MonoSingleton<Flurry>.Instance.LogEvent("BUY_SUPERMAN_LVL_"+_goSurfSave.SupermanUpgradeLevel.ToString());
	}

	public void AddMagneticUpgrade()
	{
		_goSurfSave.MagneticUpgradeLevel ++;
		SaveGame();

		MonoSingleton<Flurry>.Instance.LogEvent("BUY_MAGNETIC_LVL_"+_goSurfSave.MagneticUpgradeLevel.ToString());
	}

	//POWERUPS
	public void BuyQuads()
	{
		// Power-ups are single flags: buying sets one and spending clears it, each followed by a
		// save.
		_goSurfSave.HasQuads = true;
		SaveGame();
	}

	public void SpendQuads()
	{
		_goSurfSave.HasQuads = false;
		SaveGame();
	}

	public void BuyWax()
	{
		_goSurfSave.HasWax = true;
		SaveGame();
	}

	public void SpendWax()
	{
		_goSurfSave.HasWax = false;
		SaveGame();
	}

	public void BuyDoubleCoin()
	{
		_goSurfSave.HasDoubleCoin = true;
		SaveGame();
	}

	//"PLAYER"
	public void ChangeCurrentSurfer (int index)
	{
		// The index is stored as given; CurrentSurferPrefab later reads _surfersList at this
		// index.
		_goSurfSave.CurrentSurferIndex = index;
		SaveGame();
	}

	//MISSION
	public void SelectRandomMission()
	{
		// Collects the indices of missions not yet completed and picks one of them evenly; at
		// least one mission must still be open.
		List<int> aviableMissions = new List<int>();

		for(int i=0; i<_goSurfSave.CurrentMissionsStatuses.Count; i++)
		{
			if(!_goSurfSave.CurrentMissionsStatuses[i])
			{
				aviableMissions.Add(i);
			}
		}

		// The int overload of Random.Range excludes its maximum, so any open index can be picked;
		// with open indices 1 and 4, a roll of 1 selects mission 4.
		_currentMissionIndex = aviableMissions[UnityEngine.Random.Range(0, aviableMissions.Count)];
		_currentMission = _currentMissionGroup._missions[_currentMissionIndex];

		// The count of completed missions in this level; for example, 5 statuses with 2 still open
		// gives 3.
		_lvlCompletedMissions = _goSurfSave.CurrentMissionsStatuses.Count - aviableMissions.Count;
	}

	public void CompleteMission(SurfMission mission)
	{
		MonoSingleton<Flurry>.Instance.LogEvent(mission.ToString());

		// Every slot whose mission equals the argument is marked done and saved, so the same
		// mission listed twice is completed twice.
		for(int i=0; i<_currentMissionGroup._missions.Count; i++)
		{
			if(_currentMissionGroup._missions[i] == mission)
			{
				_goSurfSave.CurrentMissionsStatuses[i] = true;

				SaveGame();
			}
		}
	}

	public bool CheckMissionsCompletion()
	{
		// Returns true only when every status is true and the group has at least one mission; a
		// true result also latches _havePassedLevel for LevelUp.
		bool isCompleteMission = true;

		foreach(bool missionCheck in _goSurfSave.CurrentMissionsStatuses)
		{
			if(!missionCheck)
			{
				isCompleteMission = false;
			}
		}

		if(isCompleteMission && CurrentMissionGroup._missions.Count > 0)
		{
			_havePassedLevel = true;
			return isCompleteMission;
		}

		return false;
	}

	public void LevelUp(bool hack = false)
	{
		// With hack set, the level advances with no mission check.
		if(hack)
		{
			setLevelUp();
			return;
		}

		// An empty status list counts as complete here, so a level with no missions advances even
		// though CheckMissionsCompletion returns false for it.
		bool isCompleteMission = true;

		for(int i=0; i<_goSurfSave.CurrentMissionsStatuses.Count; i++)
		{
			if(!_goSurfSave.CurrentMissionsStatuses[i])
			{
				isCompleteMission = false;
			}
		}

		if(isCompleteMission)
		{
			setLevelUp();
			return;
		}

		// Honors an earlier positive CheckMissionsCompletion even if the statuses were reset
		// afterwards.
		if(_havePassedLevel)
		{
			setLevelUp();
		}
	}

	void setLevelUp()
	{
		// Clears the latch, moves to the next level's mission group and fills in one false status
		// per mission in it; _missionsGroups must hold a group for the new level.
		_havePassedLevel = false;
		_goSurfSave.CurrentMissionsStatuses.Clear();
		_goSurfSave.PlayerLevel ++;
		_currentMissionGroup = _missionsGroups[_goSurfSave.PlayerLevel];
		foreach(SurfMission mission in CurrentMissionGroup._missions)
		{
			_goSurfSave.CurrentMissionsStatuses.Add(false);
		}

		SaveGame();
	}

	public DateTime GetNetworkUtcTime()
	{
		const string ntpServer = "pool.ntp.org";

		// An NTP packet is 48 bytes, and the same buffer is reused to receive the reply.
		var ntpData = new byte[48];

		ntpData[0] = 0x1B; //LeapIndicator = 0 (no warning), VersionNum = 3 (IPv4 only), Mode = 3 (Client Mode)

		var addresses = new List<IPAddress> ();

		try
		{
			// The DNS lookup and the UDP exchange both block the calling thread; any exception
			// sends control to the catch block below.
			var ipHostEntries = Dns.GetHostEntry(ntpServer);
			var serverAddresses = ipHostEntries.AddressList;
			addresses.AddRange(serverAddresses);

			// The first resolved address is used with the standard NTP port, 123.
			var ipEndPoint = new IPEndPoint(addresses[0], 123);

			using var socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);

			// Connect the socket
			socket.Connect(ipEndPoint);
			// Set the timeout's to 2 seconds
			socket.ReceiveTimeout = 2000; // Time in milliseconds
			// Send the NTP request to the server
			socket.Send (ntpData);   
			// Get the NTP response
			socket.Receive (ntpData);
			// Close the socket
			socket.Close ();

			// Get the transmit timestamp seconds from the NTP packet data
			ulong intPart = ((ulong)ntpData [40] << 24) | ((ulong)ntpData [41] << 16) | ((ulong)ntpData [42] << 8) | (ulong)ntpData [43];
			// Bytes 40 to 47 hold the server's transmit timestamp: 32 bits of big-endian seconds
			// since 1900, then 32 bits of fraction of a second.
			ulong fractPart = ((ulong)ntpData [44] << 24) | ((ulong)ntpData [45] << 16) | ((ulong)ntpData [46] << 8) | (ulong) ntpData [47];
			// The fraction is scaled from units of 1/2^32 second to milliseconds; for example, a
			// fraction of 0x80000000 adds 500 ms.
			ulong milliseconds = (intPart * 1000) + ((fractPart * 1000) / 0x100000000L);

			// NTP counts from 1900-01-01, so adding the milliseconds to that date gives UTC.
			var networkDateTime = (new DateTime(1900, 1, 1) + TimeSpan.FromMilliseconds((long)milliseconds));
			_isOnline = true;

			return networkDateTime;
		} 
		catch(Exception ex)
		{
			Debug.Log(ex.Message);
			_isOnline = false;

			// On any failure the game counts as offline and gets DateTime.MinValue, which the gift
			// logic treats as no usable time.
			return DateTime.MinValue;
		}
	}

	public DateTime GetUtcNow()
	{
		if(_isOnline)
		{
			// Network time at launch plus the seconds since startup; for example, a 12:00:00
			// launch and Time.time of 90 give 12:01:30 UTC.
			return _launchRealDate.AddSeconds(Time.time);
		}

		return DateTime.MinValue;
	}

	public void AddSurferAsset(int index, GameObject surfer)
	{
		// Builds a new list the same length, keeping existing assets and putting the given surfer
		// in its slot only if that slot is empty; an index outside the list adds nothing.
		List<GameObject> tempSurfers = new List<GameObject>();

		for(int i=0; i<_surfersList.Count; i++)
		{
			if(i==index && !HasSurferAsset(i))
			{
				tempSurfers.Add(surfer);
			}
			else if(HasSurferAsset(i))
			{
				tempSurfers.Add(_surfersList[i]);
			}
			else
			{
				tempSurfers.Add(null);
			}
		}

		_surfersList = tempSurfers;
	}

	public bool HasSurferAsset(int index)
	{
		// Throws if index is outside _surfersList.
		return _surfersList[index] != null;
	}

	public bool ShowAdd
	{
		get
		{
			// No ads during a tutorial; the install date falls back to the save's creation date.
			if(TutorialManager.Instance.IsTutorialPlaying)
			{
				return false;
			}

			if(_goSurfSave.GetInstallDate() != null)
			{
				// Today's local midnight, converted to UTC, must be later than the install date
				// plus two days.
				if(DateTime.Now.Date.ToUniversalTime() > _goSurfSave.GetInstallDate().Value.AddDays(2))
				{
					var randomizer = new System.Random();

					// After that, about 40% of calls return true (NextDouble of at least 0.6),
					// with a new Random made on each call.
					return randomizer.NextDouble () >= 0.6;
				}
			}

			return false;
		}
	}

	private void CheckVersion()
	{
		// When the saved build version matches, the stored server URL is reused with no network
		// call.
		if(_goSurfSave.BuildVersion.Equals(_buildVersion))
		{
			BindURLs();
		}
		else
		{
			// Otherwise the base URL is fetched through ServerManager, and OnGetServerBaseURL runs
			// when it returns.
			StartCoroutine(_serverManager.ProxyURL(OnGetServerBaseURL));
		}
	}

	private void OnGetServerBaseURL()
	{
		// The version is recorded only when a base URL came back, so an empty result makes the
		// next launch fetch it again.
		if(!string.IsNullOrEmpty(_serverBaseUrl))
		{
			_goSurfSave.BuildVersion = _buildVersion;
		}

		// The URL is saved and bound even when empty, so endpoints are built from whatever the
		// proxy returned.
		_goSurfSave.ServerURL = _serverBaseUrl;
		SaveGame();
		BindURLs();
	}

	private void BindURLs()
	{
		// Every endpoint is the saved server URL plus a fixed API path, rebuilt whenever the base
		// URL is bound.
		_serverTemporarySessionUrl 	 		= string.Format("{0}/api/TemporarySession/Generate", _goSurfSave.ServerURL);
		_serverSessionUrl 			 		= string.Format("{0}/api/Session/Generate", _goSurfSave.ServerURL);
		_serverAddPlayerUrl 		 		= string.Format("{0}/api/Player/Add", _goSurfSave.ServerURL);
		_serverPlayerResultsRequestUrl 		= string.Format("{0}/api/Challenge/SummarizedResult", _goSurfSave.ServerURL);
		_serverAddChallengeUrl 		 		= string.Format("{0}/api/Challenge/Add", _goSurfSave.ServerURL);
		_serverAddRoundUrl 			 		= string.Format("{0}/api/Round/Add", _goSurfSave.ServerURL);
		_serverGetChallengeHistoryUrl 		= string.Format("{0}/api/Challenge/ChallengeHistory", _goSurfSave.ServerURL);
		_serverRemoveChallengeFromHistoryUrl= string.Format("{0}/api/Challenge/Cancel", _goSurfSave.ServerURL);
		// Ends with the query parameter name, so callers append the challenge ID to this string.
		_serverGetChallengeByIdUrl	 		= string.Format("{0}/api/Challenge/Get?challengeID=", _goSurfSave.ServerURL);
		_serverPokeUrl						= string.Format("{0}/api/Challenge/Poke", _goSurfSave.ServerURL);
		_serverGetRandomPlayer				= string.Format("{0}/api/Challenge/RandomPlayer", _goSurfSave.ServerURL);
		_serverSeenAtUrl					= string.Format("{0}/api/Challenge/SeenAt", _goSurfSave.ServerURL);
	}

	public void TakeScreenShot()
	{
		// Screen capture and sharing are both left to UniShare.
		_uniShare.TakeScreenshot();
	}

	public void ShareScreenShotUsingShareSheet()
	{
		// The share message reports the current run's distance and the surfer's longest run, both
		// in metres.
		string score = "I've surfed " + CurrentSurfer.TravelledDistance + "M on #GoSurf. My Hi Score is " + CurrentSurfer.LongestRun + "M. ALOHA!" + "\nhttp://www.wavegame.example";
		_uniShare.ShareScreenshot(score);
	}
}

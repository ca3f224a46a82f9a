/*
 * Runs the multiplayer screen. On enable it logs into Facebook if needed, copies the user's
 * profile into the save data and collects the friend list. Once the game manager holds a session
 * token, it asks the server for friends' scores and then the challenge history, and fills the
 * friends, my-turn and waiting grids. Work passes through SDK callbacks and coroutines in a fixed
 * chain: HandleUser, HandleFriends, a poll in Update, GetPlayerScoreRequest,
 * GetChallengeHistoryRequest, and finally PopulatePendingChallengesGrids, which hides the loading
 * overlay. A random challenge first fetches an opponent, then creates the challenge on the server
 * before the surfer starts play.
 */
using Facebook.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MultiplayerUiController : MonoBehaviour
{
    /// <summary>
    /// Parent for the random-opponent card plus one card per friend entry returned by the score
    /// request; OnEnable destroys its children when the screen is shown again.
    /// </summary>
    public GameObject _friendsGrid;
    public GameObject _friendCardPrefab;
    public GameObject _randomFriendCardPrefab;

    /// <summary>
    /// Holds cards for challenges that are not over and where the rival already has a non-zero
    /// score.
    /// </summary>
    public GameObject _myTurnGrid;
    public GameObject _playChallengeCard;

    /// <summary>
    /// Holds unfinished challenges still awaiting the rival and finished result cards;
    /// RemoveChallenge turns off its ContentSizeFitter while a card is being removed.
    /// </summary>
    public GameObject _waitingGrid;
    public GameObject _waitingChallengeCard;
    public GameObject _victoryChallengeCard;
    public GameObject _defeatChallengeCard;
    public GameObject _drawChallengeCard;

    /// <summary>
    /// Shown by OnEnable and by each new request, hidden by PopulatePendingChallengesGrids, by a
    /// successful random-player lookup, or by DisableLoadingOverlay.
    /// </summary>
    public GameObject _loadingOverlay;

    /// <summary>
    /// Filled from the score entry whose FacebookID is empty, which this code takes as the player's
    /// own record.
    /// </summary>
    public Text _playerVictoriesText;
    public Text _playerDefeatsText;

    /// <summary>
    /// Turned on when any my-turn challenge has SeenAt equal to DateTime.MinValue, the marker for
    /// never seen.
    /// </summary>
    public GameObject _myTurnNotification;
    /// <summary>
    /// Turned on when the waiting list holds a finished challenge; CheckWaitingNotification turns
    /// it off again.
    /// </summary>
    public GameObject _waitingNotification;

    /// <summary>
    /// Only DisableLoadingOverlay touches these, and only to hide them.
    /// </summary>
    public List<GameObject> _externalLoadingOverlays;
    /// <summary>
    /// Switched on shortly after enable by GoToNewChallenge.
    /// </summary>
    public Toggle _newButton;

    /// <summary>
    /// Temporary parent for the cards to the right of a removed card, so they can slide left
    /// together as one block.
    /// </summary>
    public Transform _cardsHolder;
    /// <summary>
    /// Filled by HandleFriends; its ids are posted with the score request.
    /// </summary>
    private List<FbUser> _friendsList;
    private List<Challenge> _myTurnChallengesList;
    private List<Challenge> _waitingChallengesList;
    /// <summary>
    /// Makes Update start the score and history chain only once per enable.
    /// </summary>
    private bool _populatedPendingChallenges;

    private bool _isCardsHolderScrolling;
    /// <summary>
    /// Unscaled frame time taken from realtimeSinceStartup, so the card slide does not depend on
    /// Time.timeScale.
    /// </summary>
    private float _realDeltaTime;
    private float _realTimeLastFrame;
    /// <summary>
    /// SmoothDamp's velocity, carried from frame to frame by ref.
    /// </summary>
    private float _currentVelocity;
    /// <summary>
    /// Target x of the cards holder, computed by RemoveChallenge.
    /// </summary>
    private float _desiredCardsHolderPosition;
    /// <summary>
    /// Set by HandleFriends on both success and error; Update waits for it before requesting
    /// scores.
    /// </summary>
    private bool _checkedFriends;
    /// <summary>
    /// The card passed to RemoveChallenge, destroyed once the slide ends.
    /// </summary>
    private GameObject _deletedCard;

    private bool _closingCard;
    /// <summary>
    /// Set by other code; CheckWaitingNotification always resets it to false.
    /// </summary>
    public bool ClosingCard
    {
        get { return _closingCard; }
        set { _closingCard = value; }
    }

    /// <summary>
    /// Resets friend and challenge state on every enable, so reopening the screen starts the whole
    /// login-to-grids chain again.
    /// </summary>
    private void OnEnable()
    {
        _checkedFriends = false;
        if (_friendsList == null)
        {
            _friendsList = new List<FbUser>();
        }
        else
        {
            _friendsList.Clear();

            // Destroy is deferred to the end of the frame, so childCount stays the same during the
            // loop and every index stays valid.
            for(int i = 0; i < _friendsGrid.transform.childCount; i++)
            {
                Destroy(_friendsGrid.transform.GetChild(i).gameObject);
            }
        }

        // Both branches end in HandleUser: after login, the callback issues the same profile
        // request that the logged-in branch issues directly.
        if (!FB.IsLoggedIn)
        {
            List<string> permissions = new List<string>();
            permissions.Add("public_profile");
            permissions.Add("email");
            permissions.Add("user_friends");
            FB.LogInWithReadPermissions(permissions, HandleFacebookLoginResult);
        }
        else
        {
            FB.API("/me?fields=id,name,email,gender,locale", HttpMethod.GET, HandleUser);
        }
        
        // Clearing the flag lets Update run the score and history requests again for this visit.
        _populatedPendingChallenges = false;
        ClearChallengeGrids();
        _loadingOverlay.SetActive(true);
        // The new-challenge tab is selected 0.1 seconds later through Invoke by name, so
        // GoToNewChallenge must keep its name.
        Invoke("GoToNewChallenge", 0.1f);
    }

    /// <summary>
    /// Selects the new-challenge tab by setting the toggle and also telling its
    /// SimpleToggleController.
    /// </summary>
    private void GoToNewChallenge()
    {
        _newButton.isOn = true;
        _newButton.gameObject.GetComponent<SimpleToggleController>().ToggleButton(true);
    }

    private void Update()
    {
        // Measured every frame, even when not scrolling, so the first scrolling frame gets a real
        // delta instead of the time since startup.
        _realDeltaTime = Time.realtimeSinceStartup - _realTimeLastFrame;
        _realTimeLastFrame = Time.realtimeSinceStartup;
        if (_isCardsHolderScrolling)
        {
            Vector3 newPos = _cardsHolder.localPosition;
            // Eases x toward the target with a 0.2 second smooth time and no speed limit.
            newPos.x = Mathf.SmoothDamp(_cardsHolder.localPosition.x, _desiredCardsHolderPosition, ref _currentVelocity, 0.2f, float.PositiveInfinity, _realDeltaTime);
            _cardsHolder.localPosition = newPos;

            // The target lies to the left, so the slide ends once x is within 1 unit of it. For
            // example, a holder at 0 with 200 wide cells and 10 spacing targets -210 and stops
            // once x is at or below -209.
            if (_cardsHolder.localPosition.x <= _desiredCardsHolderPosition + 1.0f)
            {
                _isCardsHolderScrolling = false;
                Destroy(_deletedCard);
                // Backwards because each SetParent removes a child from the holder and shifts the
                // indices after it.
                for (int i = _cardsHolder.transform.childCount - 1; i >= 0; i--)
                {
                    _cardsHolder.transform.GetChild(i).SetParent(_waitingGrid.transform);
                }
                // Turned back on so the grid resizes to one card fewer.
                _waitingGrid.GetComponent<ContentSizeFitter>().enabled = true;
                // By 0.1 seconds later the deferred Destroy of the removed card has run, so it no
                // longer counts among the grid's children.
                Invoke("CheckWaitingNotification", 0.1f);
            }
        }

        // Waits for both the session token and the finished friend lookup, then starts the server
        // chain once.
        if (GameManager.Instance.HasSessionToken && _checkedFriends && !_populatedPendingChallenges)
        {
            GetPlayerScoreRequest();
            _populatedPendingChallenges = true;
        }
    }

    private void FixedUpdate()
    {
        
    }

    /// <summary>
    /// Any non-null result, including a cancelled or failed login, goes on to the profile request;
    /// HandleUser is where errors are reported.
    /// </summary>
    protected void HandleFacebookLoginResult(IResult result)
    {
        if (result == null)
        {
            Debug.Log("Null Response");
            GameManager.Instance.CurrentSurfer._uiController.ShowNetworkError();
            return;
        }
        Debug.Log("Facebook - Get User");
        FB.API("/me?fields=id,name,email,gender,locale", HttpMethod.GET, HandleUser);
        Debug.Log(result.ToString());
    }

    /// <summary>
    /// Copies only the profile keys that are present into the save data, so a missing key keeps the
    /// value already saved. It then saves, sets ShouldRequestToken and requests the friend list.
    /// </summary>
    private void HandleUser(IResult result)
    {
        if (result == null)
        {
            Debug.Log("Null Response");
            GameManager.Instance.CurrentSurfer._uiController.ShowNetworkError();
            return;
        }

        if (result.Error == null)
        {
            Dictionary<string, object> dict = Facebook.MiniJSON.Json.Deserialize(result.RawResult) as Dictionary<string, object>;
            if (dict.ContainsKey("id"))
            {
                GameManager.Instance.GoSurfSave.UserFacebookID = dict["id"] as string;
            }
            if (dict.ContainsKey("name"))
            {
                GameManager.Instance.GoSurfSave.UserName = dict["name"] as string;
            }
            if (dict.ContainsKey("email"))
            {
                GameManager.Instance.GoSurfSave.UserEmail = dict["email"] as string;
            }
            if (dict.ContainsKey("gender"))
            {
                GameManager.Instance.GoSurfSave.UserGender = dict["gender"] as string;
            }
            if (dict.ContainsKey("birthday"))
            {
                GameManager.Instance.GoSurfSave.UserBirthday = dict["birthday"] as string;
            }
            if (dict.ContainsKey("locale"))
            {
                string locale = dict["locale"] as string;
                // Normalises, for example "en_US" to "en-us".
                locale = locale.ToLower();
                locale = locale.Replace("_", "-");
                GameManager.Instance.GoSurfSave.UserLocale = locale;
            }
            if (dict.ContainsKey("hometown"))
            {
                Dictionary<string, object> places = dict["hometown"] as Dictionary<string, object>;
                string location = places["name"] as string;
                string[] sep = new string[] { ", " };
                // Splits at the first ", " into at most two parts, for example "City, Country"
                // into "City" and "Country".
                string[] city_country = location.Split(sep, 2, StringSplitOptions.None);
                GameManager.Instance.GoSurfSave.UserCity = city_country[0];
                GameManager.Instance.GoSurfSave.UserCountry = city_country[1];
            }

            // Saved before the token flag is set and the friend request starts.
            GameManager.Instance.SaveGame();

            Debug.Log("Face ID - " + GameManager.Instance.GoSurfSave.UserFacebookID);
            Debug.Log("Name - " + GameManager.Instance.GoSurfSave.UserName);
            Debug.Log("Email - " + GameManager.Instance.GoSurfSave.UserEmail);
            Debug.Log("Gender - " + GameManager.Instance.GoSurfSave.UserGender);
            Debug.Log("Birthday - " + GameManager.Instance.GoSurfSave.UserBirthday);
            Debug.Log("Locale - " + GameManager.Instance.GoSurfSave.UserLocale);
            Debug.Log("City - " + GameManager.Instance.GoSurfSave.UserCity);
            Debug.Log("Country - " + GameManager.Instance.GoSurfSave.UserCountry);

            GameManager.Instance.ShouldRequestToken = true;
            // HandleFriends is the next step in the chain.
            FB.API("/me/friends", HttpMethod.GET, HandleFriends);
        }
        else
        {
            Debug.Log("HandleUser Error - " + result.Error);
            GameManager.Instance.CurrentSurfer._uiController.ShowNetworkError();
        }
    }

    /// <summary>
    /// Turns each entry of the response's "data" array into an FbUser added to _friendsList.
    /// </summary>
    private void HandleFriends(IResult result)
    {
        if (result == null)
        {
            Debug.Log("Null Response");
            GameManager.Instance.CurrentSurfer._uiController.ShowNetworkError();
            return;
        }

        if (result.Error == null)
        {
            Debug.Log("Friends - " + result.RawResult);
            Dictionary<string, object> dict = Facebook.MiniJSON.Json.Deserialize(result.RawResult) as Dictionary<string, object>;
            List<object> data = dict["data"] as List<object>;
            foreach (object obj in data)
            {
                Dictionary<string, object> friend = (Dictionary<string, object>)obj;
                FbUser friendUser = new FbUser(friend["id"].ToString(), friend["name"].ToString());
                Debug.Log("Adding - " + friendUser.name);
                _friendsList.Add(friendUser);
            }
            // Update is waiting for this flag to start the server requests.
            _checkedFriends = true;
        }
        else
        {
            GameManager.Instance.CurrentSurfer._uiController.ShowNetworkError();
            // Also set on error, so the chain still goes on with whatever friends were collected,
            // possibly none.
            _checkedFriends = true;
        }
    }

    /// <summary>
    /// Always adds the random-opponent card first. If there are friends, it posts their ids for
    /// scores; if not, it goes straight to the challenge history, and the player's own win and loss
    /// texts are not updated.
    /// </summary>
    private void GetPlayerScoreRequest()
    {
        // Instantiate random player square
        GameObject randomFriendCard = Instantiate(_randomFriendCardPrefab);
        randomFriendCard.transform.SetParent(_friendsGrid.transform);
        randomFriendCard.transform.localScale = Vector3.one;
        FriendCardController randomCard = randomFriendCard.GetComponent<FriendCardController>();
        randomCard._multiplayerUI = this;

        if (_friendsList.Count > 0)
        {
            //Create form
            WWWForm postForm = new WWWForm();

            //Populate form
            foreach (string id in _friendsList.Select(x => x.id).ToArray())
            {
                // Repeated field, one "Players[]" entry for each friend id.
                postForm.AddField("Players[]", id);
            }

            //Get form data
            byte[] postData = postForm.data;
            // Starts from the form's own headers so its content type is kept, then adds the
            // session-token header.
            Dictionary<string, string> postHeader = postForm.headers;

            //Add headers
            postHeader["GoSurfTokenAPI"] = GameManager.Instance.CurrentSessionToken;

            //Create WWW
            WWW dataReq = new WWW(GameManager.Instance._serverPlayerResultsRequestUrl, postData, postHeader);

            //Request
            StartCoroutine(WaitForGetPlayerScoreRequest(dataReq));
        }
        else
        {
            GetChallengeHistoryRequest();
        }
    }

    /// <summary>
    /// Waits for the score response. On SUCCESS it fills the player's totals and one friend card
    /// per friend entry, then requests the history; any other result shows the network error.
    /// </summary>
    private IEnumerator WaitForGetPlayerScoreRequest(WWW www)
    {
        yield return www;

        if (www.error == null)
        {
            Debug.Log("GetPlayerScoreRequest Ok!: " + www.text);
            Dictionary<string, object> dict = Prime31.JsonExtensions.dictionaryFromJson(www.text);

            // Responde Pelo Codigo WEB
            string responseMessage = dict["ResponseMessage"] as string;

            if (responseMessage == "SUCCESS")
            {
                object playersData = dict["Players"];
                // A missing or non-list "Players" value leaves the list empty, so no cards are
                // added.
                System.Collections.IEnumerable enumerable = playersData as System.Collections.IEnumerable;
                List<Dictionary<string, object>> playersList = new List<Dictionary<string, object>>();

                if (enumerable != null)
                {
                    foreach (var element in enumerable)
                    {
                        playersList.Add(element as Dictionary<string, object>);
                    }
                }

                for (int i = 0; i < playersList.Count(); i++)
                {
                    string fbID = playersList[i]["FacebookID"].ToString();
                    // An empty FacebookID marks the player's own record, which goes into the
                    // totals text instead of a card.
                    if (fbID.Equals(string.Empty))
                    {
                        _playerVictoriesText.text = Convert.ToInt32(playersList[i]["Win"]).ToString();
                        _playerDefeatsText.text = Convert.ToInt32(playersList[i]["Loss"]).ToString();
                    }
                    else
                    {
                        // Instantiate friends holder
                        string name = playersList[i]["Name"].ToString();
                        string win = playersList[i]["Win"].ToString();
                        string draw = playersList[i]["Draw"].ToString();
                        string loss = playersList[i]["Loss"].ToString();

                        GameObject go = Instantiate(_friendCardPrefab);
                        go.transform.SetParent(_friendsGrid.transform);
                        go.transform.localScale = Vector3.one;
                        FriendCardController friendCard = go.GetComponent<FriendCardController>();

                        friendCard._friendFacebookId = fbID;
                        friendCard._friendName.text = name;
                        friendCard._defeatsText.text = loss;
                        friendCard._victoriesText.text = win;
                        friendCard._multiplayerUI = this;
                        // Called after the id and texts are set.
                        friendCard.InitPhoto();
                    }
                }

                // The history request runs only after a successful score request.
                GetChallengeHistoryRequest();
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
    /// Requests the challenge history with only the session-token header and no body.
    /// </summary>
    private void GetChallengeHistoryRequest()
    {
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers["GoSurfTokenAPI"] = GameManager.Instance.CurrentSessionToken;

        WWW dataReq = new WWW(GameManager.Instance._serverGetChallengeHistoryUrl, null, headers);

        StartCoroutine(WaitForGetChallengeHistoryRequest(dataReq));
    }

    /// <summary>
    /// On SUCCESS it sorts the returned challenges into the two lists and builds the grids; any
    /// other result shows the network error.
    /// </summary>
    private IEnumerator WaitForGetChallengeHistoryRequest(WWW www)
    {
        yield return www;

        if (www.error == null)
        {
            Debug.Log("GetChallengeHistoryRequest Ok!: " + www.text);
            Dictionary<string, object> dict = Prime31.JsonExtensions.dictionaryFromJson(www.text);

            // Responde Pelo Codigo WEB
            string responseMessage = dict["ResponseMessage"] as string;

            if (responseMessage == "SUCCESS")
            {
                object challengesData = dict["Challenge"];
                // A missing or non-list "Challenge" value gives an empty list, and the grids stay
                // empty apart from the overlay being hidden.
                System.Collections.IEnumerable enumerable = challengesData as System.Collections.IEnumerable;
                List<Dictionary<string, object>> challengesList = new List<Dictionary<string, object>>();

                if (enumerable != null)
                {
                    foreach (var element in enumerable)
                    {
                        challengesList.Add(element as Dictionary<string, object>);
                    }
                }

                GenerateChallengesHistoryLists(challengesList);
                PopulatePendingChallengesGrids();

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
    /// The first call creates the two lists; later calls empty them and destroy the cards already
    /// in both grids.
    /// </summary>
    private void ClearChallengeGrids()
    {
        if (_myTurnChallengesList == null)
        {
            _myTurnChallengesList = new List<Challenge>();
        }
        else
        {
            _myTurnChallengesList.Clear();
            for (int i = 0; i < _myTurnGrid.transform.childCount; i++)
            {
                Destroy(_myTurnGrid.transform.GetChild(i).gameObject);
            }
        }

        if (_waitingChallengesList == null)
        {
            _waitingChallengesList = new List<Challenge>();
        }
        else
        {
            _waitingChallengesList.Clear();
            for (int i = 0; i < _waitingGrid.transform.childCount; i++)
            {
                Destroy(_waitingGrid.transform.GetChild(i).gameObject);
            }
        }
    }

    /// <summary>
    /// Builds a Challenge from each server entry and sorts it. Finished challenges and unfinished
    /// ones whose rival score is 0 go to the waiting list; all others go to my turn. For example,
    /// ItsOver false with rival score 1500 lands in my turn.
    /// </summary>
    private void GenerateChallengesHistoryLists(List<Dictionary<string, object>> challengesList)
    {
        foreach (Dictionary<string, object> data in challengesList)
        {
            Challenge pendingChallenge = new Challenge();
            pendingChallenge.ChallengeID = Convert.ToInt32(data["ChallengeID"]);
            pendingChallenge.PlayerID = Convert.ToInt32(data["PlayerID"]);
            pendingChallenge.PlayerName = data["PlayerName"] as string;
            pendingChallenge.FacebookPlayerID = data["FacebookPlayerID"] as string;
            pendingChallenge.ScorePlayer = Convert.ToInt32(data["ScorePlayer"]);
            pendingChallenge.PlayerRivalID = Convert.ToInt32(data["PlayerRivalID"]);
            pendingChallenge.PlayerRivalName = data["PlayerRivalName"] as string;
            pendingChallenge.FacebookPlayerRivalID = data["FacebookPlayerRivalID"] as string;
            pendingChallenge.ScorePlayerRival = Convert.ToInt32(data["ScorePlayerRival"]);
            // Format: 8/27/2017 4:34:23 PM
            pendingChallenge.EndDate = DateTime.Parse(data["EndDate"] as string, CultureInfo.InvariantCulture);
            string seenDate = data["SeenAt"] as string;
            if (seenDate != null)
            {
                pendingChallenge.SeenAt = DateTime.Parse(seenDate, CultureInfo.InvariantCulture);
            }
            else
            {
                // MinValue stands for never seen; PopulatePendingChallengesGrids checks for it to
                // light the my-turn notification.
                pendingChallenge.SeenAt = DateTime.MinValue;
            }
            string pokedDate = data["PokedAt"] as string;
            if (pokedDate != null)
            {
                pendingChallenge.PokedAt = DateTime.Parse(pokedDate, CultureInfo.InvariantCulture);
            }
            else
            {
                pendingChallenge.PokedAt = DateTime.MinValue;
            }
            pendingChallenge.ItsOver = Convert.ToBoolean(data["ItsOver"]);
            object tileData = data["TileMap"];
            System.Collections.IEnumerable enumerable = tileData as System.Collections.IEnumerable;

            if (enumerable != null)
            {
                foreach(object element in enumerable)
                {
                    // Each TileMap value is converted to int and appended in order to the
                    // challenge's SpawnedSequence.
                    pendingChallenge.SpawnedSequence.Add(Convert.ToInt32(element));
                }
            }

            if (pendingChallenge.ItsOver)
            {
                _waitingChallengesList.Add(pendingChallenge);
            }
            else if (pendingChallenge.ScorePlayerRival == 0)
            {
                //Com versão nova do app
                _waitingChallengesList.Add(pendingChallenge);
            }
            else
            {
                _myTurnChallengesList.Add(pendingChallenge);
            }
        }
    }

    /// <summary>
    /// Creates one card per challenge in each grid and sets both notifications, then hides the
    /// loading overlay.
    /// </summary>
    private void PopulatePendingChallengesGrids()
    {
        _myTurnNotification.SetActive(false);
        if (_myTurnChallengesList.Count > 0)
        {   
            foreach (Challenge c in _myTurnChallengesList)
            {
                GameObject go = Instantiate(_playChallengeCard);
                go.transform.SetParent(_myTurnGrid.transform);
                go.transform.localScale = Vector3.one;
                // Each card gets its challenge and this screen before PopulateInfo runs.
                ChallengeCardController card = go.GetComponent<ChallengeCardController>();
                card.CardChallenge = c;
                card.MultiplayerScreen = this;
                card.PopulateInfo();

                if(c.SeenAt == DateTime.MinValue)
                {
                    _myTurnNotification.SetActive(true);
                }
            }
        }

        _waitingNotification.SetActive(false);
        if (_waitingChallengesList.Count > 0)
        {
            foreach (Challenge c in _waitingChallengesList)
            {
                GameObject go;
                // Picks the result card by comparing scores: 1200 against 1200 is a draw, 1500
                // against 900 a victory, 900 against 1500 a defeat.
                if (c.ItsOver)
                {
                    if (c.ScorePlayer == c.ScorePlayerRival)
                    {
                        go = Instantiate(_drawChallengeCard);
                    }
                    else if (c.ScorePlayer > c.ScorePlayerRival)
                    {
                        go = Instantiate(_victoryChallengeCard);
                    }
                    else
                    {
                        go = Instantiate(_defeatChallengeCard);
                    }

                    // Any finished challenge lights the waiting notification.
                    _waitingNotification.SetActive(true);
                }
                else
                {
                    go = Instantiate(_waitingChallengeCard);
                }
                
                go.transform.SetParent(_waitingGrid.transform);
                go.transform.localScale = Vector3.one;
                ChallengeCardController card = go.GetComponent<ChallengeCardController>();
                card.CardChallenge = c;
                card.MultiplayerScreen = this;
                card.PopulateInfo();
            }
        }
        // Hidden only after both grids are filled.
        _loadingOverlay.SetActive(false);
    }

    public void OnClickRandom()
    {
        // Entry point for the random-opponent card.
        GetRandomPlayerRequest();
    }

    /// <summary>
    /// Shows the overlay and asks the server for a random opponent with only the session-token
    /// header.
    /// </summary>
    private void GetRandomPlayerRequest()
    {
        _loadingOverlay.SetActive(true);
        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers["GoSurfTokenAPI"] = GameManager.Instance.CurrentSessionToken;

        WWW dataReq = new WWW(GameManager.Instance._serverGetRandomPlayer, null, headers);

        StartCoroutine(WaitForGetRandomPlayerRequest(dataReq));
    }

    /// <summary>
    /// On SUCCESS it marks the game as performing a challenge created by this player, stores the
    /// opponent and goes on to create the challenge; any other result shows the network error.
    /// </summary>
    private IEnumerator WaitForGetRandomPlayerRequest(WWW www)
    {
        yield return www;

        if (www.error == null)
        {
            Debug.Log("GetRandomPlayerRequest Ok!: " + www.text);
            Dictionary<string, object> dict = Prime31.JsonExtensions.dictionaryFromJson(www.text);

            // Responde Pelo Codigo WEB
            string responseMessage = dict["ResponseMessage"] as string;

            if (responseMessage == "SUCCESS")
            {
                Dictionary<string, object> player = dict["Player"] as Dictionary<string, object>;
                GameManager.Instance.IsPerformingChallenge = true;
                GameManager.Instance.IsChallengeCreator = true;
                GameManager.Instance.CurrentChallengeEnemy = new EnemyPlayer(
                        player["Name"] as string,
                        null,
                        player["FacebookID"] as string,
                        0
                    );
                // Hidden here, but AddChallengeRequest shows it again at once.
                _loadingOverlay.SetActive(false);
                // Agora deve trocar de cena e carregar a cena do jogo
                AddChallengeRequest("RANDOM");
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
    /// Hides this screen's overlay and every external one.
    /// </summary>
    public void DisableLoadingOverlay()
    {
        _loadingOverlay.SetActive(false);
        foreach(GameObject overlay in _externalLoadingOverlays)
        {
            overlay.SetActive(false);
        }
    }

    /// <summary>
    /// Needs GameManager.CurrentChallengeEnemy set first, since its FacebookID is posted as the
    /// challenged player. It logs an analytics event named from challengeType, for example "RANDOM"
    /// gives "MULTIPLAYER_CHALLENGE_RANDOM_CREATED".
    /// </summary>
    public void AddChallengeRequest(string challengeType)
    {
        AnalyticManager.Instance.Track(string.Format("MULTIPLAYER_CHALLENGE_{0}_CREATED", challengeType), null);
        _loadingOverlay.SetActive(true);
        // The main menu is turned off before the request finishes.
        GameManager.Instance.CurrentSurfer._uiController.DisableMainMenu();
        //Create form
        WWWForm postForm = new WWWForm();

        postForm.AddField("ChallengerFacebookID", GameManager.Instance.GoSurfSave.UserFacebookID);
        postForm.AddField("ChallengedFacebookID", GameManager.Instance.CurrentChallengeEnemy.FacebookID);

        Debug.Log("Enemy ID - " + GameManager.Instance.CurrentChallengeEnemy.FacebookID);

        //Get form data
        byte[] postData = postForm.data;
        // Starts from the form's headers so its content type is kept, then adds the session-token
        // header.
        Dictionary<string, string> postHeader = postForm.headers;

        //Add headers
        postHeader["GoSurfTokenAPI"] = GameManager.Instance.CurrentSessionToken;

        //Create WWW
        WWW dataReq = new WWW(GameManager.Instance._serverAddChallengeUrl, postData, postHeader);

        //Request
        StartCoroutine(WaitForAddChallengeRequest(dataReq));
    }

    /// <summary>
    /// On SUCCESS it stores the new challenge ID, swaps the multiplayer panel for the HUD and
    /// starts play through the surfer; any other result shows the network error.
    /// </summary>
    private IEnumerator WaitForAddChallengeRequest(WWW www)
    {
        yield return www;

        if (www.error == null)
        {
            Debug.Log("AddChallengeRequest Ok!: " + www.text);
            Dictionary<string, object> dict = Prime31.JsonExtensions.dictionaryFromJson(www.text);

            // Responde Pelo Codigo WEB
            string responseMessage = dict["ResponseMessage"] as string;

            if (responseMessage == "SUCCESS")
            {
                GameManager.Instance.CurrentChallengeID = Convert.ToInt32(dict["ID"]);
                GameManager.Instance.CurrentSurfer._uiController._multiplayerPanel.SetActive(false);
                GameManager.Instance.CurrentSurfer._uiController._hudController.gameObject.SetActive(true);
                GameManager.Instance.CurrentSurfer.OnPressStart();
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
    /// Starts the slide that removes a waiting-grid card. The cards after it move into
    /// _cardsHolder, and Update slides them one cell left, destroys the card and returns the cards
    /// to the grid.
    /// </summary>
    public void RemoveChallenge(GameObject card)
    {
        // Turned off so the grid does not resize and shift while cards leave it.
        _waitingGrid.GetComponent<ContentSizeFitter>().enabled = false;

        int index = card.transform.GetSiblingIndex();
        // Backwards so moving later children out does not shift the indices still to be visited;
        // only cards after the removed one move.
        for (int i = _waitingGrid.transform.childCount - 1; i >= 0; i--)
        {
            if (i > index)
            {
                _waitingGrid.transform.GetChild(i).SetParent(_cardsHolder);
            }
        }

        _deletedCard = card;
        // One cell width plus spacing left of the current x; with 200 wide cells and 10 spacing, x
        // 0 gives -210.
        _desiredCardsHolderPosition = _cardsHolder.localPosition.x - (_waitingGrid.GetComponent<GridLayoutGroup>().cellSize.x + _waitingGrid.GetComponent<GridLayoutGroup>().spacing.x);
        _isCardsHolderScrolling = true;
    }

    /// <summary>
    /// Hides the waiting notification when every card left in the waiting grid is of the Waiting
    /// type, then clears _closingCard. Update calls it by name through Invoke.
    /// </summary>
    public void CheckWaitingNotification()
    {
        // Checks for other closing cards and turn off notification, if needed
        if (_waitingNotification.activeSelf)
        {
            bool isLastClosingCard = true;
            for (int i = 0; i < _waitingGrid.transform.childCount; i++)
            {
                Transform child = _waitingGrid.transform.GetChild(i);
                ChallengeCardController controller = child.GetComponent<ChallengeCardController>();
                if (controller._type != ChallengeCardController.ChallengeCardType.Waiting)
                {
                    isLastClosingCard = false;
                }
            }
            if (isLastClosingCard)
            {
                _waitingNotification.SetActive(false);
            }
        }
        _closingCard = false;
    }

    public void Reload()
    {
        // Loads the "emptyMultiplayer" scene by name.
        SceneManager.LoadScene("emptyMultiplayer");
    }
}

/*
 * Play starts async loading of the empty scene. When the application quits during a challenge, the
 * distance is logged and posted as the round score, with the creator's post also carrying the
 * spawned tile sequence; outside a challenge only the run time is logged.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

using System.Collections.Generic;

using Prime31;

public class MainMenuController : MonoBehaviour{

    public void Play()
    {
        SceneManager.LoadSceneAsync("empty");
    }
	void OnApplicationQuit()
	{
		if (GameManager.Instance.IsPerformingChallenge)
		{
			//wave finished at distance
            Debug.Log(GameManager.Instance.CurrentSurfer.TravelledDistance);
            if (GameManager.Instance.IsChallengeCreator)
            {
                CheatingAddCreatorRoundRequest();
            }
            else
            {
                CheatingAddRivalRoundRequest();
            }
            
			// Time.time is the seconds elapsed since the game started.
			Debug.Log("Multiplayer - Application ending after " + Time.time + " seconds");
		}
		else
		{
			Debug.Log("Singleplayer - Application ending after " + Time.time + " seconds");
		}
	}

    /// <summary>
    /// Builds the round post with challenge ID, round 1, distance and the session token header. The
    /// WWW is started but never yielded on, so its reply is not read.
    /// </summary>
    void CheatingAddRivalRoundRequest()
    {
        WWWForm form = new WWWForm();
        form.AddField("ChallengeID", GameManager.Instance.CurrentChallengeID);
        form.AddField("Round", 1);
        form.AddField("Score", GameManager.Instance.CurrentSurfer.TravelledDistance);

        byte[] rawData = form.data;
        Dictionary<string, string> headers = form.headers;
        headers["GoSurfTokenAPI"] = GameManager.Instance.CurrentSessionToken;

        WWW www = new WWW(GameManager.Instance._serverAddRoundUrl, rawData, headers);
        Debug.Log("finish call rival");
    }

    void CheatingAddCreatorRoundRequest()
    {
        WWWForm form = new WWWForm();
        form.AddField("ChallengeID", GameManager.Instance.CurrentChallengeID);
        form.AddField("Round", 1);
        form.AddField("Score", GameManager.Instance.CurrentSurfer.TravelledDistance);

        // One TileMap[] field per spawned index, in spawn order.
        foreach (int index in GameManager.Instance.CurrentSurfer.SurferWaveGenerator.ChallengeSpawnedSequence)
        {
            form.AddField("TileMap[]", index);
        }

        byte[] rawData = form.data;
        Dictionary<string, string> headers = form.headers;
        headers["GoSurfTokenAPI"] = GameManager.Instance.CurrentSessionToken;

        WWW www = new WWW(GameManager.Instance._serverAddRoundUrl, rawData, headers);
        Debug.Log("finish call creator");
    }
}

/*
 * Plays a video full screen at start, then loads the "game" scene after a fixed seven seconds. The
 * coroutine sets endVideo when the wait ends. Update watches that flag and uses sceneLoaded so
 * that LoadScene runs only once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TrailerDiversoController : MonoBehaviour
{
    private bool endVideo;
    private bool sceneLoaded;
    private string movPath = "diverso_vinheta.mp4";
    // Start is called before the first frame update
    void Start()
    {
        endVideo = false;
        StartCoroutine(PlayStreamingVideo(movPath));
        sceneLoaded = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (endVideo && !sceneLoaded)
        {
            sceneLoaded = true;
            Debug.Log("Load Game");
            SceneManager.LoadScene("game");
        }
    }

    IEnumerator PlayStreamingVideo(string url)
    {
        Handheld.PlayFullScreenMovie(url, Color.black, FullScreenMovieControlMode.Hidden, FullScreenMovieScalingMode.AspectFill);
        // Waits a fixed seven seconds, whatever the video's real length. Realtime seconds are not
        // affected by Time.timeScale.
        yield return new WaitForSecondsRealtime(7.0f);
        Debug.Log("Video playback completed.");
        endVideo = true;
    }
}

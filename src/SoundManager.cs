/*
 * Keeps one persistent audio object holding the music and ocean sources, and applies the saved
 * music and effects flags once the save exists. Volumes move through coroutines that Lerp with
 * Time.deltaTime as the factor, so each frame closes a share of the remaining gap. Each loop ends
 * by snapping to the target once it gets within 0.1 of it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SoundManager : MonoBehaviour
{

    public AudioSource _bgMusic;
    public AudioSource _oceanSound;
    public AudioSource _pipeOceanSound;

    private AudioSource _audioSource;

    private static SoundManager _instance;
    private bool _isInitialized; //only used for first time initialization


    public static SoundManager Instance
    {
        get
        {
            if (_instance == null)
            {
                var o = new GameObject("SoundManager");
                _instance = o.AddComponent<SoundManager>();
            }
            return _instance;
        }
    }

    private float _originalBGVolume;
    private float _originalOceanSoundVolume;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        // The first instance stays, and any later copy, such as one in a reloaded scene, destroys
        // its own object.
        if (_instance == null)
        {
            _instance = this;
        }
        else if (_instance != this)
        {
            Destroy(gameObject);
        }

        _audioSource = gameObject.GetComponent<AudioSource>();
        _originalBGVolume = _bgMusic.volume;
        _originalOceanSoundVolume = _oceanSound.volume;
    }

    void Update()
    {
        // Waits until GameManager has a save and then applies its flags once. Both setters also
        // write the flags back and save.
        if (!_isInitialized && GameManager.Instance.GoSurfSave != null)
        {

            SetBGMActive(GameManager.Instance.GoSurfSave.IsBgmOn);
            SetSFXActive(GameManager.Instance.GoSurfSave.IsSfxOn);
            _isInitialized = true;
        }
    }

    public void PlayOneShot(AudioClip clip)
    {
        _audioSource.PlayOneShot(clip);
    }

    public void CrossFade(AudioSource from, AudioSource to)
    {
        // Stopping all coroutines halts any fade or volume change in progress, so the new fades
        // don't fight over the same source.
        StopAllCoroutines();
        StartCoroutine(FadeOut(from));
        StartCoroutine(FadeIn(to));
    }

    public IEnumerator FadeOut(AudioSource audio)
    {
        while (audio.volume > 0.1)
        {
            // Example: at volume 1.0 with deltaTime 0.02 this gives 0.98, so the drop slows as the
            // volume nears zero.
            audio.volume = Mathf.Lerp(audio.volume, 0, 1f * Time.deltaTime);
            yield return null;
        }
        audio.volume = 0;
    }

    public IEnumerator FadeIn(AudioSource audio)
    {
        float volume = 1;

        if (audio == _bgMusic)
        {
            volume = _originalBGVolume;
        }
        else if (audio == _oceanSound)
        {
            volume = _originalOceanSoundVolume;
        }

        // This lerps toward 1 but stops once past the target minus 0.1. With a target of 0.6 it
        // runs until the volume is above 0.5, then snaps to 0.6.
        while (audio.volume < volume - 0.1f)
        {
            audio.volume = Mathf.Lerp(audio.volume, 1, 1f * Time.deltaTime);
            yield return null;
        }

        audio.volume = volume;
    }

    //doesnt cross fade
    public IEnumerator LowerVolume(AudioSource audio, float finalValue)
    {
        // If finalValue is not below the current volume, the loop is skipped and the volume is set
        // to finalValue at once.
        while (audio.volume > finalValue + 0.1f)
        {
            audio.volume = Mathf.Lerp(audio.volume, finalValue, 1f * Time.deltaTime);
            yield return null;
        }
        audio.volume = finalValue;
    }

    public IEnumerator IncreaseVolume(AudioSource audio, float finalValue)
    {
        while (audio.volume < finalValue - 0.1f)
        {
            audio.volume = Mathf.Lerp(audio.volume, finalValue, 1f * Time.deltaTime);
            yield return null;
        }
        audio.volume = finalValue;
    }

    public void CrossFadeToPipeWaveSound()
    {
        CrossFade(_oceanSound, _pipeOceanSound);
        LowerBGVolume(0.3f);
    }

    public void CrossFadeToRegularWaveSound()
    {
        // The background increase starts after CrossFade stops all coroutines, so CrossFade
        // doesn't cancel it.
        CrossFade(_pipeOceanSound, _oceanSound);
        IncreaseBGVolume(_originalBGVolume);
    }

    public void TutorialAiInteraction()
    {
        LowerBGVolume(0.3f);
        LowerOceanSoundVolume(0.3f);
    }

    public void TutorialPlayerInteraction()
    {
        IncreaseBGVolume(_originalBGVolume);
        IncreaseOceanSoundVolume(_originalOceanSoundVolume);
    }

    public void LowerBGVolume(float finalValue)
    {
        StartCoroutine(LowerVolume(_bgMusic, finalValue));
    }

    public void IncreaseBGVolume(float finalValue)
    {
        StartCoroutine(IncreaseVolume(_bgMusic, finalValue));
    }

    public void LowerOceanSoundVolume(float finalValue)
    {
        StartCoroutine(LowerVolume(_oceanSound, finalValue));
    }

    public void IncreaseOceanSoundVolume(float finalValue)
    {
    }

    public void SetBGMActive(bool active)
    {
        // Muting keeps the music playing silently, so it resumes in place when turned back on.
        _bgMusic.mute = !active;
        GameManager.Instance.GoSurfSave.IsBgmOn = active;
        GameManager.Instance.SaveGame();
    }

    public void SetSFXActive(bool active)
    {
        // AudioListener.volume is global, so turning effects off silences every source, music
        // included.
        if (active)
        {
            //all sfx are one shot
            AudioListener.volume = 1;
            GameManager.Instance.GoSurfSave.IsSfxOn = true;
        }
        else
        {
            AudioListener.volume = 0;
            GameManager.Instance.GoSurfSave.IsSfxOn = false;
        }

        GameManager.Instance.SaveGame();
    }

    /// <summary>
    /// Each scene load switches back to the regular ocean sound and restores the background volume.
    /// </summary>
    void OnLevelWasLoaded(int levelIndex)
    {
        CrossFadeToRegularWaveSound();
    }

}

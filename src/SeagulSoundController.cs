/*
 * Plays random clips from _soundsList on this object's AudioSource without repeating the last
 * clip. Start plays one clip straight away, whatever the time. After a clip ends, the next is
 * scheduled _playingInterval seconds later, but only while TimePosition is below 0.31 or above
 * 0.65.
 */
using System.Collections.Generic;
using UnityEngine;

public class SeagulSoundController : MonoBehaviour
{
    public List<AudioClip> _soundsList;
    public float _playingInterval = 5f;

    private AudioSource _source;
    private bool _checkPlaying;
    private int _lastSoundIndex;

    // Use this for initialization
    void Start()
    {
        _source = gameObject.GetComponent<AudioSource>();
        // Starting at 4 means the first pick avoids index 4 whenever the list has more than one
        // clip.
        _lastSoundIndex = 4;
        PlayRandomSound();
    }
    
    // Update is called once per frame
    void Update()
    {
        if (DayNightManager.Instance.TimePosition < 0.31f || DayNightManager.Instance.TimePosition > 0.65f)
        {
            // _checkPlaying ensures one Invoke per finished clip. Outside the time window the
            // check simply waits, so the next clip is scheduled once the window returns.
            if (_checkPlaying == true && _source.isPlaying == false)
            {
                Invoke("PlayRandomSound", _playingInterval);
                _checkPlaying = false;
            }
        }
        
    }

    void PlayRandomSound()
    {
        var randomIndex = UnityEngine.Random.Range(0, _soundsList.Count);

        // Rerolls until the index differs from the last one; with a single clip the loop is
        // skipped. An empty list makes the indexing below throw.
        while (_soundsList.Count > 1 && randomIndex == _lastSoundIndex)
        {
            randomIndex = UnityEngine.Random.Range(0, _soundsList.Count);
        }

        _source.clip = _soundsList[randomIndex];
        _source.Play();
        _lastSoundIndex = randomIndex;
        _checkPlaying = true;
    }
}

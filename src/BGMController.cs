/*
 * Plays an intro clip once, then switches to a looping track, with a single copy kept across scene
 * loads.
 */
using UnityEngine;

public class BGMController : MonoBehaviour {
	public AudioClip _loopMusic;

	private static BGMController _instance;
	AudioSource _source;
	private bool _isPastIntro;
	public static BGMController Instance
	{
		get
		{
			if (_instance == null)
			{
		GameObject go = new GameObject("GameManager");
		go.AddComponent<AudioSource>();
		_instance = go.AddComponent<BGMController>();
			}
			return _instance;
		}
	}

	void Awake() 
	{
		DontDestroyOnLoad (this.gameObject);		
		if (_instance == null)
		{
			_instance = this;
		}
		else if (_instance != this) 
		{
			// A later copy destroys itself, so the first one keeps playing without a restart.
			Destroy(this.gameObject);
		}
		
		_source	= this.gameObject.GetComponent<AudioSource> ();
		_source.ignoreListenerVolume = true;
	}

	void Update () {
		// The intro counts as finished the first frame the source stops playing, so this switch
		// happens only once.
		if (!_isPastIntro)
		{
			if (!_source.isPlaying)
			{
				_isPastIntro = true;
				_source.clip = _loopMusic;
				_source.loop = true;
				_source.Play();
			}
		}
	}
}

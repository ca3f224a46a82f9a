using UnityEngine;
using UnityEngine.SceneManagement;

public class OceanSoundController : MonoBehaviour {
    private static OceanSoundController _instance;
    
	public static OceanSoundController Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("GameManager");
				_instance = go.AddComponent<OceanSoundController>();
			}
			return _instance;
		}
	}       

    // Use this for initialization
    void Awake () {
        DontDestroyOnLoad(this.gameObject);
        if (_instance == null)
		{
			//If I am the first instance, make me the Singleton
			_instance = this;
		}
		else
		{
			//If a Singleton already exists and you find
			//another reference in scene, destroy it!
			if(this != _instance)
				Destroy(this.gameObject);
		}
    }
}

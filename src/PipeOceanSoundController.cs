/*
 * Lazy singleton that survives scene loads. Instance creates a new GameObject named "GameManager"
 * carrying this component if none is registered. Awake registers the first instance and destroys
 * the GameObject of any later duplicate.
 */
using UnityEngine;

public class PipeOceanSoundController : MonoBehaviour
{
    static PipeOceanSoundController _instance = null;

    public static PipeOceanSoundController Instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject container = new GameObject("GameManager");

                _instance = container.AddComponent<PipeOceanSoundController>();
            }

            return _instance;
        }
    }

    void Awake()
    {
        // Runs before the duplicate check, so a duplicate is marked persistent and then destroyed
        // in the same Awake.
        DontDestroyOnLoad(gameObject);

        if (_instance == null)
        {
            _instance = this;
        }
        else if (_instance != this)
        {
            Destroy(gameObject);
        }
        
    }
}

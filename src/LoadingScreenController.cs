/*
 * Starts loading the empty scene asynchronously as soon as it wakes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class LoadingScreenController : MonoBehaviour {

	void Awake()
	{
		SceneManager.LoadSceneAsync("empty");
	}  
}

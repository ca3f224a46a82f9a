/*
 * Keeps a horizontal strip of scenery parts under this object as the surfer moves right. Start
 * places one part at x = 0, and each FixedUpdate recomputes the view width from the main
 * orthographic camera. It then destroys parts that are far behind the surfer and appends at most
 * one new part after the farthest part's end, but only when no part starts beyond one view width
 * ahead. Each part is a random prefab from the pool whose DayNightManager TimePosition window
 * matches, or from _availableParts otherwise. A part's width is read from its child "Base" x
 * scale.
 */
using UnityEngine;
using System.Collections.Generic;

public class ParallaxLayerController : MonoBehaviour {

	#region Inspector Variables

	/// <summary>
	/// When true, each new part's SkyPartController gets the previous-part link; when false, its
	/// BeachPartController does. Prefabs in every pool must carry the matching component.
	/// </summary>
	public bool _isSky;

	public BreakingWaveController _breakingWave;

	public float _parallaxSpeed = 0.3f;

	/// <summary>
	/// Fallback pool, used outside all time windows or when the matching pool is empty. It must not
	/// be empty, because Random.Range(0, 0) returns 0 and indexing it throws.
	/// </summary>
	public List<GameObject> _availableParts;
	public List<GameObject> _availableEventideParts;
	public List<GameObject> _availableNightParts;
	public List<GameObject> _availableDawnParts;

	#endregion

	#region Member Variables

	/// <summary>
	/// Live parts that this layer spawned, scanned every FixedUpdate and pruned once they fall
	/// behind.
	/// </summary>
	public List<GameObject> _currentParts;
	public GameObject _lastSpawnedPart;

	SurferController _surfer;
	/// <summary>
	/// World-unit width of the view: 2 * orthographicSize * aspect. For example, size 5 at 16:9
	/// gives 10 * 1.78 = 17.78.
	/// </summary>
	float _screenWidthInPoints;

    /// <summary>
    /// Windows are half-open (start, end] and are tested in the order eventide, night, dawn. So 0.4
    /// counts as eventide, 0.67 as night, 0.7 as dawn, and 0.1 or 0.9 fall to the default pool.
    /// </summary>
    public float _eventideStart = 0.18f;
    public float _eventideEnd = 0.4f;
    public float _nightStart = 0.4f;
    public float _nightEnd = 0.67f;
    public float _dawnStart = 0.67f;
    public float _dawnEnd = 0.8f;

	#endregion

	#region UnityEvents

	// Use this for initialization
	void Start () {
		// Needs a scene object named "Surfer" with a SurferController; GeneratePartIfRequired
		// reads its position every step.
		_surfer = GameObject.Find( "Surfer" ).GetComponent< SurferController >();
		Camera cam = Camera.main;

		float height = 2 * cam.orthographicSize;
		_screenWidthInPoints = height * cam.aspect;

		int randomPartIndex;
		GameObject newPart;

        if (DayNightManager.Instance.TimePosition > _eventideStart 
            && DayNightManager.Instance.TimePosition <= _eventideEnd 
            && _availableEventideParts.Count > 0)
        {
            // Spawn a first part

            randomPartIndex = UnityEngine.Random.Range(0, _availableEventideParts.Count);
            newPart = Instantiate(_availableEventideParts[randomPartIndex]);
        }
        else if (DayNightManager.Instance.TimePosition > _nightStart 
            && DayNightManager.Instance.TimePosition <= _nightEnd
            && _availableNightParts.Count > 0)
        {
            // Spawn a first part

            randomPartIndex = UnityEngine.Random.Range(0, _availableNightParts.Count);
            newPart = Instantiate(_availableNightParts[randomPartIndex]);
        }
        else if (DayNightManager.Instance.TimePosition > _dawnStart 
            && DayNightManager.Instance.TimePosition <= _dawnEnd
            && _availableDawnParts.Count > 0)
        {
            // Spawn a first part

            randomPartIndex = UnityEngine.Random.Range(0, _availableDawnParts.Count);
            newPart = Instantiate(_availableDawnParts[randomPartIndex]);
        }
        else
        {
            // Spawn a first part

            randomPartIndex = UnityEngine.Random.Range(0, _availableParts.Count);
            newPart = Instantiate(_availableParts[randomPartIndex]);
        }

		// The first part is centred at x = 0 at the layer's depth; later parts are chained off its
		// end.
		newPart.transform.position = new Vector3(0.0f, 0.0f, transform.position.z);
		newPart.transform.SetParent(transform);

		_currentParts.Add(newPart);
		_lastSpawnedPart = newPart;
	}

	void FixedUpdate () {
		Camera cam = Camera.main;

		float height = 2 * cam.orthographicSize;
		_screenWidthInPoints = height * cam.aspect;

		GeneratePartIfRequired();
	}

	#endregion

	#region Generation Methods
	
	// Create and place a part against the last part
	void AddPart (float farhtestPartEndX) {
		// Add new part!
		int randomPartIndex;
		GameObject newPart;

		if (DayNightManager.Instance.TimePosition > _eventideStart 
            && DayNightManager.Instance.TimePosition <= _eventideEnd 
            && _availableEventideParts.Count > 0)
        {
			randomPartIndex = UnityEngine.Random.Range(0, _availableEventideParts.Count);
			newPart = Instantiate(_availableEventideParts[randomPartIndex]);
		}
        else if (DayNightManager.Instance.TimePosition > _nightStart 
            && DayNightManager.Instance.TimePosition <= _nightEnd
            && _availableNightParts.Count > 0)
        {
			randomPartIndex = UnityEngine.Random.Range(0, _availableNightParts.Count);
			newPart = Instantiate(_availableNightParts[randomPartIndex]);
		}
        else if (DayNightManager.Instance.TimePosition > _dawnStart 
            && DayNightManager.Instance.TimePosition <= _dawnEnd
            && _availableDawnParts.Count > 0)
        {
			randomPartIndex = UnityEngine.Random.Range(0, _availableDawnParts.Count);
			newPart = Instantiate(_availableDawnParts[randomPartIndex]);
		}
        else
        {
            randomPartIndex = UnityEngine.Random.Range(0, _availableParts.Count);
			newPart = Instantiate(_availableParts[randomPartIndex]);
        }

        // The link to the previous part is set before the new part is positioned and before
        // _lastSpawnedPart moves on to it.
        if (_isSky == true)
        {
			newPart.GetComponent< SkyPartController >().PreviousPartObject = _lastSpawnedPart;
		}
        else
        {
			newPart.GetComponent< BeachPartController >().PreviousPartObject = _lastSpawnedPart;
		}

		// The new part is centred half its width past the farthest end. Farthest end 20 and width
		// 10 give centre 25, so it spans 20 to 30 with no gap.
		float partWidth = newPart.transform.FindChild("Base").transform.localScale.x;
		float positionX = farhtestPartEndX + (partWidth * 0.5f);

		// Set the position
		newPart.transform.position = new Vector3(positionX, 0.0f, transform.position.z);
		newPart.transform.parent = transform;

		_currentParts.Add(newPart);
		_lastSpawnedPart = newPart;
	}
	
	// Add or remove parts depending on the position of the surfer
	void GeneratePartIfRequired () {
		// Parts are gathered here and removed after the loop, because changing _currentParts
		// inside the foreach would throw.
		List<GameObject> partsToRemove = new List<GameObject>();

		bool shouldAddNewPart = true;
		
		float surferX = _surfer.transform.position.x;
       
		// Surfer x 100 with view width 17.78 gives removeMarker 32.22 (an extra 50 units of slack
		// behind) and addMarker 117.78.
		float removeMarker = surferX - _screenWidthInPoints - 50.0f;
		float addMarker = surferX + _screenWidthInPoints;

		// Starts at 0, so a new part never begins left of x = 0, even if every existing part ends
		// before it.
		float farthestPartEndX = 0.0f;
	
		foreach( GameObject part in _currentParts ) {

			float partWidth = part.transform.FindChild("Base").localScale.x;
			float partX = part.transform.position.x - (partWidth * 0.5f);
			float partEndX = partX + partWidth;

			// A single part starting past addMarker blocks adding. Otherwise one part is added per
			// step until the strip reaches beyond it.
			if( partX > addMarker ) {
				// This part is beyond the screen, so we don't need to add more parts
				shouldAddNewPart = false;
			}

			if( partEndX < removeMarker ) {
				// We've got a part that's off-screen and needs to be removed
				partsToRemove.Add( part );
			}

			// Includes parts queued for removal, since the maximum is taken before they are
			// destroyed.
			farthestPartEndX = Mathf.Max( farthestPartEndX, partEndX );
		}
		
		foreach( GameObject partToRemove in partsToRemove ) {
			_currentParts.Remove( partToRemove );
			Destroy( partToRemove );
		}

		if( shouldAddNewPart ) {
			AddPart( farthestPartEndX );
		}
		
	}
	
	#endregion
}

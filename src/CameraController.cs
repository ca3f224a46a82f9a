/*
 * Follows the wave or the surfer. FixedUpdate picks a desired depth and horizontal offset by
 * priority of surfer state, and LateUpdate smooths the camera toward them. Wave-area flags come
 * from the breaking wave's delegates, and surfer zoom changes the follow target.
 */
using UnityEngine;

public class CameraController : MonoBehaviour {
	
	public BreakingWaveController _breakingWave;
	public GameObject _targetObject;
	
	private float _originalCameraZ;
	private float _originalCameraHeight;
	
	public float _zoomOutStartDistance = 26f; //proximidade minima que la onda pode chegar pra comecar o zoom out 
	public float _zoomOutRate = .4f; //o quanto vai dar zoom
	public bool _heightZoom;
	
	private SurferController _surfer;
	private float _targetOffset;
	private float _insideWaveOffset;
	private float _currentOffset;
	public float _movementDamping = .1f;
	public Animator _animator;
	
	private Vector3 _velocity= Vector3.zero;
	
	private bool _insideBreakingWave;
	private float _originalSurferDistance;
	private float _currentZoomVelocity;
	private float _desiredZ;
	private bool _surferZoom;
	
	private Vector3 _desiredPos;

	private float _smoothTime;

	// CODE
	void Start () {
		_originalCameraZ = transform.position.z;
		_originalCameraHeight = transform.position.y;
		_desiredPos = transform.position;
		_desiredZ = transform.position.z;
		_surfer = GameObject.Find("Surfer").GetComponent<SurferController> ();
		_targetOffset = transform.position.x - _targetObject.transform.position.x;
		// The offset is the starting camera-to-target gap plus 5.
		_targetOffset += 5;
		_currentOffset = _targetOffset;
		_breakingWave.OnEnterBreakingWave += OnEnterBreakingWave;
		_breakingWave.OnExitBreakingWave += OnExitBreakingWave;
		
		_insideBreakingWave = false;		
		// The surfer's starting gap to the wave is the baseline for the pipe-mode pan below.
		_originalSurferDistance = _surfer.GetDistanceToBreakingWave();
		_surferZoom = false;
	}
	
	public void OnEnterBreakingWave()
	{
		_insideBreakingWave = true;
	}
	
	public void OnExitBreakingWave()
	{
		_insideBreakingWave = false;
	}
	
	public void OnEnterLargeWave()
	{
		// FixedUpdate rewrites _currentOffset on every step.
		_currentOffset += 5;
	}
	
	public void OnExitLargeWave()
	{
		_currentOffset = _targetOffset;
	}

	public void EnterSurferZoom()
	{
		_targetObject = _surfer.gameObject;
		_surferZoom = true;
	}
	
	public void ExitSurferZoom()
	{
		_targetObject = _breakingWave.gameObject;
		_surferZoom = false;
	}
	
	void FixedUpdate ()
	{
		// The default smoothing time is 0.3 seconds each step. Only the cutback brake raises it to
		// 1.5.
		_smoothTime = 0.3f;
		
		// The zoom grows linearly past the threshold. With distance 36, threshold 26 and rate 0.4,
		// the camera pulls back by 36*0.4 - 26*0.4 = 4.
		if (_surfer.GetDistanceToBreakingWave() > _zoomOutStartDistance && !_insideBreakingWave && !_surferZoom && !_surfer.UseCutbackSpeed && !_surfer.IsInCutbackMode)
		{
			_desiredZ = _originalCameraZ + (_surfer.GetDistanceToBreakingWave() * _zoomOutRate) - (_zoomOutStartDistance * _zoomOutRate);
			_currentOffset = _targetOffset;
		} else if(_insideBreakingWave && _surfer.IsInPipeMode){
			_desiredZ = _originalCameraZ + 11;
			// The camera pans back as the surfer nears the wave. If the baseline is 20 and the gap
			// is now 10, the offset drops by 10*0.7 = 7, then by 5 more.
			_currentOffset = _targetOffset - ((_originalSurferDistance - _surfer.GetDistanceToBreakingWave()) * 0.7f);
			_currentOffset -= 5;
		} else if (_surfer.CutbackBrake)
		{
			_desiredZ = _originalCameraZ + 5;
			_currentOffset = _targetOffset + 10;
			_smoothTime = 1.5f;
		} else if ( _surfer.UseCutbackSpeed)
		{
			_desiredZ = _originalCameraZ + 6;
			_currentOffset = _targetOffset - 15;
		} else if ( _surferZoom )
		{
			// Surfer zoom uses absolute depth and offset values instead of values relative to the
			// starting position.
			_desiredZ = 5;
			_currentOffset = 6;
		} else {
			_desiredZ = _originalCameraZ;			
			_currentOffset = _targetOffset;
		}
	
		if ( _heightZoom )
		{
			// Height zoom pulls in by 0.4 per unit the surfer rises above 1.5, so at y = 4 the
			// depth drops by 1.
			_desiredZ = _desiredZ - (_surfer.transform.position.y - 1.5f) * 0.4f;
		}
		
		_desiredPos.x = _targetObject.transform.position.x + _currentOffset;
		if(_insideBreakingWave && _surfer.IsInPipeMode)
		{
			_desiredPos.y = _originalCameraHeight + 2.4f;//POSICAO Y CAMERA
		}
		else
		{
			_desiredPos.y = _originalCameraHeight;
		}

	}

	void LateUpdate()
	{
		// While time is paused, for example during a rewarded ad, the camera holds still.
		if (Time.timeScale > 0)
		{
			if ( transform.position.z != _desiredZ)
			{
				_desiredPos.z = Mathf.SmoothDamp(_desiredPos.z, _desiredZ, ref _currentZoomVelocity, _smoothTime);				
			}
			
			transform.position = Vector3.SmoothDamp(transform.position, _desiredPos, ref _velocity, _movementDamping);
		}
	}
	
	public void ScreenShake()
	{
		_animator.SetTrigger("AnimateShake");
	}

	
}

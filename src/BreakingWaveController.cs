/*
 * Moves the breaking wave forward each frame at a speed picked by surfer state. It tracks pipe
 * mode through the surfer's events and drives the wave and emitter animators. Start subscribes to
 * the surfer and wave-area delegates, and OnDestroy removes the same handlers.
 */
using UnityEngine;

public class BreakingWaveController : MonoBehaviour {
	
	private SurferController _surfer;
	
	public float _forwardSpeed = 10f;
	public float _onEnterPipeSpeedIncrement = 5f;
	private bool _isInPipeMode;
	private bool _usEnterPipeBoost;
	
	public Animator _animator;	
	public Animator _frontWaveAnimator;
	
	[Header("Emitter Anim")]
	public Animator _emitterAnimator;	
	
	public delegate void SimpleDelegate();
	/// <summary>
	/// Public delegates that other code invokes when the surfer enters or leaves the breaking-wave
	/// area.
	/// </summary>
	public SimpleDelegate OnEnterBreakingWave;
	public SimpleDelegate OnExitBreakingWave;
	
	public float ForwardSpeed { get {return _forwardSpeed;} set {_forwardSpeed = value;} }
	public bool IsInPipeMode {get { return _isInPipeMode;}}
	public bool UseEnterPipeBoost {get { return _usEnterPipeBoost;} set { _usEnterPipeBoost = value;}}

	void Start () {
		_surfer = GameObject.Find("Surfer").GetComponent<SurferController>();
		
		_isInPipeMode = false;
		_surfer.EnterPipeMode += OnEnterPipeMode;
		_surfer.ExitPipeMode += OnExitPipeMode;
		_usEnterPipeBoost = false;
		
		OnEnterBreakingWave += OnEnterBreakingWaveArea;
		OnExitBreakingWave += OnExitBreakingWaveArea;
		
	}
	
	void OnDestroy () {
		_surfer.EnterPipeMode -= OnEnterPipeMode;
		_surfer.ExitPipeMode -= OnExitPipeMode;
		
		OnEnterBreakingWave -= OnEnterBreakingWaveArea;
		OnExitBreakingWave -= OnExitBreakingWaveArea;
	}

	void OnEnterBreakingWaveArea()
	{
		// The emitter switches to pipe visuals only if pipe mode began before the area was
		// entered.
		if (_isInPipeMode)
		{
			_emitterAnimator.SetTrigger("GoToPipeMode");
		}
	}
	
	void OnExitBreakingWaveArea()
	{

	}
	
	public void OnEnterPipeMode()
	{
		_isInPipeMode = true;
	}
	
	public void OnExitPipeMode()
	{
		_isInPipeMode = false;				
		// Leaving pipe mode always resets the emitter, whether or not it had switched.
		_emitterAnimator.SetTrigger("GoToNormalMode");
	}
	
	public void OnEnterCutbackMode()
	{
		_animator.SetTrigger("AnimateCutbackOn");
	}
	
	public void OnExitCutbackMode()
	{
		_animator.SetTrigger("AnimateCutbackOff");
	}
	
	void LateUpdate () 
	{
		Vector3 pos = transform.position;
		if (_surfer == null)
		{
			return;
		}
		
		// The checks run in priority order. With the defaults, the pipe boost moves the wave at 15
		// units per second, cutback braking pulls it back at 5, cutback speed pushes it at 15, and
		// otherwise it moves at 10.
		if (_usEnterPipeBoost) {
			pos.x += (_forwardSpeed + _onEnterPipeSpeedIncrement)*Time.deltaTime;
		}else if (_surfer.CutbackBrake) {
			pos.x -= 5f*Time.deltaTime;	
		}else if (_surfer.UseCutbackSpeed) {
			pos.x += (_forwardSpeed + 5f) *Time.deltaTime;
		}else {
			pos.x += _forwardSpeed*Time.deltaTime;
		}
		transform.position = pos;
	}
}

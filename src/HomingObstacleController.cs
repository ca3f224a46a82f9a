/*
 * Moves a homing obstacle that gains on the surfer at 7 units per second over the surfer's forward
 * speed. While it trails by more than 4 units, it eases toward the surfer's height, clamped to
 * [-11, 3.78]. Once closer, it stops tracking height and plays the passing sound once. When it is
 * 5 units ahead, it counts one avoidance a single time.
 */
using UnityEngine;

public class HomingObstacleController : MonoBehaviour {
	public AudioClip _passingSound;

	private SurferController _surfer;
	private float _currentVerticalVelocity;
	private bool _soundPlayed;
	private bool _avoidCounted;

	#region Unity Methods
	
	void Start () {
		_surfer = GameObject.Find("Surfer").GetComponent<SurferController>();
		_soundPlayed = false;
	}

	void LateUpdate () {
		Vector3 currentPosition = transform.position;
		currentPosition.x += (_surfer.ForwardVelocity + 7) * Time.deltaTime;

		// Surfer at x = 10 and obstacle at x = 5: the gap of 5 exceeds 4, so it keeps tracking. At
		// x = 7 the gap is 3, so it holds its height.
		if (_surfer.transform.position.x - transform.position.x > 4f) {
			currentPosition.y = Mathf.Clamp(Mathf.SmoothDamp(currentPosition.y, _surfer.transform.position.y, ref _currentVerticalVelocity, 0.5f), -11f, 3.78f);
		} else {
			if (!_soundPlayed) {
				if(_passingSound != null) {
					SoundManager.Instance.PlayOneShot(_passingSound);
				}
				_soundPlayed = true;
			} else {
				if(transform.position.x - _surfer.transform.position.x > 5f && !_avoidCounted) {
					_avoidCounted = true;
					// SharkAvoidCount rises once for each matching mission, so two matching
					// missions add 2.
					int missionsCount = GameManager.Instance.CurrentSurfer.mgroup._missions.Count;
					for (int i = 0; i < missionsCount; i++) {
						SurfMission currentMission = GameManager.Instance.CurrentSurfer.mgroup._missions[i];
						if (currentMission != null) {
							if (currentMission._type == SurfMission.MissionType.SharkAvoidCount) {
								// Since && binds tighter than ||, a mission without a day-time
								// limit always passes. Otherwise TimePosition must lie strictly
								// between the limits.
								if (!currentMission._hasDayTimeLimit || DayNightManager.Instance.TimePosition > currentMission._limitStart && DayNightManager.Instance.TimePosition < currentMission._limitEnd) {
									if (!currentMission._hasSurferLimit || currentMission._surferIndex == GameManager.Instance.GoSurfSave.CurrentSurferIndex) {
										if (_surfer.Alive) {
											_surfer.SharkAvoidCount++;
										}
									}
								}
							}
						}
					}
				} 
			}
		}

		transform.position = currentPosition;
	}
	#endregion Unity Methods
}

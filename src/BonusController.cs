/*
 * Handles collectables: coins, maneuver gems, magnet and life. Update pulls nearby coins toward
 * the surfer while the magnet is on. Pickup plays feedback, schedules removal, and then either
 * adds coins or advances the surfer's trick sequence, mission power-up count and magnet state.
 */
using UnityEngine;

public class BonusController : MonoBehaviour {
	
	[System.Serializable]
	public enum BonusType
	{
		Pipe = 0,
		Maneuver360 = 1,
		Cutback = 2,
		Backflip = 3,
		Superman = 4,
		Coin = 5,
		Life = 6,
		Magnet = 7,
		None = 8
	}
	
	public BonusType _type;
	
	public BonusType Type {
		get {
			return _type;
		}
	}
	
	/// <summary>
	/// Lowest level at which this bonus appears.
	/// </summary>
	public int _unlockLvl = 1;
	
	public Animator _bonusAnimator;
	public float _animDuration = 1f;
	public AudioClip _pickUpSound;
	public AudioClip _sequenceFail;
	
	private SurferController _surfer;
	private UIController _ui;
	
	private Vector3 _currentVelocity;

	// CODE
	void Start ()
	{
		_surfer = GameObject.Find("Surfer").GetComponent<SurferController>();
		_ui = _surfer._uiController;
	}
	
	void Update ()
	{
		if (Type == BonusType.Coin && _surfer.IsMagnetic && _surfer.Alive)
		{
			// Coins head for a point 2 units ahead of the surfer along x rather than the surfer's
			// centre.
			Vector3 finalPos = _surfer.transform.position;
			finalPos.x += 2;
			
			Vector3 distance = (finalPos - transform.position);
			float magnitude = distance.magnitude;
			
			// Only coins within 12 units are attracted, and each glides in over about 0.15
			// seconds.
			if (magnitude <= 12f)
			{
				Vector3 coinsPos = Vector3.SmoothDamp(transform.position, finalPos, ref _currentVelocity, 0.15f);
				transform.position = coinsPos;
			}
		}

	}

	public void Pickup()
	{
		// While the magnet is active, every pickup except coins is ignored completely, with no
		// sound, no removal and no score.
		if (_surfer.IsMagnetic && Type != BonusType.Coin)
		{
			return;
		}
		
		if (_bonusAnimator != null)
			_bonusAnimator.SetTrigger("AnimatePickUp");

		if (_pickUpSound != null)
		{
			SoundManager.Instance.PlayOneShot(_pickUpSound);
		}
		
		// Removal waits for the pickup animation; the string call reaches the private Destroy
		// method below.
		Invoke("Destroy", _animDuration);
		
		if (Type == BonusType.Coin)
		{
			// Coins are worth 2 during backflip mode and 1 otherwise, and they never touch the
			// trick sequence.
			if (_surfer.IsInBackflipMode)
				GameManager.Instance.AddCoin(2);
			else
				GameManager.Instance.AddCoin(1);
			return;
		}
		else
		{
			for ( int i = 0; i < GameManager.Instance.CurrentSurfer.mgroup._missions.Count; i++ )
			{
				SurfMission mission = GameManager.Instance.CurrentSurfer.mgroup._missions[i];
				if(mission != null)
				{
					if (mission._type == SurfMission.MissionType.PowerupCount)
					{
						if (!mission._hasDayTimeLimit || DayNightManager.Instance.TimePosition > mission._limitStart && DayNightManager.Instance.TimePosition < mission._limitEnd)
						{
							if (!mission._hasSurferLimit || mission._surferIndex == GameManager.Instance.GoSurfSave.CurrentSurferIndex)
							{
								// The count goes up once for each matching PowerupCount mission,
								// so two eligible missions add 2.
								_surfer._powerupCount++;
							}
						}
					}
				}
			}
		}
		
		// A different gem type breaks the running sequence and starts a new one at count 1. A
		// repeat of the current type extends the sequence.
		if (_surfer.CurrentBonus != Type)
		{
			if (Type != BonusType.Coin)
			{
				// The failure sound plays only when a sequence was actually in progress.
				if (_surfer.CurrentBonus != BonusType.None)
				{
					if (_sequenceFail != null)
					{
						SoundManager.Instance.PlayOneShot(_sequenceFail);
					}
				}

				_surfer.CurrentBonusCount = 1;
			}
			// During an active bonus the sequence count is still reset, but no new maneuver
			// starts.
			if (_surfer.inBonus)
			{
				return;
			}
			
			if (Type == BonusType.Pipe)
			{
				_ui.InitManeuvers(Type);
				_surfer.CurrentBonus = Type;
			}
			else if (Type == BonusType.Maneuver360)
			{
				_ui.InitManeuvers(Type);
				_surfer.CurrentBonus = Type;
			}
			else if (Type == BonusType.Cutback)
			{
				_ui.InitManeuvers(Type);
				_surfer.CurrentBonus = Type;
			}
			else if (Type == BonusType.Backflip)
			{
				_ui.InitManeuvers(Type);
				_surfer.CurrentBonus = Type;
			}
			else if (Type == BonusType.Superman)
			{
				_ui.InitManeuvers(Type);
				_surfer.CurrentBonus = Type;
			}
			else if (Type == BonusType.Magnet)
			{
				_ui.ActivateMagneticTimer();
				// The magnet clears the trick sequence completely instead of starting one.
				_surfer.CurrentBonus = BonusType.None;
				_surfer.CurrentBonusCount = 0;
				_surfer.SetMagneticOn();	
				
				GameManager.Instance.GoSurfSave.LifeTimeGems++;
			}
			else if (Type != BonusType.Coin)
			{
				_ui.Reset();
			}
		}
		else
		{
			if (_surfer.inBonus)
			{
				return;
			}
			// Repeating the same gem lengthens the sequence and adds one to the UI gem display.
			_surfer.CurrentBonusCount++;
			_ui.AddGem();
		}
	}
	
	void Destroy()
	{
		Destroy(gameObject);
	}
	
}

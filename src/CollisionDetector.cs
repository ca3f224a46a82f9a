/*
 * Routes the surfer's trigger contacts to SurferController. On obstacle zones, the surfer either
 * dies with a death variant chosen by the zone, or, in shark mode, eats the obstacle. While
 * invincible, the surfer instead blows the obstacle up and counts the hit toward matching
 * missions, and every such contact then ends god mode. Eternal zones kill a living surfer
 * regardless of invincibility. Wave, pipe, sky and button zones set the surfer's Inside flags on
 * enter or stay and clear them on exit, and bonus zones hand off to BonusController.Pickup.
 */
using UnityEngine;

public class CollisionDetector : MonoBehaviour
{
	/// <summary>
	/// Surfer whose state every handler here reads and changes; it must be assigned before any
	/// trigger fires.
	/// </summary>
	public SurferController _surfer;

	/// <summary>
	/// Passes straight through to the surfer's DeathPause.
	/// </summary>
	public void DeathPause ()
	{
		_surfer.DeathPause ();
	}

	/// <summary>
	/// Tags are tested as one else-if chain, so a collider is handled by the first matching tag
	/// only.
	/// </summary>
	private void OnTriggerEnter (Collider collider)
	{
		if (collider.gameObject.tag == "DeathZone")
		{
			// Deadly path: shark mode takes priority over dying, and only a real death adds to
			// LifeTimeHits.
			if (!_surfer.IsInvincible) 
			{
				if (_surfer.IsInSharkMode) {
					// Passes 12 to Eat and destroys the obstacle only when it carries an
					// ObstacleController; no lifetime hit is recorded.
					_surfer.Eat (12);
					if (collider.gameObject.GetComponent<ObstacleController> ())
						collider.gameObject.GetComponent<ObstacleController> ().Explode ();
				} else {
					// Plain obstacle death; the Donut, Pelican, Shark and Flying branches below
					// call their own death variants instead.
					_surfer.Die ();
					GameManager.Instance.GoSurfSave.LifeTimeHits += 1;
				}
				
			} else {
				
				// While invincible, colliders without an ObstacleController get no explosion or
				// counting, only the god-mode reset below.
				if (collider.gameObject.GetComponent<ObstacleController>())
				{
					collider.gameObject.GetComponent<ObstacleController>().Explode();
					// Every obstacle destroyed while invincible still counts as a lifetime hit
					// even though the surfer survives.
					GameManager.Instance.GoSurfSave.LifeTimeHits++;

					// Each mission in the current surfer's group is checked on its own, so two
					// matching missions add two to InvincibleCollisionsCount for a single hit.
					int length = GameManager.Instance.CurrentSurfer.mgroup._missions.Count;

					for(int i = 0; i < length; i++)
					{
						SurfMission indexMission = GameManager.Instance.CurrentSurfer.mgroup._missions[i];
						if (indexMission != null)
						{
							// Only InvincibleCollisionsCount missions whose obstacle type equals
							// this obstacle's _name take part; null entries are skipped.
							if (indexMission._type == SurfMission.MissionType.InvincibleCollisionsCount)
							{
								if (indexMission._obstacleName == collider.gameObject.GetComponent<ObstacleController>()._name)
								{
									// Named obstacle types go straight to the time and surfer
									// checks; AnySurfer missions also require the enemy surfer
									// name to be All or equal to this obstacle's _surferName.
									if (indexMission._obstacleName != SurfMission.ObstacleType.AnySurfer)
									{
										// A day-time limit needs DayNightManager's TimePosition
										// strictly between _limitStart and _limitEnd, so the
										// bounds themselves don't count; a surfer limit needs
										// _surferIndex to equal the saved CurrentSurferIndex.
										if (!indexMission._hasDayTimeLimit) {

											if (!indexMission._hasSurferLimit) {

												_surfer.InvincibleCollisionsCount += 1;

											} else if (indexMission._surferIndex == GameManager.Instance.GoSurfSave.CurrentSurferIndex) {

												_surfer.InvincibleCollisionsCount += 1;
											}

										} else if (DayNightManager.Instance.TimePosition > indexMission._limitStart && DayNightManager.Instance.TimePosition < indexMission._limitEnd) {

											if (!indexMission._hasSurferLimit) {

												_surfer.InvincibleCollisionsCount += 1;

											} else if (indexMission._surferIndex == GameManager.Instance.GoSurfSave.CurrentSurferIndex) {

												_surfer.InvincibleCollisionsCount += 1;
											}
										}
									}
									else 
									{
										// Example: an AnySurfer mission with _enemySurfName None
										// counts a hit on any obstacle whose _name is AnySurfer,
										// whatever its _surferName.
										if (indexMission._enemySurfName == SurfMission.SurferType.None || indexMission._enemySurfName == collider.gameObject.GetComponent<ObstacleController> ()._surferName) {

											if (!indexMission._hasDayTimeLimit) {

												if (!indexMission._hasSurferLimit) {

													_surfer.InvincibleCollisionsCount += 1;
												
												} else if (indexMission._surferIndex == GameManager.Instance.GoSurfSave.CurrentSurferIndex) {

													_surfer.InvincibleCollisionsCount += 1;
												}
												
											} else if (DayNightManager.Instance.TimePosition > indexMission._limitStart && DayNightManager.Instance.TimePosition < indexMission._limitEnd) {

												if (!indexMission._hasSurferLimit) {

													_surfer.InvincibleCollisionsCount += 1;
												
												} else if (indexMission._surferIndex == GameManager.Instance.GoSurfSave.CurrentSurferIndex) {

													_surfer.InvincibleCollisionsCount += 1;
												}
											}
										}
									}
								}
							}
						}
					}

					// The invincible hit sound is skipped while a pipe brake, pipe boost or pipe
					// mode is active.
					if (!_surfer.PipeBrakeActive && !_surfer.PipeBoostActive && !_surfer.IsInPipeMode)
						_surfer.PlayInvincibleHitSound ();
				}
			}

			// Runs after any contact with this tag, deadly or not, including colliders without an
			// ObstacleController.
			_surfer.DisableGodMode (true);
		}
		else if(collider.gameObject.tag == "DonutDeathZone")
		{
			// Same flow as DeathZone but with DonutDie, and AnySurfer missions here are not
			// filtered by enemy surfer name.
			if (!_surfer.IsInvincible) 
			{
				if (_surfer.IsInSharkMode) {
					_surfer.Eat (12);
					if (collider.gameObject.GetComponent<ObstacleController> ())
						collider.gameObject.GetComponent<ObstacleController> ().Explode ();
				} else {
					_surfer.DonutDie ();
					GameManager.Instance.GoSurfSave.LifeTimeHits += 1;
				}

			} else {
				
				if (collider.gameObject.GetComponent<ObstacleController>())
				{
					collider.gameObject.GetComponent<ObstacleController>().Explode();
					GameManager.Instance.GoSurfSave.LifeTimeHits++;
					
					int length = GameManager.Instance.CurrentSurfer.mgroup._missions.Count;
					
					for(int i = 0; i < length; i++)
					{
						SurfMission indexMission = GameManager.Instance.CurrentSurfer.mgroup._missions[i];
						if (indexMission != null)
						{
							if (indexMission._type == SurfMission.MissionType.InvincibleCollisionsCount)
							{
								if (indexMission._obstacleName == collider.gameObject.GetComponent<ObstacleController>()._name)
								{
									if (!indexMission._hasDayTimeLimit) {

										if (!indexMission._hasSurferLimit) {

											_surfer.InvincibleCollisionsCount += 1;

										} else if (indexMission._surferIndex == GameManager.Instance.GoSurfSave.CurrentSurferIndex) {

											_surfer.InvincibleCollisionsCount += 1;
										}

									} else if (DayNightManager.Instance.TimePosition > indexMission._limitStart && DayNightManager.Instance.TimePosition < indexMission._limitEnd) {

										if (!indexMission._hasSurferLimit) {

											_surfer.InvincibleCollisionsCount += 1;

										} else if (indexMission._surferIndex == GameManager.Instance.GoSurfSave.CurrentSurferIndex) {

											_surfer.InvincibleCollisionsCount += 1;
										}
									}
								}
							}
						}
					}
					
					if (!_surfer.PipeBrakeActive && !_surfer.PipeBoostActive && !_surfer.IsInPipeMode)
						_surfer.PlayInvincibleHitSound ();
				}
			}

			_surfer.DisableGodMode (true);
		}
		else if(collider.gameObject.tag == "PelicanDeathZone")
		{
			// Same flow with PelicanDie and no enemy-name filter on missions.
			if (!_surfer.IsInvincible) 
			{
				if (_surfer.IsInSharkMode) {
					_surfer.Eat (12);
					if (collider.gameObject.GetComponent<ObstacleController> ())
						collider.gameObject.GetComponent<ObstacleController> ().Explode ();
				} else {
					_surfer.PelicanDie ();
					GameManager.Instance.GoSurfSave.LifeTimeHits += 1;
				}
				
			} else {
				
				if (collider.gameObject.GetComponent<ObstacleController>())
				{
					collider.gameObject.GetComponent<ObstacleController>().Explode();
					GameManager.Instance.GoSurfSave.LifeTimeHits++;

					int length = GameManager.Instance.CurrentSurfer.mgroup._missions.Count;
					
					for(int i = 0; i < length; i++)
					{
						SurfMission indexMission = GameManager.Instance.CurrentSurfer.mgroup._missions[i];
						if (indexMission != null)
						{
							if (indexMission._type == SurfMission.MissionType.InvincibleCollisionsCount)
							{
								if (indexMission._obstacleName == collider.gameObject.GetComponent<ObstacleController>()._name)
								{
									if (!indexMission._hasDayTimeLimit) {

										if (!indexMission._hasSurferLimit) {

											_surfer.InvincibleCollisionsCount += 1;

										} else if (indexMission._surferIndex == GameManager.Instance.GoSurfSave.CurrentSurferIndex) {

											_surfer.InvincibleCollisionsCount += 1;
										}

									} else if (DayNightManager.Instance.TimePosition > indexMission._limitStart && DayNightManager.Instance.TimePosition < indexMission._limitEnd) {

										if (!indexMission._hasSurferLimit) {

											_surfer.InvincibleCollisionsCount += 1;

										} else if (indexMission._surferIndex == GameManager.Instance.GoSurfSave.CurrentSurferIndex) {

											_surfer.InvincibleCollisionsCount += 1;
										}
									}
								}
							}
						}
					}
					
					if (!_surfer.PipeBrakeActive && !_surfer.PipeBoostActive && !_surfer.IsInPipeMode)
						_surfer.PlayInvincibleHitSound ();
				}
			}
			
			_surfer.DisableGodMode (true);
		}
		else if(collider.gameObject.tag == "SharkDeathZone")
		{
			// Same flow with SharkDie; shark mode still eats these obstacles instead of dying.
			if (!_surfer.IsInvincible) 
			{
				if (_surfer.IsInSharkMode) {
					_surfer.Eat (12);
					if (collider.gameObject.GetComponent<ObstacleController> ())
						collider.gameObject.GetComponent<ObstacleController> ().Explode ();
				} else {
					_surfer.SharkDie ();
					GameManager.Instance.GoSurfSave.LifeTimeHits += 1;
				}
				
			} else {
				
				if (collider.gameObject.GetComponent<ObstacleController>())
				{
					collider.gameObject.GetComponent<ObstacleController>().Explode();
					GameManager.Instance.GoSurfSave.LifeTimeHits++;

					int length = GameManager.Instance.CurrentSurfer.mgroup._missions.Count;
					
					for(int i = 0; i < length; i++)
					{
						SurfMission indexMission = GameManager.Instance.CurrentSurfer.mgroup._missions[i];
						if (indexMission != null)
						{
							if (indexMission._type == SurfMission.MissionType.InvincibleCollisionsCount)
							{
								if (indexMission._obstacleName == collider.gameObject.GetComponent<ObstacleController>()._name)
								{
									if (!indexMission._hasDayTimeLimit) {

										if (!indexMission._hasSurferLimit) {

											_surfer.InvincibleCollisionsCount += 1;

										} else if (indexMission._surferIndex == GameManager.Instance.GoSurfSave.CurrentSurferIndex) {

											_surfer.InvincibleCollisionsCount += 1;
										}

									} else if (DayNightManager.Instance.TimePosition > indexMission._limitStart && DayNightManager.Instance.TimePosition < indexMission._limitEnd) {

										if (!indexMission._hasSurferLimit) {

											_surfer.InvincibleCollisionsCount += 1;

										} else if (indexMission._surferIndex == GameManager.Instance.GoSurfSave.CurrentSurferIndex) {

											_surfer.InvincibleCollisionsCount += 1;
										}
									}
								}
							}
						}
					}
					
					if (!_surfer.PipeBrakeActive && !_surfer.PipeBoostActive && !_surfer.IsInPipeMode)
						_surfer.PlayInvincibleHitSound ();
				}
			}
			
			_surfer.DisableGodMode (true);
		}
		else if(collider.gameObject.tag == "FlyingDeathZone")
		{
			// Same flow with AirDie.
			if (!_surfer.IsInvincible) 
			{
				if (_surfer.IsInSharkMode) {
					_surfer.Eat (12);
					if (collider.gameObject.GetComponent<ObstacleController> ())
						collider.gameObject.GetComponent<ObstacleController> ().Explode ();
				} else {
					_surfer.AirDie ();
					GameManager.Instance.GoSurfSave.LifeTimeHits += 1;
				}
				
			} else {
				
				if (collider.gameObject.GetComponent<ObstacleController>())
				{
					collider.gameObject.GetComponent<ObstacleController>().Explode();
					GameManager.Instance.GoSurfSave.LifeTimeHits++;

					int length = GameManager.Instance.CurrentSurfer.mgroup._missions.Count;
					
					for(int i = 0; i < length; i++)
					{
						SurfMission indexMission = GameManager.Instance.CurrentSurfer.mgroup._missions[i];
						if (indexMission != null)
						{
							if (indexMission._type == SurfMission.MissionType.InvincibleCollisionsCount)
							{
								if (indexMission._obstacleName == collider.gameObject.GetComponent<ObstacleController>()._name)
								{
									if (!indexMission._hasDayTimeLimit) {

										if (!indexMission._hasSurferLimit) {

											_surfer.InvincibleCollisionsCount += 1;

										} else if (indexMission._surferIndex == GameManager.Instance.GoSurfSave.CurrentSurferIndex) {

											_surfer.InvincibleCollisionsCount += 1;
										}

									} else if (DayNightManager.Instance.TimePosition > indexMission._limitStart && DayNightManager.Instance.TimePosition < indexMission._limitEnd) {

										if (!indexMission._hasSurferLimit) {

											_surfer.InvincibleCollisionsCount += 1;

										} else if (indexMission._surferIndex == GameManager.Instance.GoSurfSave.CurrentSurferIndex) {

											_surfer.InvincibleCollisionsCount += 1;
										}
									}
								}
							}
						}
					}
					
					if (!_surfer.PipeBrakeActive && !_surfer.PipeBoostActive && !_surfer.IsInPipeMode)
						_surfer.PlayInvincibleHitSound ();
				}
			}
			
			_surfer.DisableGodMode (true);
		}
		else if(collider.gameObject.tag == "EternalDeathZone")
		{
			// Kills regardless of invincibility or shark mode; only a living surfer is killed and
			// counted.
			if (_surfer.Alive) {
				_surfer.Die();
				GameManager.Instance.GoSurfSave.LifeTimeHits += 1;
				// An invincible surfer still dies here, but also hears the invincible hit sound.
				if(_surfer.IsInvincible) 
					_surfer.PlayInvincibleHitSound ();

				_surfer.DisableGodMode (true);
			}
		}
		else if(collider.gameObject.tag == "EternalDeathBottonZone")
		{
			if (_surfer.Alive) {
				// This bottom variant uses WaterDie in place of Die.
				_surfer.WaterDie();
				GameManager.Instance.GoSurfSave.LifeTimeHits += 1;
				if(_surfer.IsInvincible) 
					_surfer.PlayInvincibleHitSound ();

				_surfer.DisableGodMode (true);
			}
		}
		else if(collider.gameObject.tag == "WaveZone")
		{
			_surfer.InsideWaveZone = true;

			// With inverted controls the wave gets inverted gravity; SkyZone entry below restores
			// normal gravity.
			if(GameManager.Instance.GoSurfSave.IsControlInverted)
				_surfer.SetInvertedGravity();

			// Entering a wave while in pipe mode inside a pipe zone ends pipe mode; InsidePipeZone
			// itself is left as it was.
			if (_surfer.IsInPipeMode)
				if(_surfer.InsidePipeZone)
					_surfer.OnExitPipeMode();
		}
		else if(collider.gameObject.tag == "EmptyWaveZone")
		{

			// Torpedo mode starts only outside pipe mode, but the zone is deactivated either way,
			// so it can't fire again until something re-enables it.
			if (!_surfer.IsInPipeMode)
				_surfer.StartTorpedoMode();
			collider.gameObject.SetActive(false); 
		}
		else if(collider.gameObject.tag == "PipeZone")
		{
			// A pipe zone also counts as a wave zone.
			_surfer.InsideWaveZone = true;
			_surfer.InsidePipeZone = true;
		}
		else if(collider.gameObject.tag == "BonusZone")
		{
            collider.gameObject.GetComponent<BonusController>().Pickup();
		}
		else if(collider.gameObject.tag == "SkyZone")
		{
		   // Undoes the inverted gravity set on wave entry; with normal controls nothing changes.
		   if(GameManager.Instance.GoSurfSave.IsControlInverted)
			   _surfer.SetNormalGravity();

		}
	}

	/// <summary>
	/// Leaving a pipe zone clears InsideWaveZone but not InsidePipeZone.
	/// </summary>
	private void OnTriggerExit(Collider collider)
	{
		if (collider.gameObject.tag == "WaveZone" || collider.gameObject.tag == "PipeZone") {
			_surfer.InsideWaveZone = false;
		}
		if (collider.gameObject.tag == "SkyZone") {
			_surfer.InsideSkyZone = false;
		}
		if (collider.gameObject.tag == "ButtonReleaseZone") {
			_surfer.InsideReleaseZone = false;
		}
		if (collider.gameObject.tag == "ButtonPressZone") {
			_surfer.InsidePressZone = false;
		}
		
	}

	/// <summary>
	/// Reasserts the flags every physics step while overlapping, so a flag cleared by leaving one
	/// zone is set again while another still overlaps; sky and button flags are only ever set here.
	/// </summary>
	private void OnTriggerStay(Collider collider)
	{
		if (collider.gameObject.tag == "WaveZone" || collider.gameObject.tag == "PipeZone") {
			_surfer.InsideWaveZone = true;
		}
		if (collider.gameObject.tag == "SkyZone") {
			_surfer.InsideSkyZone = true;
		}
		if (collider.gameObject.tag == "ButtonReleaseZone") {
			_surfer.InsideReleaseZone = true;
		}
		if (collider.gameObject.tag == "ButtonPressZone") {
			_surfer.InsidePressZone = true;
		}
	}

	/// <summary>
	/// Public entry that puts the surfer into pipe mode through OnEnterPipeMode.
	/// </summary>
	public void SetSurferToPipe()
	{
		_surfer.OnEnterPipeMode();
	}
}

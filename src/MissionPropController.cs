using UnityEngine;

public class MissionPropController : MonoBehaviour {

	public SurfMission.PropType _name;
	private BoxCollider boxCollider;
	private Rigidbody rigidBody;
	private bool _triggered = false;

	void Start () 
	{
		boxCollider = gameObject.AddComponent<BoxCollider>();
		rigidBody = gameObject.AddComponent<Rigidbody>();
		rigidBody.isKinematic = true;
		rigidBody.useGravity = false;
		_triggered = false;
	}

	void OnBecameVisible()
	{

	}

	void OnTriggerStay(Collider other)
	{
		//mission prop spore ganhou alcance máximo vertical para spotar os props
		if (other.gameObject.tag == "CenterViewForMissions" && GameManager.Instance.CurrentSurfer.PreGameEnded)
		{
			//verify if it is PropSpottingCount mission
			int size = GameManager.Instance.CurrentSurfer.mgroup._missions.Count;
			//one sighting counts for every matching mission
			bool triggered = _triggered;

			for(int i = 0; i < size; i++)
			{
				SurfMission mission = GameManager.Instance.CurrentSurfer.mgroup._missions[i];

				if (mission != null)
				{
					if (mission._type == SurfMission.MissionType.PropSpottingCount)
					{
						if (mission._propName == _name)
						{
							//verifies if mission has or not day/time limit
							if (mission._hasDayTimeLimit)
							{
								//verifies if mission has or not time limit
								if (DayNightManager.Instance.TimePosition > mission._limitStart && DayNightManager.Instance.TimePosition < mission._limitEnd)
								{
									//verify if it has surfer limitation
									if (mission._hasSurferLimit)
									{
										//verify if it is the correct surfer
										if(mission._surferIndex == GameManager.Instance.GoSurfSave.CurrentSurferIndex)
										{
											if (mission._propName == _name)
											{
												if (triggered == false)
												{
													GameManager.Instance.CurrentSurfer.PropSpottingCount[i] = GameManager.Instance.CurrentSurfer.PropSpottingCount[i] + 1;
													_triggered = true;
												}
											}
										}
									}
									else //not surfer limitation
									{
										if (triggered == false)
										{
											GameManager.Instance.CurrentSurfer.PropSpottingCount[i] = GameManager.Instance.CurrentSurfer.PropSpottingCount[i] + 1;

											_triggered = true;
										}
									}
								}
							}
							else //not has day/time
							{
								//verifies if it is unlimited surfer
								if (mission._hasSurferLimit)
								{
									//verify if it is the correct surfer
									if (mission._surferIndex == GameManager.Instance.GoSurfSave.CurrentSurferIndex)
									{
										if (mission._propName == _name)
										{
											if (triggered == false)
											{
												GameManager.Instance.CurrentSurfer.PropSpottingCount[i] = GameManager.Instance.CurrentSurfer.PropSpottingCount[i] + 1;

												_triggered = true;
											}
										}
									}
								}
								else //not surfer limitation
								{
									if (triggered == false)
									{
										GameManager.Instance.CurrentSurfer.PropSpottingCount[i] = GameManager.Instance.CurrentSurfer.PropSpottingCount[i] + 1;

										_triggered = true;
									}
								}
							}
						}
					}
				}
			}
			
		}
	}
}

/*
 * Marks a spot where something can be placed. It holds the kind of thing (obstacles, bonus, enemy
 * surfer, coin or air obstacle) and, for bonuses, which bonus. Both values are serialized for the
 * inspector and exposed through properties, and in the editor a small sphere colored by type is
 * drawn.
 */
using UnityEngine;

public class SpawnPointController : MonoBehaviour
{
	[System.Serializable]
	public enum SpawnPointType
	{
		StaticObstacle,
		LeftMovingObstacle,
		RightMovingObstacle,
		UpMovingObstacle,
		DownMovingObstacle,
		Bonus,
		EnemySurfer,
		Coin,
		AirObstacle,
	}

	[System.Serializable]
	public enum SpawnBonusType
	{
		Any,
		Maneuver360,
		Pipe,
		Cutback,
		Backflip,
		Superman,
		Magnetic
	}

	[SerializeField]
	private SpawnPointType _type;
	
	[SerializeField]
	private SpawnBonusType _bonusType;
	
	public SpawnPointType Type {
		get {
			return _type;
		}
		set {
			_type = value;
		}
	}
	
	public SpawnBonusType BonusType {
		get {
			return _bonusType;
		}
		set {
			_bonusType = value;
		}
	}

	/// <summary>
	/// Bonus points are green, enemy surfers blue and coins yellow. Every obstacle type, including
	/// air obstacles, is red.
	/// </summary>
	private void OnDrawGizmos() {
		if(Type == SpawnPointType.Bonus)
		{
			Gizmos.color = Color.green;
		}
		else if(Type == SpawnPointType.EnemySurfer)
		{
			Gizmos.color = Color.blue;
		}
		else if(Type == SpawnPointType.Coin)
		{
			Gizmos.color = Color.yellow;
		}
		else
		{
			Gizmos.color = Color.red;
		}

		Gizmos.DrawWireSphere(transform.position, 0.2f);
	}
}

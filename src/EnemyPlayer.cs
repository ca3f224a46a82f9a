/*
 * Plain holder for an opponent's name, photo sprite, Facebook id and score, all set by the
 * constructor.
 */
using UnityEngine;

public class EnemyPlayer
{
		public EnemyPlayer (string name, Sprite photoSprite, string facebookID, int score)
		{
			Name = name;
			PhotoSprite = photoSprite;
			FacebookID = facebookID;
			Score = score;
		}

		public string Name {
			get;
			set;
		}

		public string FacebookID {
			get;
			set;
		}

		public int Score {
			get;
			set;
		}

		public Sprite PhotoSprite {
			get;
			set;
		}
}

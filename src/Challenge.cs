/*
 * Plain data record of one challenge between a player and a rival: their ids, names and scores,
 * the end, seen and poked times, and a finished flag.
 */
using System;
using System.Collections.Generic;

public class Challenge
{
		public Challenge ()
		{
			// Starts SpawnedSequence empty, so a new challenge never has a null list.
			SpawnedSequence = new List<int> ();
		}

		public int ChallengeID {
			get;
			set;
		}

		public int PlayerID {
			get;
			set;
		}

		public string PlayerName {
			get;
			set;
		}

		public string FacebookPlayerID {
			get;
			set;
		}

		public int ScorePlayer {
			get;
			set;
		}

		public int PlayerRivalID {
			get;
			set;
		}

		public string PlayerRivalName {
			get;
			set;
		}

		public string FacebookPlayerRivalID {
			get;
			set;
		}

		public int ScorePlayerRival {
			get;
			set;
		}

		public DateTime EndDate {
			get;
			set;
		}

		public DateTime SeenAt {
			get;
			set;
		}

		public DateTime PokedAt {
			get;
			set;
		}

		public bool ItsOver {
			get;
			set;
		}

		public List<int> SpawnedSequence {
			get;
			set;
		}
}

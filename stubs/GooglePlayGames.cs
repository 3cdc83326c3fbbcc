// Stand-in for the Google Play Games plug-in (a sign-in and leaderboard service, not rebuilt): a local
// player always signs in; the best score reported to each board is kept while the player runs.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform, ILocalUser
	{
		public static bool DebugLogEnabled;
		Dictionary<string, long> boards = new Dictionary<string, long>();

		public bool authenticated { get; private set; }
		public ILocalUser localUser => this;

		/// <summary>Makes Play Games the platform behind Social.</summary>
		public static void Activate() => Social.Active = new PlayGamesPlatform();

		public void Authenticate(Action<bool> callback)
		{
			authenticated = true;
			Console.WriteLine("Play Games: signed in");
			callback(true);
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			boards[board] = boards.TryGetValue(board, out long best) ? Math.Max(best, score) : score;
			Console.WriteLine("Play Games: score " + score + " reported to " + board);
			callback(true);
		}

		public void ShowLeaderboardUI()
		{
			Console.WriteLine("Play Games leaderboard:" + (boards.Count == 0 ? " no scores yet" : ""));
			foreach (KeyValuePair<string, long> board in boards)
				Console.WriteLine("  " + board.Key + ": best " + board.Value);
		}
	}
}

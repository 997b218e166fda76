// Stand-in for Unity's Social API (Game Center / Google Play): sign-in, achievements and leaderboards kept in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	// Callbacks run at once. Reports fail (false) until the local user has authenticated.
	public static class Social
	{
		public static ILocalUser localUser => LocalPlatform.user;

		public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			bool ok = LocalPlatform.user.authenticated && !string.IsNullOrEmpty(achievementID);
			if (ok) LocalPlatform.achievements[achievementID] = Math.Max(progress, LocalPlatform.achievements.TryGetValue(achievementID, out var p) ? p : 0);
			callback?.Invoke(ok);
		}

		// Keeps each player's best score per board.
		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			bool ok = LocalPlatform.user.authenticated && !string.IsNullOrEmpty(board);
			if (ok) LocalPlatform.AddScore(board, LocalPlatform.user.id, score);
			callback?.Invoke(ok);
		}

		// The board's scores, best first.
		public static void LoadScores(string board, Action<IScore[]> callback)
			=> callback?.Invoke(LocalPlatform.scores.Where(s => s.leaderboardID == board).OrderByDescending(s => s.value).ToArray<IScore>());
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser { string id { get; } void Authenticate(Action<bool> callback); bool authenticated { get; } }
	public interface IScore { string leaderboardID { get; } string userID { get; } long value { get; } }

	// What the stand-in platform holds, for hosts and tests.
	public static class LocalPlatform
	{
		public const string LocalUserID = "G:local-player";
		public static readonly Dictionary<string, double> achievements = new Dictionary<string, double>();
		public static readonly List<Score> scores = new List<Score>();
		internal static LocalUser user = new LocalUser();

		public static void AddScore(string board, string userID, long value)
		{
			var s = scores.Find(x => x.leaderboardID == board && x.userID == userID);
			if (s == null) scores.Add(new Score { leaderboardID = board, userID = userID, value = value });
			else if (value > s.value) s.value = value;
		}

		// Signs out and forgets everything reported.
		public static void Reset() { achievements.Clear(); scores.Clear(); user = new LocalUser(); }

		public class Score : IScore
		{
			public string leaderboardID { get; set; }
			public string userID { get; set; }
			public long value { get; set; }
		}

		internal class LocalUser : ILocalUser
		{
			public string id => authenticated ? LocalUserID : "0";
			public bool authenticated { get; private set; }
			public void Authenticate(Action<bool> callback) { authenticated = true; callback?.Invoke(true); }
		}
	}
}

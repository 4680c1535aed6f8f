// Stand-in for Stan's Assets Ultimate Mobile game services (UM_GameServiceManager, UM_ConnectionState,
// UM_PlayerTemplate) over Google Play Games: Connect signs in this device's local player on a later
// frame and raises OnPlayerConnected (or, when a test's own call refuses the sign-in,
// OnPlayerDisconnected). Scores and achievements are kept (best score per leaderboard, progress per
// achievement) and printed; the "UI" calls print what is kept.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum UM_ConnectionState
{
	UNDEFINED,
	CONNECTING,
	CONNECTED,
	DISCONNECTED,
}

public class UM_PlayerTemplate
{
	public UM_PlayerTemplate(string playerId, string name)
	{
		PlayerId = playerId;
		Name = name;
	}

	public string PlayerId { get; private set; }

	public string Name { get; private set; }
}

public class UM_GameServiceManager : SA.Common.Pattern.Singleton<UM_GameServiceManager>
{
	const float kSignInSeconds = 0.5f;

	public static event Action OnPlayerConnected;
	public static event Action OnPlayerDisconnected;

	/// <summary>Test-only: the player refuses (or cannot do) the next sign-ins.</summary>
	public static bool StandInRefuseSignIn;

	readonly Dictionary<string, long> _bestScores = new Dictionary<string, long>();
	readonly Dictionary<string, float> _achievements = new Dictionary<string, float>();

	UM_GameServiceManager()
	{
		ConnectionSate = UM_ConnectionState.UNDEFINED;
	}

	public UM_ConnectionState ConnectionSate { get; private set; }

	public UM_PlayerTemplate Player { get; private set; }

	bool IsConnected
	{
		get { return ConnectionSate == UM_ConnectionState.CONNECTED; }
	}

	public void Connect()
	{
		if (ConnectionSate == UM_ConnectionState.CONNECTED || ConnectionSate == UM_ConnectionState.CONNECTING)
		{
			Debug.Log("UM_GameServiceManager: Connect: already " + ConnectionSate);
			return;
		}

		ConnectionSate = UM_ConnectionState.CONNECTING;
		Debug.Log("UM_GameServiceManager: connecting");

		Engine.Later(() =>
		{
			if (StandInRefuseSignIn)
			{
				ConnectionSate = UM_ConnectionState.DISCONNECTED;
				Player = null;
				Debug.Log("UM_GameServiceManager: sign-in failed");
				if (OnPlayerDisconnected != null)
					OnPlayerDisconnected();
				return;
			}

			Player = LocalPlayer();
			ConnectionSate = UM_ConnectionState.CONNECTED;
			Debug.Log("UM_GameServiceManager: connected as " + Player.Name + " (" + Player.PlayerId + ")");
			if (OnPlayerConnected != null)
				OnPlayerConnected();
		}, kSignInSeconds);
	}

	/// <summary>The account of this device: its id is derived from the device's identifier.</summary>
	static UM_PlayerTemplate LocalPlayer()
	{
		string device = SystemInfo.deviceUniqueIdentifier ?? string.Empty;

		ulong hash = 14695981039346656037UL;    // FNV-1a
		foreach (char c in device)
		{
			hash ^= c;
			hash *= 1099511628211UL;
		}

		string id = "g" + hash.ToString("D20");
		return new UM_PlayerTemplate(id, "Player" + id.Substring(id.Length - 4));
	}

	public void SubmitScore(string leaderBoardId, long score, long context)
	{
		if (!IsConnected)
		{
			Debug.Log("UM_GameServiceManager: SubmitScore " + leaderBoardId + " " + score + ": not connected");
			return;
		}

		long best;
		if (!_bestScores.TryGetValue(leaderBoardId, out best) || score > best)
			_bestScores[leaderBoardId] = score;

		Debug.Log("UM_GameServiceManager: score " + score + " submitted to " + leaderBoardId + ", best " + _bestScores[leaderBoardId]);
	}

	public void IncrementAchievement(string achievementId, float percentages)
	{
		if (!IsConnected)
		{
			Debug.Log("UM_GameServiceManager: IncrementAchievement " + achievementId + ": not connected");
			return;
		}

		float progress;
		_achievements.TryGetValue(achievementId, out progress);
		_achievements[achievementId] = Math.Min(100f, progress + percentages);
		Debug.Log("UM_GameServiceManager: achievement " + achievementId + " at " + _achievements[achievementId] + "%");
	}

	public void UnlockAchievement(string achievementId)
	{
		if (!IsConnected)
		{
			Debug.Log("UM_GameServiceManager: UnlockAchievement " + achievementId + ": not connected");
			return;
		}

		_achievements[achievementId] = 100f;
		Debug.Log("UM_GameServiceManager: achievement " + achievementId + " unlocked");
	}

	public void ShowLeaderBoardUI(string leaderBoardId)
	{
		long best;
		string text = _bestScores.TryGetValue(leaderBoardId, out best) ? "best " + best : "no score";
		Debug.Log("UM_GameServiceManager: leaderboard " + leaderBoardId + ": " + text);
	}

	public void ShowAchievementsUI()
	{
		string text = _achievements.Count == 0 ? "none"
			: string.Join(", ", _achievements.Select(a => a.Key + " " + a.Value + "%"));
		Debug.Log("UM_GameServiceManager: achievements: " + text);
	}

	/// <summary>Test-only: signs out, forgets scores and achievements and every listener (a fresh device).</summary>
	public static void StandInReset()
	{
		StandInDrop();
		OnPlayerConnected = null;
		OnPlayerDisconnected = null;
		StandInRefuseSignIn = false;
	}
}

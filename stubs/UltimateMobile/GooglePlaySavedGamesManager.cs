// Stand-in for Stan's Assets Android Native Google Play Saved Games (GooglePlaySavedGamesManager,
// GP_Snapshot, GP_SnapshotMeta, GP_SnapshotConflict, GP_SpanshotLoadResult - "Spanshot" is the SDK's
// own spelling). Snapshots are kept by signed-in player and name in one JSON file: its path comes
// from the environment variable SAVEDGAMES_FILE (default: next to the PlayerPrefs file, named after
// it). Results come on a later frame: CreateNewSnapshot stores the snapshot and raises
// ActionGameSaveResult; LoadSpanshotByName raises ActionGameSaveLoaded with the stored snapshot, or
// a failure when it was never saved. Without a signed-in player both fail. Devices (each with its
// own PlayerPrefs file) that share the file share the player's snapshots: a save over a snapshot
// that another device wrote after this one last read or wrote it raises ActionConflict (the stored
// snapshot and this one) and stores nothing until the game resolves it with the one to keep.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

public class GP_SnapshotMeta
{
	public string Title { get; internal set; }

	public string Description { get; internal set; }

	public long LastModifiedTimestamp { get; internal set; }

	public long TotalPlayedTime { get; internal set; }
}

public class GP_Snapshot
{
	public GP_SnapshotMeta meta { get; internal set; }

	public string stringData { get; internal set; }
}

public class GP_SpanshotLoadResult
{
	internal GP_SpanshotLoadResult(bool succeeded, GP_Snapshot snapshot, string message)
	{
		IsSucceeded = succeeded;
		Snapshot = snapshot;
		Message = message;
	}

	public bool IsSucceeded { get; private set; }

	public bool IsFailed
	{
		get { return !IsSucceeded; }
	}

	public GP_Snapshot Snapshot { get; private set; }

	public string Message { get; private set; }
}

public class GP_SnapshotConflict
{
	internal GP_SnapshotConflict(GP_Snapshot snapshot, GP_Snapshot conflictingSnapshot)
	{
		Snapshot = snapshot;
		ConflictingSnapshot = conflictingSnapshot;
	}

	public GP_Snapshot Snapshot { get; private set; }

	public GP_Snapshot ConflictingSnapshot { get; private set; }

	/// <summary>Keeps the chosen snapshot, as a save of it.</summary>
	public void Resolve(GP_Snapshot snapshot)
	{
		GooglePlaySavedGamesManager.Instance.Store(snapshot.meta.Title, snapshot.meta.Description,
			snapshot.stringData, snapshot.meta.TotalPlayedTime);
	}
}

public class GooglePlaySavedGamesManager : SA.Common.Pattern.Singleton<GooglePlaySavedGamesManager>
{
	public static event Action<GP_SpanshotLoadResult> ActionGameSaveResult;
	public static event Action<GP_SpanshotLoadResult> ActionGameSaveLoaded;
	public static event Action<GP_SnapshotConflict> ActionConflict;

	// Snapshot name -> the version (last modified) this device last read or wrote.
	readonly Dictionary<string, long> _knownVersions = new Dictionary<string, long>();

	GooglePlaySavedGamesManager()
	{
	}

	// This device: its PlayerPrefs file.
	static string DeviceId
	{
		get { return Path.GetFullPath(PlayerPrefs.filePath); }
	}

	static string FilePath
	{
		get
		{
			string path = Environment.GetEnvironmentVariable("SAVEDGAMES_FILE");
			if (!string.IsNullOrEmpty(path))
				return path;

			string prefs = PlayerPrefs.filePath;
			return Path.Combine(Path.GetDirectoryName(prefs) ?? string.Empty,
				Path.GetFileNameWithoutExtension(prefs) + ".savedgames.json");
		}
	}

	// The signed-in player's id, or null when no player is signed in.
	static string PlayerId
	{
		get
		{
			UM_GameServiceManager services = UM_GameServiceManager.Instance;
			return services.ConnectionSate == UM_ConnectionState.CONNECTED && services.Player != null
				? services.Player.PlayerId : null;
		}
	}

	public void CreateNewSnapshot(string name, string description, Texture2D coverImage, string spanshotData, long PlayedTime)
	{
		if (PlayerId == null)
		{
			Debug.Log("GooglePlaySavedGames: save of " + name + " failed: no player signed in");
			Engine.Later(() => Raise(ActionGameSaveResult, new GP_SpanshotLoadResult(false, null, "not signed in")));
			return;
		}

		StoredSnapshot stored;
		long known;
		Dictionary<string, StoredSnapshot> snapshots;
		if (ReadFile().TryGetValue(PlayerId, out snapshots) && snapshots.TryGetValue(name, out stored)
			&& stored.writer != DeviceId && !(_knownVersions.TryGetValue(name, out known) && known == stored.lastModified))
		{
			var conflict = new GP_SnapshotConflict(ToSnapshot(name, stored),
				NewSnapshot(name, description, spanshotData, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), PlayedTime));
			Debug.Log("GooglePlaySavedGames: save of " + name + " conflicts with the snapshot of another device");
			Engine.Later(() => Raise(ActionConflict, conflict));
			return;
		}

		Store(name, description, spanshotData, PlayedTime);
	}

	static GP_Snapshot NewSnapshot(string name, string description, string data, long lastModified, long playedTime)
	{
		return new GP_Snapshot
		{
			stringData = data ?? string.Empty,
			meta = new GP_SnapshotMeta
			{
				Title = name,
				Description = description ?? string.Empty,
				LastModifiedTimestamp = lastModified,
				TotalPlayedTime = playedTime,
			},
		};
	}

	static GP_Snapshot ToSnapshot(string name, StoredSnapshot stored)
	{
		return NewSnapshot(name, stored.description, stored.data, stored.lastModified, stored.playedTime);
	}

	internal void Store(string name, string description, string data, long playedTime)
	{
		string playerId = PlayerId;
		if (playerId == null)
		{
			Engine.Later(() => Raise(ActionGameSaveResult, new GP_SpanshotLoadResult(false, null, "not signed in")));
			return;
		}

		GP_Snapshot snapshot = NewSnapshot(name, description, data, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), playedTime);

		Dictionary<string, Dictionary<string, StoredSnapshot>> all = ReadFile();
		Dictionary<string, StoredSnapshot> snapshots;
		if (!all.TryGetValue(playerId, out snapshots))
			all[playerId] = snapshots = new Dictionary<string, StoredSnapshot>();

		snapshots[name] = new StoredSnapshot
		{
			description = snapshot.meta.Description,
			data = snapshot.stringData,
			lastModified = snapshot.meta.LastModifiedTimestamp,
			playedTime = playedTime,
			writer = DeviceId,
		};
		WriteFile(all);
		_knownVersions[name] = snapshot.meta.LastModifiedTimestamp;

		Debug.Log("GooglePlaySavedGames: snapshot " + name + " saved (" + snapshot.stringData.Length + " characters)");
		Engine.Later(() => Raise(ActionGameSaveResult, new GP_SpanshotLoadResult(true, snapshot, "saved")));
	}

	public void LoadSpanshotByName(string name)
	{
		string playerId = PlayerId;
		GP_SpanshotLoadResult result;

		Dictionary<string, StoredSnapshot> snapshots;
		StoredSnapshot stored;
		if (playerId == null)
		{
			result = new GP_SpanshotLoadResult(false, null, "not signed in");
		}
		else if (ReadFile().TryGetValue(playerId, out snapshots) && snapshots.TryGetValue(name, out stored))
		{
			result = new GP_SpanshotLoadResult(true, ToSnapshot(name, stored), "loaded");
			_knownVersions[name] = stored.lastModified;
		}
		else
		{
			result = new GP_SpanshotLoadResult(false, null, "no snapshot " + name);
		}

		Debug.Log("GooglePlaySavedGames: load of " + name + ": " + result.Message);
		Engine.Later(() => Raise(ActionGameSaveLoaded, result));
	}

	static void Raise<T>(Action<T> handlers, T arg)
	{
		if (handlers != null)
			handlers(arg);
	}

	class StoredSnapshot
	{
		public string description { get; set; }
		public string data { get; set; }
		public long lastModified { get; set; }
		public long playedTime { get; set; }
		public string writer { get; set; }
	}

	// The file: player id -> snapshot name -> snapshot.
	static Dictionary<string, Dictionary<string, StoredSnapshot>> ReadFile()
	{
		string path = FilePath;
		if (!File.Exists(path))
			return new Dictionary<string, Dictionary<string, StoredSnapshot>>();

		return JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, StoredSnapshot>>>(File.ReadAllText(path))
			?? new Dictionary<string, Dictionary<string, StoredSnapshot>>();
	}

	static void WriteFile(Dictionary<string, Dictionary<string, StoredSnapshot>> all)
	{
		string path = FilePath;
		string dir = Path.GetDirectoryName(path);
		if (!string.IsNullOrEmpty(dir))
			Directory.CreateDirectory(dir);

		File.WriteAllText(path, JsonSerializer.Serialize(all, new JsonSerializerOptions { WriteIndented = true }));
	}

	/// <summary>Test-only: drops every listener (the file stays: it is the cloud).</summary>
	public static void StandInReset()
	{
		StandInDrop();
		ActionGameSaveResult = null;
		ActionGameSaveLoaded = null;
		ActionConflict = null;
	}
}

// Stand-in for Unity Remote Settings (UnityEngine.RemoteSettings): serves the values of its own
// settings file, Resources/remote-settings.json (one flat JSON object: key -> bool, number or string),
// as Unity serves the values of the last fetch. Only what the game uses: GetBool, GetString, Updated.
// A missing key, or a value of another type, gives the caller's default, as in Unity.
// The settings arrive once, on a later frame after the first listener subscribes to Updated.
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine
{
	public static class RemoteSettings
	{
		const string kSettingsPath = "remote-settings";

		public delegate void UpdatedEventHandler();

		static UpdatedEventHandler s_updated;
		static bool s_fetched;

		public static event UpdatedEventHandler Updated
		{
			add
			{
				s_updated += value;
				if (s_fetched)
					return;
				s_fetched = true;
				Engine.Later(() => { if (s_updated != null) s_updated(); });
			}
			remove { s_updated -= value; }
		}

		public static void StandInReset()
		{
			s_updated = null;
			s_fetched = false;
		}

		public static bool GetBool(string key, bool defaultValue = false)
		{
			JsonElement value;
			if (!TryGetValue(key, out value))
				return defaultValue;

			if (value.ValueKind == JsonValueKind.True)
				return true;
			if (value.ValueKind == JsonValueKind.False)
				return false;

			return defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			JsonElement value;
			if (!TryGetValue(key, out value) || value.ValueKind != JsonValueKind.String)
				return defaultValue;

			return value.GetString();
		}

		static bool TryGetValue(string key, out JsonElement value)
		{
			value = default(JsonElement);

			TextAsset asset = Resources.Load<TextAsset>(kSettingsPath);
			if (asset == null)
			{
				Debug.Log("RemoteSettings: no settings file Resources/" + kSettingsPath + ".json; serving defaults");
				return false;
			}

			using (JsonDocument doc = JsonDocument.Parse(asset.text))
			{
				if (doc.RootElement.ValueKind != JsonValueKind.Object)
					return false;

				JsonElement found;
				if (!doc.RootElement.TryGetProperty(key, out found))
					return false;

				value = found.Clone();
				return true;
			}
		}
	}
}

// Stand-in for Stan's Assets Ultimate Mobile banner ads (UM_AdManager, with AdMob's GADBannerSize):
// keeps the banners it created - id, anchor, size, visible or not - and prints each change. No ad
// network: a banner is an entry here.
using System.Collections.Generic;
using UnityEngine;

public enum GADBannerSize
{
	BANNER,
	SMART_BANNER,
}

public static class UM_AdManager
{
	class Banner
	{
		public TextAnchor anchor;
		public GADBannerSize size;
		public bool visible;
	}

	static readonly Dictionary<int, Banner> _banners = new Dictionary<int, Banner>();
	static int _lastId;
	static bool _initialized;

	public static void Init()
	{
		if (_initialized)
			return;

		_initialized = true;
		Debug.Log("UM_AdManager: initialized");
	}

	public static int CreateAdBanner(TextAnchor anchor, GADBannerSize size)
	{
		int id = ++_lastId;
		_banners[id] = new Banner { anchor = anchor, size = size, visible = false };
		Debug.Log("UM_AdManager: banner " + id + " created (" + size + ", " + anchor + ")");
		return id;
	}

	public static void ShowBanner(int id)
	{
		Banner banner;
		if (!_banners.TryGetValue(id, out banner))
		{
			Debug.Log("UM_AdManager: ShowBanner: no banner " + id);
			return;
		}

		if (!banner.visible)
			Debug.Log("UM_AdManager: banner " + id + " shown");
		banner.visible = true;
	}

	public static void HideBanner(int id)
	{
		Banner banner;
		if (!_banners.TryGetValue(id, out banner))
		{
			Debug.Log("UM_AdManager: HideBanner: no banner " + id);
			return;
		}

		if (banner.visible)
			Debug.Log("UM_AdManager: banner " + id + " hidden");
		banner.visible = false;
	}

	public static void DestroyBanner(int id)
	{
		if (_banners.Remove(id))
			Debug.Log("UM_AdManager: banner " + id + " destroyed");
		else
			Debug.Log("UM_AdManager: DestroyBanner: no banner " + id);
	}

	public static bool IsBannerOnScreen(int id)
	{
		Banner banner;
		return _banners.TryGetValue(id, out banner) && banner.visible;
	}

	/// <summary>Test-only: removes every banner (a fresh device).</summary>
	public static void StandInReset()
	{
		_banners.Clear();
		_lastId = 0;
		_initialized = false;
	}
}

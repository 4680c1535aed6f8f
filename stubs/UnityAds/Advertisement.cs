// Stand-in for Unity Ads (UnityEngine.Advertisements): Advertisement, ShowOptions, ShowResult, as
// the game calls them. Supported here; ready after Initialize and while no ad is showing. Show plays
// the ad for kAdSeconds of game time and then reports the result through ShowOptions.resultCallback,
// on a later frame, never inside the call. The result is Finished unless a test's own call chose
// another one for the next show (Advertisement.StandInNextResult).
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult
	{
		Failed,
		Skipped,
		Finished,
	}

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback { get; set; }
	}

	public static class Advertisement
	{
		const float kAdSeconds = 3f;

		static string _gameId;
		static bool _testMode;
		static int _shows;

		/// <summary>Test-only: the result of the next Show call; it goes back to Finished once used.</summary>
		public static ShowResult StandInNextResult = ShowResult.Finished;

		public static bool isSupported
		{
			get { return true; }
		}

		public static bool isInitialized { get; private set; }

		public static bool isShowing { get; private set; }

		public static void Initialize(string gameId, bool testMode)
		{
			if (isInitialized)
			{
				Debug.Log("UnityAds: already initialized with game id " + _gameId);
				return;
			}

			_gameId = gameId;
			_testMode = testMode;
			isInitialized = true;
			Debug.Log("UnityAds: initialized, game id " + gameId + (testMode ? ", test mode" : string.Empty));
		}

		public static bool IsReady()
		{
			return IsReady(null);
		}

		public static bool IsReady(string placementId)
		{
			return isInitialized && !isShowing;
		}

		public static void Show(string placementId, ShowOptions showOptions)
		{
			Action<ShowResult> callback = showOptions == null ? null : showOptions.resultCallback;

			if (!IsReady(placementId))
			{
				Debug.Log("UnityAds: placement " + placementId + " is not ready" + (isInitialized ? " (an ad is showing)" : " (not initialized)"));
				Engine.Later(() =>
				{
					if (callback != null)
						callback(ShowResult.Failed);
				});
				return;
			}

			ShowResult result = StandInNextResult;
			StandInNextResult = ShowResult.Finished;
			isShowing = true;
			int show = ++_shows;
			Debug.Log("UnityAds: showing ad " + show + " of placement " + placementId + " for " + kAdSeconds + " s");

			Engine.Later(() =>
			{
				isShowing = false;

				Debug.Log("UnityAds: ad " + show + " of placement " + placementId + " ended: " + result);
				if (callback != null)
					callback(result);
			}, kAdSeconds);
		}

		/// <summary>Test-only: forgets the initialization and any ad on screen (a fresh device).</summary>
		public static void StandInReset()
		{
			_gameId = null;
			_testMode = false;
			_shows = 0;
			isInitialized = false;
			isShowing = false;
			StandInNextResult = ShowResult.Finished;
		}
	}
}

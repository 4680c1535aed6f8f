// Stand-in for the IGAWorks Unity plugin for Android (IgaworksUnityAOS.IgaworksUnityPluginAOS, with its
// Common, LiveOps and Coupon parts): sessions and client push events are kept and printed. A coupon
// code is valid only when a test's own call registered it (StandInRegisterCoupon); each user redeems
// a code once. The answer comes on a later frame through OnSendCouponSucceed(message, item key, item
// name, quantity) or OnSendCouponFailed(message). A redeemed coupon leaves its campaign's reward
// waiting for the user id (Common.setUserId): the game server stand-in (UnityWeb,
// "coupon-reward-state") hands it out, as IGAWorks tells the game's server.
using System.Collections.Generic;
using UnityEngine;

namespace IgaworksUnityAOS
{
	public delegate void SendCouponSucceedDelegate(string msg, int itemKey, string itemName, long quantity);

	public delegate void SendCouponFailedDelegate(string msg);

	public static class IgaworksUnityPluginAOS
	{
		class CouponCampaign
		{
			public string code;
			public string campaignName;
			public int quantity;
			public int itemKey;
			public string itemName;
			public readonly HashSet<string> redeemedBy = new HashSet<string>();
		}

		internal class CouponReward
		{
			public string campaignName;
			public int quantity;
		}

		class PushEvent
		{
			public string bodyText;
			public int deliveryTime;
			public System.DateTime fireTime;
			public bool alwaysIsShown;
		}

		static readonly Dictionary<string, CouponCampaign> _coupons = new Dictionary<string, CouponCampaign>();
		static readonly Dictionary<string, Queue<CouponReward>> _rewards = new Dictionary<string, Queue<CouponReward>>();
		static readonly Dictionary<int, PushEvent> _pushEvents = new Dictionary<int, PushEvent>();
		static bool _initialized;
		static bool _applicationStarted;
		static bool _inSession;
		static int _sessions;
		static string _userId = string.Empty;
		static bool _couponDialogOpen;

		public static SendCouponSucceedDelegate OnSendCouponSucceed;
		public static SendCouponFailedDelegate OnSendCouponFailed;

		public static void InitPlugin()
		{
			_initialized = true;
			Debug.Log("IGAWorks: plugin initialized");
		}

		public static class Common
		{
			public static void startApplication()
			{
				_applicationStarted = true;
				Debug.Log("IGAWorks: application started" + (_initialized ? string.Empty : " (plugin not initialized)"));
			}

			public static void startSession()
			{
				if (_inSession)
					return;

				_inSession = true;
				_sessions++;
				Debug.Log("IGAWorks: session " + _sessions + " started");
			}

			public static void endSession()
			{
				if (!_inSession)
					return;

				_inSession = false;
				Debug.Log("IGAWorks: session " + _sessions + " ended");
			}

			public static void setUserId(string userId)
			{
				_userId = userId ?? string.Empty;
				Debug.Log("IGAWorks: user id " + _userId);
			}
		}

		public static class LiveOps
		{
			public static void initialize()
			{
				Debug.Log("IGAWorks: LiveOps initialized");
			}

			public static void setNotificationIconName(string name)
			{
				Debug.Log("IGAWorks: LiveOps notification icon " + name);
			}

			public static void resume()
			{
				Debug.Log("IGAWorks: LiveOps resumed");
			}

			public static void setNormalClientPushEvent(int deliveryTime, string bodyText, int eventId, bool alwaysIsShown)
			{
				_pushEvents[eventId] = new PushEvent
				{
					bodyText = bodyText,
					deliveryTime = deliveryTime,
					fireTime = System.DateTime.UtcNow.AddSeconds(deliveryTime),
					alwaysIsShown = alwaysIsShown,
				};
				Debug.Log("IGAWorks: push event " + eventId + " in " + deliveryTime + " s: " + bodyText + (alwaysIsShown ? " (always shown)" : string.Empty));
			}

			public static void cancelClientPushEvent(int eventId)
			{
				if (_pushEvents.Remove(eventId))
					Debug.Log("IGAWorks: push event " + eventId + " cancelled");
				else
					Debug.Log("IGAWorks: cancel push event " + eventId + ": none scheduled");
			}
		}

		public static class Coupon
		{
			public static void showCouponDialog(bool isMessageShow)
			{
				_couponDialogOpen = true;
				Debug.Log("IGAWorks: coupon dialog open");
			}

			public static void checkCoupon(string couponKey)
			{
				Debug.Log("IGAWorks: checking coupon " + couponKey);
				Engine.Later(() => Check(couponKey));
			}
		}

		static void Check(string code)
		{
			CouponCampaign coupon;
			if (code == null || !_coupons.TryGetValue(code, out coupon))
			{
				Fail("invalid coupon code");
				return;
			}

			if (coupon.redeemedBy.Contains(_userId))
			{
				Fail("coupon already used");
				return;
			}

			coupon.redeemedBy.Add(_userId);

			Queue<CouponReward> rewards;
			if (!_rewards.TryGetValue(_userId, out rewards))
				_rewards[_userId] = rewards = new Queue<CouponReward>();
			rewards.Enqueue(new CouponReward { campaignName = coupon.campaignName, quantity = coupon.quantity });

			Debug.Log("IGAWorks: coupon " + code + " redeemed by " + _userId + ": " + coupon.campaignName + " x" + coupon.quantity);
			if (OnSendCouponSucceed != null)
				OnSendCouponSucceed("coupon accepted", coupon.itemKey, coupon.itemName, coupon.quantity);
		}

		static void Fail(string message)
		{
			Debug.Log("IGAWorks: coupon failed: " + message);
			if (OnSendCouponFailed != null)
				OnSendCouponFailed(message);
		}

		/// <summary>The next reward a redeemed coupon left for this user, taken; null when none waits.</summary>
		internal static CouponReward TakeCouponReward(string userId)
		{
			Queue<CouponReward> rewards;
			if (userId == null || !_rewards.TryGetValue(userId, out rewards) || rewards.Count == 0)
				return null;

			return rewards.Dequeue();
		}

		/// <summary>
		/// Test-only: registers a coupon code of a campaign (its name decides the reward in the game,
		/// e.g. "gem", "ability", "redgrade", "costume...") giving this quantity.
		/// </summary>
		public static void StandInRegisterCoupon(string code, string campaignName, int quantity, int itemKey = 0, string itemName = null)
		{
			_coupons[code] = new CouponCampaign
			{
				code = code,
				campaignName = campaignName,
				quantity = quantity,
				itemKey = itemKey,
				itemName = itemName ?? campaignName,
			};
		}

		/// <summary>Test-only: the player types this code into the open coupon dialog and sends it.</summary>
		public static void StandInEnterCouponCode(string code)
		{
			if (!_couponDialogOpen)
			{
				Debug.Log("IGAWorks: no coupon dialog is open");
				return;
			}

			_couponDialogOpen = false;
			Coupon.checkCoupon(code);
		}

		/// <summary>
		/// Test-only: the client push event kept under this id (its text and its delay in seconds, as
		/// the game gave them); false when none is scheduled.
		/// </summary>
		public static bool StandInPushEvent(int eventId, out string bodyText, out int deliveryTime)
		{
			PushEvent pushEvent;
			bool found = _pushEvents.TryGetValue(eventId, out pushEvent);
			bodyText = found ? pushEvent.bodyText : null;
			deliveryTime = found ? pushEvent.deliveryTime : 0;
			return found;
		}

		/// <summary>Test-only: forgets coupons, rewards, sessions and push events (a fresh device and campaign).</summary>
		public static void StandInReset()
		{
			_coupons.Clear();
			_rewards.Clear();
			_pushEvents.Clear();
			_initialized = false;
			_applicationStarted = false;
			_inSession = false;
			_sessions = 0;
			_userId = string.Empty;
			_couponDialogOpen = false;
			OnSendCouponSucceed = null;
			OnSendCouponFailed = null;
		}
	}
}

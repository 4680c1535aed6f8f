// Stand-in for the game's own server client (UnityWeb; the class and its server are not in the
// project and cannot be had). GetParam encodes the parameters as a form body; GetProtocol "sends"
// it to a server that answers on a later frame from what the other stand-ins hold:
// - "iap": code 0 when the store stand-in completed that transaction for that product, and it was not
//   claimed before (answer: transaction_id, product_id); else an error code.
// - "coupon-reward-state": code 0 with CampaignName (string) and Quantity (int) of the next reward a
//   coupon redeemed through the IGAWorks stand-in left for that usn; else an error code.
// - "item-check": code 0 with the counts the request carries (paid_gem, free_gem, consumed_paid_gem).
// Error codes: 1 bad request, 3 not found, 4 already claimed, 5 unknown protocol. Code 2 (the game
// retries it) is never answered here.
using System;
using System.Collections.Generic;
using System.Linq;
using IgaworksUnityAOS;
using UnityEngine;
using UnityEngine.Purchasing;

public class UnityWeb
{
	const int kOk = 0;
	const int kBadRequest = 1;
	const int kNotFound = 3;
	const int kAlreadyClaimed = 4;
	const int kUnknownProtocol = 5;

	const float kLatencySeconds = 0.2f;

	static UnityWeb _instance;

	// Transactions the server granted: transaction id -> usn.
	readonly Dictionary<string, string> _claimedTransactions = new Dictionary<string, string>();

	UnityWeb()
	{
	}

	public static UnityWeb Instance
	{
		get
		{
			if (_instance == null)
				_instance = new UnityWeb();

			return _instance;
		}
	}

	public static string GetParam(Dictionary<string, string> param)
	{
		return string.Join("&", param.Select(kv => Uri.EscapeDataString(kv.Key) + "=" + Uri.EscapeDataString(kv.Value ?? string.Empty)));
	}

	public void GetProtocol(string api, string param, Action<Dictionary<string, object>, int> cb)
	{
		Dictionary<string, string> request = Decode(param);
		Debug.Log("UnityWeb: " + api + " <- " + param);

		Engine.Later(() =>
		{
			var answer = new Dictionary<string, object>();
			int code;

			switch (api)
			{
				case "iap":
					code = Iap(request, answer);
					break;
				case "coupon-reward-state":
					code = CouponRewardState(request, answer);
					break;
				case "item-check":
					code = ItemCheck(request, answer);
					break;
				default:
					code = kUnknownProtocol;
					break;
			}

			Debug.Log("UnityWeb: " + api + " -> code " + code
				+ (answer.Count > 0 ? " {" + string.Join(", ", answer.Select(kv => kv.Key + "=" + kv.Value)) + "}" : string.Empty));
			if (cb != null)
				cb(answer, code);
		}, kLatencySeconds);
	}

	static Dictionary<string, string> Decode(string param)
	{
		var request = new Dictionary<string, string>();
		if (string.IsNullOrEmpty(param))
			return request;

		foreach (string pair in param.Split('&'))
		{
			int eq = pair.IndexOf('=');
			if (eq < 0)
				request[Uri.UnescapeDataString(pair)] = string.Empty;
			else
				request[Uri.UnescapeDataString(pair.Substring(0, eq))] = Uri.UnescapeDataString(pair.Substring(eq + 1));
		}

		return request;
	}

	static string Get(Dictionary<string, string> request, string key)
	{
		string value;
		return request.TryGetValue(key, out value) ? value : null;
	}

	int Iap(Dictionary<string, string> request, Dictionary<string, object> answer)
	{
		string usn = Get(request, "usn");
		string transactionId = Get(request, "transaction_id");
		string productId = Get(request, "product_id");

		if (string.IsNullOrEmpty(usn) || string.IsNullOrEmpty(transactionId) || string.IsNullOrEmpty(productId))
			return kBadRequest;

		if (!StandInStore.IsCompleted(transactionId, productId))
			return kNotFound;

		if (_claimedTransactions.ContainsKey(transactionId))
			return kAlreadyClaimed;

		_claimedTransactions.Add(transactionId, usn);
		answer["transaction_id"] = transactionId;
		answer["product_id"] = productId;
		return kOk;
	}

	static int CouponRewardState(Dictionary<string, string> request, Dictionary<string, object> answer)
	{
		string usn = Get(request, "usn");
		if (string.IsNullOrEmpty(usn))
			return kBadRequest;

		IgaworksUnityPluginAOS.CouponReward reward = IgaworksUnityPluginAOS.TakeCouponReward(usn);
		if (reward == null)
			return kNotFound;

		answer["CampaignName"] = reward.campaignName;
		answer["Quantity"] = reward.quantity;
		return kOk;
	}

	static int ItemCheck(Dictionary<string, string> request, Dictionary<string, object> answer)
	{
		if (string.IsNullOrEmpty(Get(request, "usn")))
			return kBadRequest;

		foreach (string key in new[] { "paid_gem", "free_gem", "consumed_paid_gem" })
		{
			long count;
			if (!long.TryParse(Get(request, key), out count))
				return kBadRequest;

			answer[key] = count;
		}

		return kOk;
	}

	/// <summary>Test-only: forgets the granted transactions (a fresh server).</summary>
	public static void StandInReset()
	{
		_instance = null;
	}
}

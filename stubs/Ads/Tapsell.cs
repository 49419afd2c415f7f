// Stand-in for the Tapsell video-ad SDK: every request is answered with a fresh ad for its zone, and a
// shown ad is watched to its end unless a test sets leaveAdBeforeEnd.
using System;
using System.Collections.Generic;

public class TapsellResult
{
	public string adId;
	public string zoneId;
}

public class TapsellError
{
	public string error;
	public string zoneId;
}

public class TapsellAdFinishedResult
{
	public string adId;
	public string zoneId;
	public bool completed;
	public bool rewarded;
}

public class TapsellShowOptions
{
	public const int ROTATION_LOCKED_LANDSCAPE = 2;

	public bool backDisabled;
	public bool immersiveMode;
	public int rotationMode;
	public bool showDialog;
}

public static class Tapsell
{
	// Set only by a test: the next ads shown are left before their end.
	public static bool leaveAdBeforeEnd;

	static readonly Dictionary<string, string> zoneOfAd = new Dictionary<string, string>();
	static Action<TapsellAdFinishedResult> rewardListener;
	static int lastAdId;
	static string appKey;
	static bool debugMode, autoHandlePermissions;
	static int maxBandwidthPercentage;

	public static void initialize(string key) { appKey = key; }

	public static string getVersion() { return "stand-in for " + appKey; }

	public static void setDebugMode(bool debug) { debugMode = debug; }

	public static void setAutoHandlePermissions(bool handle) { autoHandlePermissions = handle; }

	public static void setMaxAllowedBandwidthUsagePercentage(int percentage) { maxBandwidthPercentage = percentage; }

	public static void setRewardListener(Action<TapsellAdFinishedResult> listener) { rewardListener = listener; }

	public static void requestAd(string zoneId, bool cached, Action<TapsellResult> onAdAvailable, Action<string> onNoAdAvailable,
		Action<TapsellError> onError, Action<string> onNoNetwork, Action<TapsellResult> onExpiring)
	{
		string adId = zoneId + "-ad-" + (++lastAdId);
		zoneOfAd[adId] = zoneId;
		onAdAvailable(new TapsellResult { adId = adId, zoneId = zoneId });
	}

	public static void showAd(string adId, TapsellShowOptions options)
	{
		string zoneId;
		if (adId == null || !zoneOfAd.Remove(adId, out zoneId))
			return;
		bool watched = !leaveAdBeforeEnd;
		rewardListener(new TapsellAdFinishedResult { adId = adId, zoneId = zoneId, completed = watched, rewarded = watched });
	}
}

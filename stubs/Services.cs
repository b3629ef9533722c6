// Stand-in for the phone plug-ins (games service, analytics, billing, ads) and the grayscale image effect.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.SocialPlatforms;

// Test hooks: Reset() clears every recorded list and restores every default.
public static class ServiceStandIns
{
	public static void Reset()
	{
		GooglePlayGames.PlayGamesPlatform.Reset();
		GoogleAnalyticsV3.Records.Clear();
		Prime31.FlurryAnalytics.Records.Clear();
		Prime31.GoogleIAB.Records.Clear();
		AdNetwork.RewardedVideo.Ready = true;
		Social.Active = new LocalPlatform();
	}

	internal static void Record(List<string> records, string service, string line)
	{
		records.Add(line);
		Console.WriteLine("[" + service + "] " + line);
	}
}

// Unity's grayscale image effect: nothing is drawn here, only its enabled state is kept.
public class GrayscaleEffect : MonoBehaviour { }

public class GoogleAnalyticsV3
{
	public static readonly List<string> Records = new List<string>();
	static readonly GoogleAnalyticsV3 instance = new GoogleAnalyticsV3();

	public static GoogleAnalyticsV3 getInstance() { return instance; }
	public void LogScreen(string title) { ServiceStandIns.Record(Records, "Analytics", "screen " + title); }
	public void LogEvent(string category, string action, string label, long value)
	{
		ServiceStandIns.Record(Records, "Analytics", "event " + category + " " + action + " " + label + " " + value);
	}
}

namespace GooglePlayGames.BasicApi
{
	public enum BasicApiMarker { } // only so the namespace the game `using`s exists
}

namespace GooglePlayGames
{
	// The games service: sign-in succeeds unless SignInAllowed is false; reports and screens are recorded.
	public class PlayGamesPlatform : ISocialPlatform, ILocalUser
	{
		public static bool DebugLogEnabled;
		public static bool SignInAllowed = true;
		public static readonly List<string> Records = new List<string>();
		static PlayGamesPlatform instance;
		bool signedIn;

		public static PlayGamesPlatform Instance { get { if (instance == null) instance = new PlayGamesPlatform(); return instance; } }
		public static void Activate() { Social.Active = Instance; }

		internal static void Reset() { instance = null; DebugLogEnabled = false; SignInAllowed = true; Records.Clear(); }

		public ILocalUser localUser { get { return this; } }
		public bool authenticated { get { return signedIn; } }
		public string userName { get { return "Player"; } }
		public string id { get { return "player-1"; } }
		public bool underage { get { return false; } }

		public void Authenticate(Action<bool> callback)
		{
			signedIn = SignInAllowed;
			ServiceStandIns.Record(Records, "PlayGames", signedIn ? "sign in" : "sign in refused");
			if (callback != null) callback(signedIn);
		}

		public void SignOut() { signedIn = false; ServiceStandIns.Record(Records, "PlayGames", "sign out"); }

		public void ShowAchievementsUI() { Send("show achievements", null); }
		public void ShowLeaderboardUI() { Send("show leaderboard", null); }

		public void ReportProgress(string id, double progress, Action<bool> callback)
		{
			Send("progress " + id + " " + progress.ToString("0.##", CultureInfo.InvariantCulture), callback);
		}

		public void ReportScore(long score, string board, Action<bool> callback) { Send("score " + board + " " + score, callback); }

		// Only a signed-in player reaches the service; otherwise nothing is recorded and the answer is false.
		void Send(string line, Action<bool> callback)
		{
			if (signedIn) ServiceStandIns.Record(Records, "PlayGames", line);
			else Console.WriteLine("[PlayGames] " + line + " refused: not signed in");
			if (callback != null) callback(signedIn);
		}
	}
}

namespace Prime31
{
	public static class FlurryAnalytics
	{
		public static readonly List<string> Records = new List<string>();
		public static void startSession(string apiKey) { ServiceStandIns.Record(Records, "Flurry", "session " + apiKey); }
	}

	// The billing service: every purchase is answered unpaid; there is no way to grant one.
	public static class GoogleIAB
	{
		public static readonly List<string> Records = new List<string>();
		public static void purchaseProduct(string sku) { ServiceStandIns.Record(Records, "Billing", "purchase " + sku + " refused: not paid"); }
	}
}

namespace VoxelBusters.NativePlugins
{
	public enum NativePluginsMarker { } // only so the namespace the game `using`s exists
}

namespace AdNetwork
{
	public class Banner
	{
		public bool IsShown { get; private set; }
		public void Show() { IsShown = true; Console.WriteLine("[Ads] banner shown"); }
		public void Hide() { IsShown = false; Console.WriteLine("[Ads] banner hidden"); }
	}

	// A rewarded video plays at once: it finishes as soon as it is played.
	public static class RewardedVideo
	{
		public static bool Ready = true;
		public static bool IsReady() { return Ready; }

		public static void Play(Action onFinished)
		{
			if (!Ready) { Console.WriteLine("[Ads] rewarded video not ready"); return; }
			Console.WriteLine("[Ads] rewarded video played");
			if (onFinished != null) onFinished();
		}
	}
}

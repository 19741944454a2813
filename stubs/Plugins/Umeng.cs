// Stand-in for the UMeng SDK: Umeng.Analytics, Umeng.GA and Social, writing each call to analytics.log in the save folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace Umeng
{
	// Appends "Class.Method arg arg key=value ..." lines to analytics.log.
	static class UmengLog
	{
		/// <summary>
		/// Nothing reaches UMeng's servers, unlike the SDK, which uploads these calls; each call
		/// only becomes a local line, with a null or empty argument shown as a pair of quotes.
		/// </summary>
		public static void Write(string call, params object[] args)
		{
			StringBuilder line = new StringBuilder(call);
			foreach (object arg in args)
			{
				Dictionary<string, string> dict = arg as Dictionary<string, string>;
				if (dict != null)
				{
					foreach (KeyValuePair<string, string> pair in dict)
					{
						line.Append(' ').Append(pair.Key).Append('=').Append(pair.Value);
					}
					continue;
				}
				string text = Convert.ToString(arg, System.Globalization.CultureInfo.InvariantCulture);
				line.Append(' ').Append(string.IsNullOrEmpty(text) ? "\"\"" : text);
			}
			Directory.CreateDirectory(Application.persistentDataPath);
			File.AppendAllText(Path.Combine(Application.persistentDataPath, "analytics.log"), line.ToString() + "\n");
		}
	}

	public static class Analytics
	{
		public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
		{
			UmengLog.Write("Analytics.StartWithAppKeyAndChannelId", appKey, channelId);
		}

		/// <summary>
		/// Downloads nothing, unlike the SDK; GetConfigParamForKey reads its values from a local
		/// file instead.
		/// </summary>
		public static void UpdateOnlineConfig()
		{
			UmengLog.Write("Analytics.UpdateOnlineConfig");
		}

		public static void SetLogEnabled(bool value)
		{
			UmengLog.Write("Analytics.SetLogEnabled", value);
		}

		public static void Event(string eventId)
		{
			UmengLog.Write("Analytics.Event", eventId);
		}

		public static void Event(string eventId, string label)
		{
			UmengLog.Write("Analytics.Event", eventId, label);
		}

		public static void Event(string eventId, Dictionary<string, string> attributes)
		{
			UmengLog.Write("Analytics.Event", eventId, attributes);
		}

		public static void Event(string eventId, Dictionary<string, string> attributes, int value)
		{
			UmengLog.Write("Analytics.Event", eventId, attributes, value);
		}

		// The value of a "key=value" line of online_config.txt in the save folder, else "".
		public static string GetConfigParamForKey(string key)
		{
			UmengLog.Write("Analytics.GetConfigParamForKey", key);
			string path = Path.Combine(Application.persistentDataPath, "online_config.txt");
			if (File.Exists(path))
			{
				foreach (string line in File.ReadAllLines(path))
				{
					int eq = line.IndexOf('=');
					if (eq > 0 && line.Substring(0, eq).Trim() == key)
					{
						return line.Substring(eq + 1).Trim();
					}
				}
			}
			return "";
		}

		public static void onPause()
		{
			UmengLog.Write("Analytics.onPause");
		}

		public static void onResume(string appKey, string channelId)
		{
			UmengLog.Write("Analytics.onResume", appKey, channelId);
		}

		public static void onKillProcess()
		{
			UmengLog.Write("Analytics.onKillProcess");
		}
	}

	public static class GA
	{
		// Same order as the game's AnalyticsTool.RewardSource, which callers cast to it.
		public enum BonusSource
		{
			Unknown,
			System,
			VideoADs,
			OfferW,
			IAP,
			Facebook,
		}

		public static void ProfileSignIn(string userId)
		{
			UmengLog.Write("GA.ProfileSignIn", userId);
		}

		public static void ProfileSignIn(string userId, string provider)
		{
			UmengLog.Write("GA.ProfileSignIn", userId, provider);
		}

		public static void Bonus(string item, int amount, double price, BonusSource source)
		{
			UmengLog.Write("GA.Bonus", item, amount, price, source);
		}

		public static void Buy(string item, int amount, double price)
		{
			UmengLog.Write("GA.Buy", item, amount, price);
		}

		public static void Use(string item, int amount, double price)
		{
			UmengLog.Write("GA.Use", item, amount, price);
		}

		public static void StartLevel(string level)
		{
			UmengLog.Write("GA.StartLevel", level);
		}

		public static void FinishLevel(string level)
		{
			UmengLog.Write("GA.FinishLevel", level);
		}

		public static void FailLevel(string level)
		{
			UmengLog.Write("GA.FailLevel", level);
		}

		public static void SetUserLevel(int level)
		{
			UmengLog.Write("GA.SetUserLevel", level);
		}
	}
}

public static class Social
{
	public delegate void ShareDelegate(Platform platform, int stCode, string errorMsg);

	public static void SetAppKey(string appKey)
	{
		Umeng.UmengLog.Write("Social.SetAppKey", appKey);
	}

	public static void SetWechatAppIdAndSecret(string appId, string appSecret)
	{
		Umeng.UmengLog.Write("Social.SetWechatAppIdAndSecret", appId, appSecret);
	}

	public static void SetTargetUrl(string url)
	{
		Umeng.UmengLog.Write("Social.SetTargetUrl", url);
	}

	// Answers at once: 200 when the image file exists, else 404 with a message.
	public static void DirectShare(Platform platform, string text, string imagePath, ShareDelegate callback)
	{
		Umeng.UmengLog.Write("Social.DirectShare", platform, text, imagePath);
		if (callback == null)
		{
			return;
		}
		// Nothing is posted to the platform, unlike the SDK; the status code rests only on whether
		// the image file exists.
		if (File.Exists(imagePath))
		{
			callback(platform, 200, "");
		}
		else
		{
			callback(platform, 404, "image not found: " + imagePath);
		}
	}
}

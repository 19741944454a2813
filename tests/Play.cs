using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game the way the player does, on a save folder of the test's own.</summary>
public static class Play
{
	public static string NewSave()
	{
		string path = Path.Combine(Path.GetTempPath(), "ballgame-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(path);
		return path;
	}

	/// <summary>Builds the scene on that folder (a new one if null) and runs the first frames.</summary>
	public static string Start(string save = null)
	{
		save = save ?? NewSave();
		Host.DataPath = save;
		typeof(BallGame.BallGameManager).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		AnalyticsManager.m_Manager = null;
		Player.BuildScene(save);
		Host.Frame();
		Host.Frame();
		return save;
	}

	public static string Screen()
	{
		return Player.Screen();
	}

	public static void Click(string path)
	{
		Assert.True(Player.Click(path), "cannot tap " + path);
	}

	public static string Log(string save)
	{
		string path = Path.Combine(save, "analytics.log");
		return File.Exists(path) ? File.ReadAllText(path) : "";
	}
}

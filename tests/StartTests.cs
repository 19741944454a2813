/*
 * Tests that drive the game through the Play, Host and Player helpers and check the data pool, the
 * stored PlayerPrefs, the text dump of the screen and the analytics log. Each test calls
 * Play.Start first, which returns a save directory. Passing that directory back to Play.Start
 * reopens the same profile, and Play.Log reads the log kept in it.
 */
using System;
using System.IO;
using BallGame;
using Framework.Data;
using UnityEngine;
using Xunit;

public class StartTests
{
	/// <summary>
	/// Path prefix that the screen dump puts before every object in the start window.
	/// </summary>
	const string Title = "UI Root/Windows/StartWindow(Clone)/";

	[Fact]
	public void FirstStartMakesANewProfilePlaysMusicAndShowsTheTitle()
	{
		string save = Play.Start();
		Assert.Single(Host.RootObjects().FindAll(o => o.GetComponent<Game>() != null));
		Assert.Equal(20, Game.DataPool.DiamondCount);
		Assert.Equal(5, Game.DataPool.mLifeManager.GetLife());
		foreach (BallGamePropsType type in Enum.GetValues(typeof(BallGamePropsType)))
			if (Game.DataPool.PropsCount.ContainsKey(type))
				Assert.Equal(0, Game.DataPool.GetPropsCountByType(type));
		// PlayerPrefs holds these values encoded, so they are decoded before comparing.
		Assert.Equal("20", StringMyEncode.deEncode(PlayerPrefs.GetString(BallGameDefine.DiamondCount)));
		Assert.Equal("5", StringMyEncode.deEncode(PlayerPrefs.GetString(BallGameDefine.LifeNumKey)));
		Assert.True(File.Exists(Path.Combine(save, "PlayerPrefs.txt")));

		string screen = Play.Screen();
		Assert.Contains("Music_Background plays=Music_Background loop", screen);
		Assert.Contains("StartWithAppKeyAndChannelId", Play.Log(save));
		foreach (string button in new[] { "StartBtn", "AboutBtn", "MoreBtn" })
			Assert.Contains(Title + button + " sprite=", screen);
		// Splitting on Title gives one more piece than there are matches, so this requires exactly
		// three start-window entries: the three buttons.
		Assert.Equal(3, screen.Split(Title).Length - 1);
	}

	[Fact]
	public void AboutOpensAndItsCloseButtonClosesIt()
	{
		Play.Start();
		Play.Click(Title + "AboutBtn");
		Assert.Contains("UI Root/Widgets/AboutWidget(Clone)/CloseBtn", Play.Screen());
		Play.Click("UI Root/Widgets/AboutWidget(Clone)/CloseBtn");
		Assert.DoesNotContain("AboutWidget", Play.Screen());
	}

	[Fact]
	public void MoreGamesAsksThePhoneToOpenItsPage()
	{
		Play.Start();
		// The more-games click only writes to the console, so output is captured and restored in
		// finally, even if the click throws.
		TextWriter stdout = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try
		{
			Play.Click(Title + "MoreBtn");
		}
		finally
		{
			Console.SetOut(stdout);
		}
		Assert.Contains("more games page would open", output.ToString());
	}

	[Fact]
	public void EscapeQuitsThroughTheExitDialogAndPauseResumeQuitReachAnalytics()
	{
		string save = Play.Start();
		Player.Command("pause");
		Player.Command("resume");
		Assert.Contains("Analytics.onPause", Play.Log(save));
		Assert.Contains("Analytics.onResume", Play.Log(save));

		Assert.False(Host.QuitRequested);
		Player.Command("key Escape");
		// The key press is only handled on a frame, so QuitRequested is read after running one.
		Host.Frame();
		Assert.True(Host.QuitRequested);
		Assert.Equal(1, Play.Log(save).Split("Analytics.onKillProcess").Length - 1);

		Play.Start(save);
		Player.Command("quit");
		// The log in the save directory grows across restarts, so quitting adds a second kill
		// event.
		Assert.Equal(2, Play.Log(save).Split("Analytics.onKillProcess").Length - 1);
	}

	[Fact]
	public void ASecondStartKeepsTheProfile()
	{
		string save = Play.Start();
		Game.DataPool.DiamondCount = 33;
		Game.DataPool.mLifeManager.SubLife(1);
		Game.DataPool.mLevelDataManager.UpdateLevelStarByIndex(1, 3);

		Play.Start(save);
		Assert.Equal(33, Game.DataPool.DiamondCount);
		// The starting five lives minus one gives four, showing the life loss was saved.
		Assert.Equal(4, Game.DataPool.mLifeManager.GetLife());
		Assert.Equal(3, Game.DataPool.mLevelDataManager.GetLevelByIndex(1).starCount);
		Assert.Equal(2, LevelDataManager.GetLastLevel());
	}
}

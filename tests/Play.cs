using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using BallGame;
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

	/// <summary>Opens every level, goes from the title to that level's goal screen and taps Play (one frame).</summary>
	public static string Enter(int level)
	{
		string save = Start();
		Game.DataPool.mLevelDataManager.DebugOpenAllLevel();
		Start(save);
		Click("UI Root/Windows/StartWindow(Clone)/StartBtn");
		Host.Wait(1);
		string area = level <= 6 ? "1" : "2";
		Click("UI Root/Windows/MapWindow(Clone)/ScrollView/Grid/" + area + "/Content/Area_" + area + "(Clone)/LevelRoot/" + level);
		Host.Wait(1);
		Click("UI Root/Widgets/GoalWidget(Clone)/PlayBtn");
		return save;
	}

	/// <summary>The point of a cell of the level grid (column 1..7 from the left, row 1..11 from the bottom of the field), where the game puts blocks and guide balls.</summary>
	public static Vector3 Cell(int column, int row)
	{
		return BallGameManager.Instance.mBallGameSceneManager.GetBlockPos(column, row);
	}

	/// <summary>Puts a ball the factory made into the field at rest at that cell; it settles from there.</summary>
	public static BallObjectBase Lay(GameObject ball, int column, int row)
	{
		ball.transform.parent = BallGameManager.Instance.mBallGameSceneManager.Spawn.transform;
		ball.transform.position = Cell(column, row);
		ball.GetComponent<Rigidbody>().velocity = Vector3.zero;  // a ball from the pool keeps the velocity it last had
		return ball.GetComponent<BallObjectBase>();
	}

	/// <summary>Takes every ball of those kinds (all if none given) out of the field, as the game recycles them; the game tops the field up from the spawn about a second later.</summary>
	public static void ClearField(params Type[] kinds)
	{
		foreach (BallObjectBase ball in BallGameManager.Instance.mBallGameSceneManager.Spawn.GetComponentsInChildren<BallObjectBase>())
			if (kinds.Length == 0 || Array.IndexOf(kinds, ball.GetType()) >= 0)
				BallGameManager.Instance.BallRecycle.RecycleBall(ball.gameObject);
	}

	/// <summary>Runs frames (up to fifteen seconds, so that a board with no group is dealt anew first) until the game's idle hint marks a group; returns it in an order that links (empty if none).</summary>
	public static List<BallObjectBase> Hinted()
	{
		List<BallObjectBase> marked = new List<BallObjectBase>();
		for (int frame = 0; frame < 450 && marked.Count == 0; frame++)
		{
			Host.Frame();
			foreach (BallObjectBase ball in BallGameManager.Instance.mBallGameSceneManager.Spawn.GetComponentsInChildren<BallObjectBase>())
				if (ball.m_Struct.m_EffectRoot.FindChild("TipsEffect") != null)
					marked.Add(ball);
		}
		// the hint marks a ball and two of its neighbours: that ball goes in the middle
		marked.Sort((a, b) => Near(a, marked).CompareTo(Near(b, marked)));
		if (marked.Count == 3)
			marked.Reverse(0, 2);
		return marked;
	}

	static int Near(BallObjectBase ball, List<BallObjectBase> group)
	{
		return -group.FindAll(o => Vector2.Distance(o.transform.position, ball.transform.position) < 1.2f).Count;
	}

	/// <summary>Presses the first ball where it lies now, moves over the others, releases.</summary>
	public static void Link(params BallObjectBase[] balls)
	{
		for (int i = 0; i < balls.Length; i++)
		{
			Vector3 p = balls[i].transform.position;
			Player.Command(string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}", i == 0 ? "press" : "move", p.x, p.y));
		}
		Player.Command("release");
	}
}

using System.Collections.Generic;
using System.Linq;
using BallGame;
using UnityEngine;
using Xunit;

/// <summary>Balls fall from the spawn into the field and come to rest there, as the game's rules expect of the engine.</summary>
public class FieldTests
{
	static List<BallObjectBase> Balls()
	{
		return new List<BallObjectBase>(BallGameManager.Instance.mBallGameSceneManager.Spawn.GetComponentsInChildren<BallObjectBase>());
	}

	static void AssertInField(List<BallObjectBase> balls)
	{
		Assert.All(balls, b => Assert.True(Mathf.Abs(b.transform.position.x) < 4 && b.transform.position.y < BallGameDefine.BallOut_Top_Y, b.name + " at " + b.transform.position));
	}

	[Fact]
	public void SpawnedBallsFallIntoAPileInTheField()
	{
		Play.Enter(2);
		Host.Wait(3);
		List<BallObjectBase> balls = Balls();
		Assert.Equal(50, balls.Count);
		AssertInField(balls);
		Assert.True(balls.Min(b => b.transform.position.y) < BallGameDefine.AutoSaveStartY);
		for (int i = 0; i < balls.Count; i++)
			for (int j = i + 1; j < balls.Count; j++)
				Assert.True(Vector2.Distance(balls[i].transform.position, balls[j].transform.position) > 0.9f);
	}

	[Fact]
	public void TheHintMarksASettledGroupAndALinkedOneIsRefilledFromTheSpawn()
	{
		Play.Enter(2);
		Host.Wait(3);
		// a board dealt at random may hold no group (the game then deals anew): a low ball's two nearest take its colour
		List<BallObjectBase> settled = Balls();
		BallObjectBase low = settled.Where(b => Mathf.Abs(b.transform.position.x) < 2).OrderBy(b => b.transform.position.y).First();
		foreach (BallObjectBase near in settled.Where(b => b != low).OrderBy(b => Vector2.Distance(b.transform.position, low.transform.position)).Take(2))
			BallGameManager.Instance.mFactory.ChangeGeneralBallColor(near.gameObject, low.Color);
		List<int> before = settled.ConvertAll(b => b.Uni_ID);
		List<BallObjectBase> marked = Play.Hinted();
		Assert.Equal(3, marked.Count);
		Assert.Equal(before, Balls().ConvertAll(b => b.Uni_ID));
		Assert.Null(GameObject.Find("UI Root/Windows/GameWindow(Clone)/NoCanSavedHint"));

		Play.Link(marked.ToArray());
		Host.Wait(4);
		List<BallObjectBase> balls = Balls();
		Assert.Equal(50, balls.Count);
		Assert.Equal(3, balls.Count(b => !before.Contains(b.Uni_ID)));
		AssertInField(balls);
	}

	[Fact]
	public void AGlassBallFallsToTheBottomThroughTheClearedBallsAndCountsForTheGoal()
	{
		Play.Enter(7);
		Host.Wait(5);
		List<BallObjectBase> glass = Balls().FindAll(b => b is GlassBall);
		Assert.Equal(2, glass.Count);
		Assert.All(glass, g => Assert.True(g.transform.position.y > BallGameDefine.AutoSaveStartY));
		Assert.Equal("0/6", GameObject.Find("UI Root/Windows/GameWindow(Clone)/TopBar/Score").GetComponent<UILabel>().text);
		// the balls under them are cleared (again, if the refill falls in first) until both reach the bottom
		for (int i = 0; i < 6 && Balls().Exists(b => b is GlassBall); i++)
		{
			Play.ClearField(typeof(GeneralBall));
			Host.Wait(0.5f);
		}
		Assert.Empty(Balls().FindAll(b => b is GlassBall));
		Assert.Equal("2/6", GameObject.Find("UI Root/Windows/GameWindow(Clone)/TopBar/Score").GetComponent<UILabel>().text);
	}
}

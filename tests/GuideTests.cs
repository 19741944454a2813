/*
 * Plays the guide of level 1 the way a player does, through Play taps, scripted press, move and
 * release drags, and timed waits, and checks the screen dump, ball highlights and data pool at
 * each step. Guide balls are found by their numeric child names under the spawn, so a ball that
 * has been linked and recycled no longer resolves. Enter can pass level 1 before the map opens,
 * which is how the tests check that the guide then stays off.
 */
using BallGame;
using UnityEngine;
using Xunit;

public class GuideTests
{
	const string Window = "UI Root/Windows/GameWindow(Clone)/";
	const string Guide = "UI Root/Widgets/GuideWidget(Clone)/";

	/// <summary>Goes from the title to that level of area 1 (level 1 passed before, if asked) and waits for its guide.</summary>
	static void Enter(int level, bool firstPassed = false)
	{
		Play.Start();
		if (firstPassed)
			Game.DataPool.mLevelDataManager.UpdateLevelStarByIndex(1, 3);
		Play.Click("UI Root/Windows/StartWindow(Clone)/StartBtn");
		Player.Command("wait 2");
		Play.Click("UI Root/Windows/MapWindow(Clone)/ScrollView/Grid/1/Content/Area_1(Clone)/LevelRoot/" + level);
		Player.Command("wait 1");
		Play.Click("UI Root/Widgets/GoalWidget(Clone)/PlayBtn");
		Player.Command("wait 5");
	}

	static Transform Ball(int name)
	{
		// Returns null once the named ball has left the spawn, which the tests use to see that a
		// link was accepted.
		return BallGameManager.Instance.mBallGameSceneManager.Spawn.transform.FindChild(name.ToString());
	}

	/// <summary>Presses the first ball, drags over the others, releases, and waits for the board to settle.</summary>
	static void Link(params int[] balls)
	{
		Play.Link(System.Array.ConvertAll(balls, b => Ball(b).GetComponent<BallObjectBase>()));
		Player.Command("wait 4");
	}

	/// <summary>Plays the guide's steps as the player does (links, prop lesson, picture).</summary>
	static void PlayGuide()
	{
		Link(1, 2, 3);
		Link(8, 9, 10);
		Play.Click(Window + "GuideObj/GuideMask");
		Player.Command("wait 4");
		Link(25);
		Play.Click(Guide + "ShowType2");
		Player.Command("wait 2");
	}

	static bool Lit(int name)
	{
		// A ball counts as lit when its HighLight child is active, which is how the guide marks
		// the balls of the current step.
		return Ball(name).FindChild("HighLight").gameObject.activeSelf;
	}

	[Fact]
	public void GuideLevelWalksThroughLinksPropLessonAndPictureThenPlaysOn()
	{
		Enter(1);
		string screen = Play.Screen();
		Assert.DoesNotContain("[tap]", screen);
		Assert.Contains(Guide + "ShowType1/Text text=\"把三个相同颜色的球连起来\"", screen);
		Assert.Equal(new Vector3(0, 300, 0), GameObject.Find(Guide.TrimEnd('/')).transform.localPosition);
		Assert.Equal(50, BallGameManager.Instance.mBallGameSceneManager.Spawn.transform.childCount);
		Assert.IsType<IceBall>(Ball(50).GetComponent<BallObjectBase>());
		Assert.True(Lit(1) && Lit(2) && Lit(3) && !Lit(4));
		GameObject hand = BallGameManager.Instance.mBallGameSceneManager.GuideHand;
		Vector3 from = hand.transform.position;
		Player.Command("wait 0.3");
		// After 0.3 s the hand must have moved and must not be to the right of ball 3, the last
		// ball of the first step.
		Assert.True(hand.activeSelf && hand.transform.position != from && hand.transform.position.x <= Ball(3).position.x);
		Assert.True(BallGameManager.Instance.mBallGameSceneManager.GuideBgMask.activeSelf);

		Link(1, 2, 3);
		Assert.Null(Ball(1));
		Assert.Contains("text=\"再连一次！\"", Play.Screen());
		Assert.True(Lit(8) && Lit(9) && Lit(10));

		Link(8, 9, 10);
		screen = Play.Screen();
		Assert.Contains("text=\"点击十字道具\"", screen);
		Assert.Contains(Window + "GuideObj/GuideMask sprite=guide_mask [tap]", screen);
		// The tap mask must sit exactly over the first prop slot of the top bar.
		Assert.Equal(GameObject.Find(Window + "TopBar/1").transform.localPosition, GameObject.Find(Window + "GuideObj/GuideMask").transform.localPosition);
		Assert.Equal(1, Game.DataPool.GetPropsCountByType(BallGamePropsType.Props_Cross));

		Play.Click(Window + "GuideObj/GuideMask");
		Player.Command("wait 4");
		Assert.Contains("text=\"点一个球，消除它所在的行和列\"", Play.Screen());
		Assert.True(Lit(25));
		Link(25);
		Assert.IsType<CrossBall>(Ball(25).GetComponent<BallObjectBase>());
		// Using the cross in the lesson spends the one cross prop counted before.
		Assert.Equal(0, Game.DataPool.GetPropsCountByType(BallGamePropsType.Props_Cross));
		UITexture picture = GameObject.Find(Guide + "ShowType2/Texture").GetComponent<UITexture>();
		Assert.Equal("guide_goal", picture.mainTexture.name);

		Play.Click(Guide + "ShowType2");
		Player.Command("wait 2");
		screen = Play.Screen();
		Assert.False(BallGameManager.Instance.isGuide);
		Assert.DoesNotContain("GuideWidget", screen);
		Assert.DoesNotContain("GuideBgMask", screen);
		Assert.Contains(Window + "TimesObj/Times text=\"18\"", screen);
		Assert.Contains(Window + "TopBar/1/Add sprite=prop_add [tap]", screen);
		Assert.Equal(50, BallGameManager.Instance.DataPool.GetBallInSpawnByType<GeneralBall>(typeof(GeneralBall)).Count);

		// cleared balls count towards the goal until nine are left for the three links
		while (BallGameManager.Instance.DataPool.mTypeManager.GetRemainToKill() > 9)
			BallGameManager.Instance.DataPool.OnGeneralBallSaved();
		// Each hinted group has three balls, so three links clear the nine left and the level is
		// won.
		for (int i = 0; i < 3; i++)
		{
			Play.Link(Play.Hinted().ToArray());
			Player.Command("wait 1");
		}
		Player.Command("wait 6");
		Assert.Contains("ClearingWidget(Clone)/WinTable/RetryBtn", Play.Screen());
	}

	[Fact]
	public void RetryAfterLosingTheGuideLevelPlaysWithoutTheGuide()
	{
		Enter(1);
		PlayGuide();
		BallGameData data = BallGameManager.Instance.DataPool;
		// ExtraTimes is set from Times and TotalTimes so that the next link uses the last move and
		// the level ends in a loss.
		data.ExtraTimes = data.Times + 1 - data.TotalTimes;
		// The cross ball left from the prop lesson is removed before the hint is read.
		Play.ClearField(typeof(CrossBall));
		Play.Link(Play.Hinted().ToArray());
		Player.Command("wait 4");
		Play.Click(Window + "ResultRoot/ClearingWidget(Clone)/LoseBox/CancelBtn");
		Player.Command("wait 3");
		Play.Click(Window + "ResultRoot/ClearingWidget(Clone)/LoseAnim/FailureRetryBtn");
		Player.Command("wait 5");
		AssertNoGuide();
		// Without the guide the level offers 20 moves, where the guide run showed 18.
		Assert.Contains(Window + "TimesObj/Times text=\"20\"", Play.Screen());
	}

	static void AssertNoGuide()
	{
		string screen = Play.Screen();
		Assert.False(BallGameManager.Instance.isGuide);
		Assert.DoesNotContain("GuideWidget", screen);
		Assert.DoesNotContain("GuideBgMask", screen);
		Assert.Equal(50, BallGameManager.Instance.DataPool.GetBallInSpawnByType<GeneralBall>(typeof(GeneralBall)).Count);
	}

	[Fact]
	public void GuideRunsOnlyOnTheNewestLevelWhoseTableGivesOne()
	{
		// With level 1 already passed, neither level 1 nor level 2 starts a guide.
		Enter(1, true);
		AssertNoGuide();
		Enter(2, true);
		AssertNoGuide();
	}

	[Fact]
	public void OnlyTheStepsBallsCanBeLinkedAndOnlyAllOfThem()
	{
		Enter(1);
		Link(15, 16, 17);
		// Balls outside the step, and only part of the step's balls, are both refused: none is
		// removed and no move is used.
		Link(1, 2);
		Assert.NotNull(Ball(15));
		Assert.NotNull(Ball(1));
		Assert.Equal(0, BallGameManager.Instance.DataPool.Times);
		Assert.Contains("text=\"把三个相同颜色的球连起来\"", Play.Screen());
	}
}

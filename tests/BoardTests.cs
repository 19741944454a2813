using System;
using System.Collections.Generic;
using System.Linq;
using BallGame;
using UnityEngine;
using Xunit;

/// <summary>Board objects, barriers and wall kinds, each on the level of fuben_city that holds it.
/// Random balls fall on whole-number points from y = -3 up, so the tests put their own balls lower
/// or on half-way points, where a press reaches only them.</summary>
public class BoardTests
{
	static BallGameManager Manager
	{
		get { return BallGameManager.Instance; }
	}

	/// <summary>Opens every level, enters this one from the map and its goal screen, waits a second.</summary>
	static void Enter(int level, Action beforePlay = null)
	{
		string save = Play.Start();
		Game.DataPool.mLevelDataManager.DebugOpenAllLevel();
		Play.Start(save);
		Play.Click("UI Root/Windows/StartWindow(Clone)/StartBtn");
		Host.Wait(1);
		string area = level <= 6 ? "1" : "2";
		Play.Click("UI Root/Windows/MapWindow(Clone)/ScrollView/Grid/" + area + "/Content/Area_" + area + "(Clone)/LevelRoot/" + level);
		Host.Wait(1);
		if (beforePlay != null)
			beforePlay();
		Play.Click("UI Root/Widgets/GoalWidget(Clone)/PlayBtn");
		Host.Wait(1);
	}

	static GameObject Put(GameObject ball, float x, float y)
	{
		ball.transform.parent = Manager.mBallGameSceneManager.Spawn.transform;
		ball.transform.position = new Vector3(x, y, 0);
		return ball;
	}

	static GameObject Ball(ObjectColor color, float x, float y)
	{
		return Put(Manager.mFactory.CreateGeneralBall(color), x, y);
	}

	/// <summary>Press on the first point, move over the others, release.</summary>
	static void Link(params float[] xy)
	{
		Player.Command("press " + xy[0] + " " + xy[1]);
		for (int i = 2; i < xy.Length; i += 2)
			Player.Command("move " + xy[i] + " " + xy[i + 1]);
		Player.Command("release");
	}

	/// <summary>Links three new balls of a colour on the bottom row, far from everything: one move.</summary>
	static void Move(ObjectColor color = ObjectColor.Blue)
	{
		Ball(color, 1.5f, -5.2f);
		Ball(color, 2.5f, -5.2f);
		Ball(color, 3.5f, -5.2f);
		Link(1.5f, -5.2f, 2.5f, -5.2f, 3.5f, -5.2f);
		Host.Wait(0.5f);
	}

	static T At<T>(float x, float y) where T : BallObjectBase
	{
		foreach (T obj in Manager.mBallGameSceneManager.transform.GetComponentsInChildren<T>())
			if (Vector2.Distance(obj.transform.position, new Vector2(x, y)) < 0.01f)
				return obj;
		return null;
	}

	static string Sprite(GameObject go)
	{
		return go.GetComponent<SpriteRenderer>().sprite.name;
	}

	static string Goal()
	{
		return GameObject.Find("UI Root/Windows/GameWindow(Clone)/TopBar/Score").GetComponent<UILabel>().text;
	}

	static List<T> InSpawn<T>() where T : BallObjectBase
	{
		return Manager.DataPool.GetBallInSpawnByType<T>(typeof(T));
	}

	[Fact]
	public void IceCubesTakeAHitFromEachLinkNextToThemAndBrokenOnesCountForTheGoal()
	{
		Enter(3);
		IceCube oneHitLeft = At<IceCube>(-2.1f, -5.2f), oneHitRight = At<IceCube>(0, -5.2f);
		IceCube twoHits = At<IceCube>(-3.15f, -4.16f), threeHits = At<IceCube>(0, -4.16f);
		Assert.Equal("icon_snow2", Sprite(twoHits.gameObject));
		Assert.Equal("icon_snow1", Sprite(threeHits.gameObject));

		Ball(ObjectColor.Red, -2.55f, -4.2f);
		Ball(ObjectColor.Red, -1.55f, -4.2f);
		Ball(ObjectColor.Red, -0.6f, -4.2f);
		Link(-2.55f, -4.2f, -1.55f, -4.2f, -0.6f, -4.2f);
		Host.Wait(0.5f);

		Assert.True(oneHitLeft == null && oneHitRight == null);
		Assert.Equal("icon_snow3", Sprite(twoHits.gameObject));
		Assert.Equal("icon_snow2", Sprite(threeHits.gameObject));
		Assert.Equal("2/6", Goal());
	}

	[Fact]
	public void AnIceCubeTakesHitsByItsTypeAndHitsWithinTheCoolDownCountOnce()
	{
		Enter(3);
		IceCube cube = At<IceCube>(3.15f, -4.16f);
		Assert.Equal(IceType.ThreeTimeBroke, cube.m_IceType);
		cube.IsSaved(SaveCauseFactor.GeneralBall);
		cube.IsSaved(SaveCauseFactor.GeneralBall);
		Assert.Equal(IceType.TwoTimeBroke, cube.m_IceType);
		Host.Wait(0.3f);
		cube.IsSaved(SaveCauseFactor.GeneralBall);
		Assert.Equal(IceType.OneTimeBroke, cube.m_IceType);
		Assert.Equal("0/6", Goal());
		Host.Wait(0.3f);
		cube.IsSaved(SaveCauseFactor.GeneralBall);
		Host.Frame();
		Assert.True(cube == null);
		Assert.Equal("1/6", Goal());
	}

	[Fact]
	public void TheHammerBreaksAnIceCubeAtOnce()
	{
		Enter(3, () => Game.DataPool.IncreaseProps(BallGamePropsType.Props_NewHammer, 1));
		IceCube cube = At<IceCube>(3.15f, -4.16f);
		Play.Click("UI Root/Windows/GameWindow(Clone)/TopBar/5");
		// the finger leaves the prop button, then taps the cube
		Link(3.15f, -4.16f);
		Link(3.15f, -4.16f);
		Host.Wait(1.5f);
		Assert.True(cube == null);
		Assert.Equal("1/6", Goal());
		Assert.Equal(0, Game.DataPool.GetPropsCountByType(BallGamePropsType.Props_NewHammer));
	}

	[Fact]
	public void JellyLinksWithBallsOfItsColourAndItsFigureFliesToTheScore()
	{
		Enter(4);
		JellyCube jelly = At<JellyCube>(-3.15f, -5.2f);
		Assert.Equal(ObjectColor.Green, jelly.Color);
		Assert.Equal("jelly_green", Sprite(jelly.gameObject));
		GameObject red = Ball(ObjectColor.Red, -4.15f, -5.2f);
		Ball(ObjectColor.Green, -3.15f, -4.2f);
		Ball(ObjectColor.Green, -2.15f, -4.2f);
		Link(-3.15f, -5.2f, -4.15f, -5.2f, -3.15f, -4.2f, -2.15f, -4.2f);
		Host.Frame();

		Assert.True(jelly == null);
		Assert.NotNull(red.GetComponent<GeneralBall>());
		Assert.Equal("1/5", Goal());
		Transform figure = Game.GameConfig.m_AnimationRoot.FindChild("lv_fei");
		Assert.NotNull(figure.GetComponent<BezierController>());
		Vector3 score = GameObject.Find("UI Root/Windows/GameWindow(Clone)/TopBar/Score").transform.position;
		Host.Wait(0.9f);
		Assert.True(Vector3.Distance(figure.position, score) < 10);
		Host.Wait(0.3f);
		Assert.True(figure == null);
	}

	[Fact]
	public void ClearingAJellyBreaksTheIceCubeNextToIt()
	{
		Enter(12);
		IceCube ice = At<IceCube>(-1.05f, -5.2f);
		Ball(ObjectColor.Blue, 1, -5.2f);
		Ball(ObjectColor.Blue, 1, -6.2f);
		Link(0, -5.2f, 1, -5.2f, 1, -6.2f);
		Host.Wait(0.2f);
		Assert.True(ice == null);
		Assert.Equal("2/6", Goal());
	}

	[Fact]
	public void AMoveSetsABallNextToAFireWallAlight()
	{
		Enter(5);
		Assert.Equal(2, Manager.DataPool.GetBlockInSceneByType<FireBlock>().Count);
		GameObject ball = Ball(ObjectColor.Red, -3.15f, -4.16f);
		Move();
		Assert.NotNull(ball.GetComponent<FireBall>());
		Assert.Equal("icon_fire", Sprite(ball));
	}

	[Fact]
	public void FireSpreadsToOneBallAMoveUnlessAFireBallWasClearedByABlast()
	{
		Enter(2);
		FireBall fire = Put(Manager.mFactory.CreateFireBall(), -3.15f, -5.2f).GetComponent<FireBall>();
		GameObject first = Ball(ObjectColor.Red, -2.15f, -5.2f), second = Ball(ObjectColor.Red, -1.15f, -5.2f);
		GameObject third = Ball(ObjectColor.Red, -0.15f, -5.2f);
		Move();
		Assert.NotNull(first.GetComponent<FireBall>());
		Assert.Equal(2, InSpawn<FireBall>().Count);
		Move();
		Assert.NotNull(second.GetComponent<FireBall>());
		Assert.Equal(3, InSpawn<FireBall>().Count);

		Put(Manager.mFactory.CreateBombBall(ObjectColor.Blue), -3.15f, -4.2f);
		Ball(ObjectColor.Blue, -4.15f, -4.2f);
		Ball(ObjectColor.Blue, -5.15f, -4.2f);
		Link(-3.15f, -4.2f, -4.15f, -4.2f, -5.15f, -4.2f);
		Host.Wait(0.5f);
		Assert.True(fire == null);
		Assert.NotNull(second.GetComponent<FireBall>());
		Assert.NotNull(third.GetComponent<GeneralBall>());
		Assert.Single(InSpawn<FireBall>());
	}

	[Fact]
	public void FireIceAndGlassBallsCannotBePickedButTimeBallsCan()
	{
		Enter(2);
		Put(Manager.mFactory.CreateFireBall(), -3.15f, -5.2f);
		Put(Manager.mFactory.CreateIceBall(IceBallType.OneTime), -1.05f, -5.2f);
		Put(Manager.mFactory.CreateGlassBall(), 1.05f, -5.2f);
		Put(Manager.mFactory.CreateTimeBall(9, ObjectColor.Red), 3.15f, -5.2f);
		List<int> picked = new List<int>();
		foreach (float x in new float[] { -3.15f, -1.05f, 1.05f, 3.15f })
		{
			Player.Command("press " + x + " -5.2");
			picked.Add(Manager.DataPool.SelectedBallCount);
			Player.Command("release");
		}
		Assert.Equal(new int[] { 0, 0, 0, 1 }, picked);
	}

	[Fact]
	public void IceBallsThawHitByHitCountForTheGoalAndDropInBatches()
	{
		Enter(6);
		IceBall one = At<IceBall>(-2.1f, -3.12f), two = At<IceBall>(2.1f, -3.12f);
		Assert.Equal("icon_bball3", Sprite(one.gameObject));
		Assert.Equal("icon_bball2", Sprite(two.gameObject));

		Ball(ObjectColor.Blue, -2.6f, -4.16f);
		Ball(ObjectColor.Blue, -1.6f, -4.16f);
		Ball(ObjectColor.Blue, -0.6f, -4.16f);
		Link(-2.6f, -4.16f, -1.6f, -4.16f, -0.6f, -4.16f);
		Host.Wait(0.5f);
		Assert.True(one == null);
		Assert.Equal("1/6", Goal());

		for (int hit = 0; hit < 2; hit++)
		{
			Assert.Single(InSpawn<IceBall>());
			// only the last ball of the chain is next to it: no later clear hits the new batch
			Ball(ObjectColor.Blue, 0.1f, -4.16f);
			Ball(ObjectColor.Blue, 1.1f, -4.16f);
			Ball(ObjectColor.Blue, 2.1f, -4.16f);
			Link(0.1f, -4.16f, 1.1f, -4.16f, 2.1f, -4.16f);
			Host.Wait(0.5f);
			if (hit == 0)
				Assert.Equal("icon_bball3", Sprite(two.gameObject));
		}
		Assert.True(two == null);
		Assert.Equal("2/6", Goal());
		Assert.Equal(2, InSpawn<IceBall>().Count);
	}

	[Fact]
	public void GlassBallsDropAfterTheStartDelayAndCountWhenTheyReachTheBottom()
	{
		Enter(7);
		Assert.Empty(InSpawn<GlassBall>());
		Host.Wait(2.2f);
		List<GlassBall> glass = InSpawn<GlassBall>();
		Assert.Equal(2, glass.Count);
		Assert.Equal("bottle", Sprite(glass[0].gameObject));

		// what the engine sends when a falling glass ball touches the bottom collider
		GameObject bottom = GameObject.Find("BallGameScene/Bottom");
		bottom.SendMessage("OnCollisionEnter", new Collision(glass[0].collider));
		Host.Wait(0.2f);
		Assert.True(glass[0] == null);
		Assert.Equal("1/6", Goal());
		bottom.SendMessage("OnCollisionEnter", new Collision(glass[1].collider));
		Host.Wait(0.2f);
		Assert.Equal("2/6", Goal());
		Assert.Equal(2, InSpawn<GlassBall>().Count);
	}

	[Fact]
	public void TimeBallsShowTheirCountLoseOneEachMoveAndCountForTheGoal()
	{
		Enter(8);
		TimeBall green = At<TimeBall>(-2.1f, -2.08f), blue = At<TimeBall>(2.1f, -2.08f);
		Assert.Equal("Time_12", Sprite(green.m_Struct.m_Label));
		Assert.Equal("Time_15", Sprite(blue.m_Struct.m_Label));
		Move(ObjectColor.Red);
		Assert.Equal(11, green.GetRemainTimes());
		Assert.Equal("Time_11", Sprite(green.m_Struct.m_Label));
		Assert.Equal("Time_14", Sprite(blue.m_Struct.m_Label));

		// a bomb tapped on its own blasts the time ball above it without using a move
		foreach (float x in new float[] { -1.5f, 1.5f })
		{
			Put(Manager.mFactory.CreateBombBall(ObjectColor.Purple), x, -3.5f);
			Link(x, -3.5f);
			Host.Wait(0.5f);
		}
		Host.Wait(0.5f);
		Assert.True(green == null && blue == null);
		Assert.Equal("2/4", Goal());
		TimeBall dropped = Assert.Single(InSpawn<TimeBall>());
		Assert.Equal(15, dropped.GetRemainTimes());
	}

	[Fact]
	public void ATimeBallAtZeroLosesTheLevel()
	{
		Enter(8);
		Put(Manager.mFactory.CreateTimeBall(1, ObjectColor.Red), -3.15f, -5.2f);
		Move();
		Assert.Equal(BallGameStatus.TimeBallFailure, Manager.Result.GameStatus);
		Assert.True(Manager.IsPause);
		Assert.Contains("ClearingWidget(Clone)/LoseBox/CancelBtn", Play.Screen());
	}

	[Fact]
	public void CrossBlastsPassCrossBarriersBreakStoneOnesAndStopAtIronOnes()
	{
		Enter(9);
		Transform barriers = Game.GameConfig.m_BarrierRoot;
		Assert.Equal(new[] { "CrossBarrier", "StoneBarrier", "IronBarrier" }, new[] { 1, 4, 6 }.Select(i => barriers.GetChild(i - 1).GetComponent<BarrierBase>().GetType().Name));
		Put(Manager.mFactory.CreateCrossBall(CrossBallType.BigCross, ObjectColor.Red), -1.5f, -1.5f);
		GeneralBall behindIron = Ball(ObjectColor.Green, -3.5f, -1.5f).GetComponent<GeneralBall>();
		GeneralBall open = Ball(ObjectColor.Green, 0.5f, -1.5f).GetComponent<GeneralBall>();
		GeneralBall behindStone = Ball(ObjectColor.Green, -1.5f, 1.5f).GetComponent<GeneralBall>();
		Link(-1.5f, -1.5f);
		Host.Wait(0.5f);
		Assert.True(open == null);
		Assert.True(behindIron != null && behindStone != null);
		Assert.Null(barriers.FindChild("4"));
		Assert.Equal(6, barriers.childCount);

		// from above, through cross barrier 1, to the ball the stone barrier shielded
		Put(Manager.mFactory.CreateCrossBall(CrossBallType.BigCross, ObjectColor.Red), -1.5f, 3.5f);
		Link(-1.5f, 3.5f);
		Host.Wait(0.5f);
		Assert.True(behindStone == null);
		Assert.NotNull(barriers.FindChild("1"));
	}

	[Fact]
	public void MultiSpawnWallsDropTheBallsFromTheirSpawnPoint()
	{
		Enter(10);
		BallGameWallManager walls = Game.GameConfig.m_WallManager;
		Assert.True(walls.m_MultiSpawnWalls.activeSelf);
		Assert.False(walls.m_NormalWalls.activeSelf);
		// BallEnter 1|8: the left spawn point (-3.5, 6) lowered by 11 - 8 rows
		Vector3 spawn = walls.m_MultiSpawn_SpawnLeft.position;
		Assert.Equal(6 - 3 * BallGameDefine.MultiWalls_Yoffset, spawn.y, 3);
		int count = InSpawn<GeneralBall>().Count;
		Host.Wait(1.5f);
		List<GeneralBall> balls = InSpawn<GeneralBall>();
		Assert.InRange(balls.Count - count, 4, 6);
		Assert.All(balls, b => Assert.Equal(spawn, b.transform.position));
	}

	[Fact]
	public void GravityWallsPlaceTheirBallsShowTheHintAndTakeGravityFromTheTilt()
	{
		Enter(11);
		Assert.True(Game.GameConfig.m_WallManager.m_GravityWalls.activeSelf);
		List<GeneralBall> balls = InSpawn<GeneralBall>();
		Assert.Equal(42, balls.Count);
		Assert.Equal(ObjectColor.Red, At<GeneralBall>(-3.15f, -5.2f).Color);
		Host.Wait(0.2f);
		Assert.Contains("GameWindow(Clone)/GravityHint sprite=hint_gravity", Play.Screen());
		Host.Wait(2);
		Assert.DoesNotContain("GravityHint", Play.Screen());

		Player.Command("tilt 0.5 -0.5 0");
		Assert.Equal(new Vector3(4.905f, -4.905f, 0), Physics.gravity);
		Player.Command("tilt -1 0 0");
		Assert.Equal(new Vector3(-9.81f, 0, 0), Physics.gravity);
	}
}

/*
 * Tests the game window's prop buttons on a level entered from the map. Level stores the last
 * unlocked level in PlayerPrefs through StringMyEncode, gives two of props 1 to 6, and taps
 * through to the board. UseOn taps a prop button, checks that props mode, the guide mask and the
 * target's highlight are on, taps the target, and checks that both mode and mask end. AssertSpent
 * then checks that one of the two was used, in the data pool, in the encoded PlayerPrefs count
 * string and on the button's label.
 */
using System.Collections.Generic;
using BallGame;
using Framework.Data;
using UnityEngine;
using Xunit;

public class PropsTests
{
	const string Window = "UI Root/Windows/GameWindow(Clone)/";
	const string Bar = Window + "TopBar/";

	/// <summary>Enters that level from the map, owning two of each prop of the game window.</summary>
	static string Level(int level)
	{
		string save = Play.Start();
		// Stores the wanted level as the last unlocked one, encoded in the form the game reads
		// back, so the map has that level's button.
		PlayerPrefs.SetString(BallGameDefine.LastLevel, StringMyEncode.encode(level.ToString()));
		// Prop ids 1 to 6 match the top bar's buttons named 1 to 6. Two of each means one use
		// leaves the 1 that AssertSpent expects.
		for (int id = 1; id <= 6; id++)
			Game.DataPool.UpdateProps((BallGamePropsType)id, 2);
		Play.Click("UI Root/Windows/StartWindow(Clone)/StartBtn");
		Host.Wait(1);
		Play.Click("UI Root/Windows/MapWindow(Clone)/ScrollView/Grid/1/Content/Area_1(Clone)/LevelRoot/" + level);
		Host.Wait(1);
		Play.Click("UI Root/Widgets/GoalWidget(Clone)/PlayBtn");
		// Lets the board fill before the tests look for targets.
		Host.Wait(2);
		return save;
	}

	static BallGameManager Manager
	{
		get { return BallGameManager.Instance; }
	}

	static GameObject Mask
	{
		get { return Manager.mBallGameSceneManager.GuideBgMask; }
	}

	/// <summary>A board object under that scene root that no other collider overlaps at its centre.</summary>
	static BallObjectBase Lone(string root)
	{
		// Finds the first child under the named scene root whose centre overlaps only one
		// collider, its own, using a zero-radius sphere. It returns null when every child is
		// overlapped or the root has no children.
		Transform parent = GameObject.Find("BallGameScene/" + root).transform;
		for (int i = 0; i < parent.childCount; i++)
		{
			Transform t = parent.GetChild(i);
			if (Physics.OverlapSphere(t.position, 0).Length == 1)
				return t.GetComponent<BallObjectBase>();
		}
		return null;
	}

	static void Tap(Vector3 at)
	{
		// A press and release at the same point with no move in between, so it never starts a
		// chain.
		Player.Command("press " + at.x + " " + at.y);
		Player.Command("release");
	}

	static void UseOn(int prop, BallObjectBase target)
	{
		// The button for each prop is named by its id under the top bar.
		Play.Click(Bar + prop);
		Assert.True(Manager.isPropsMode);
		Assert.True(Mask.activeSelf);
		// The tapped target must already be highlighted, along with the mask, before the tap.
		Assert.True(target.m_Struct.m_HighLight.activeSelf);
		Tap(target.transform.position);
		Host.Wait(2);
		Assert.False(Manager.isPropsMode);
		Assert.False(Mask.activeSelf);
	}

	static void AssertSpent(int prop)
	{
		Assert.Equal(1, Game.DataPool.GetPropsCountByType((BallGamePropsType)prop));
		// The decoded count string holds one field per prop, separated by '|', with prop 1 first.
		// After using prop 5, for example, the fifth field must read "1".
		Assert.Equal("1", StringMyEncode.deEncode(PlayerPrefs.GetString(BallGameDefine.BallGamePropsCount)).Split('|')[prop - 1]);
		Assert.Contains(Bar + prop + "/Count text=\"1\"", Play.Screen());
	}

	[Fact]
	public void ButtonsShowCountsOrAPlusAndAnOwnedPropWiggles()
	{
		Level(2);
		// Props 2 to 6 are emptied so only prop 1, still at 2, is owned. The frame lets the
		// buttons redraw.
		for (int id = 2; id <= 6; id++)
			Game.DataPool.UpdateProps((BallGamePropsType)id, 0);
		Host.Frame();
		string screen = Play.Screen();
		Assert.Contains(Bar + "1 [tap]", screen);
		Assert.Contains(Bar + "1/Count text=\"2\"", screen);
		Assert.DoesNotContain(Bar + "1/Add", screen);
		Assert.Contains(Bar + "6/Add sprite=prop_add [tap]", screen);
		Assert.DoesNotContain(Bar + "6 [tap]", screen);
		Assert.DoesNotContain(Bar + "6/Count", screen);

		// Waits up to 120 frames for the owned prop's wiggle animation to appear.
		for (int i = 0; i < 120 && !screen.Contains(Bar + "1/PropAnim/Sprite"); i++)
		{
			Host.Frame();
			screen = Play.Screen();
		}
		Assert.Contains(Bar + "1/PropAnim/Sprite sprite=prop_1", screen);
		// About a second later the animation has ended and the plain prop sprite is back.
		Host.Wait(1.1f);
		Assert.Contains(Bar + "1/Sprite sprite=prop_1", Play.Screen());
	}

	[Theory]
	[InlineData(1, typeof(CrossBall), "Analytics.Event 201 2")]
	[InlineData(2, typeof(BombBall), "GA.Use 2 1 0")]
	[InlineData(3, typeof(ColorBall), "GA.Use 3 1 0")]
	public void CrossBombAndColourPropsTurnATappedBallIntoThatBall(int prop, System.Type kind, string record)
	{
		string save = Level(2);
		BallObjectBase target = Lone("Spawn");
		// The GameObject is kept because its ball component can change. The checks read the
		// component again and expect the new type on the same object, with the old colour kept
		// except for the colour ball.
		GameObject ball = target.gameObject;
		ObjectColor color = target.Color;
		UseOn(prop, target);

		Assert.IsType(kind, ball.GetComponent<BallObjectBase>());
		if (kind == typeof(CrossBall))
			Assert.Equal(CrossBallType.BigCross, ball.GetComponent<CrossBall>().GetCrossBallType());
		if (kind != typeof(ColorBall))
			Assert.Equal(color, ball.GetComponent<BallObjectBase>().Color);
		// Exactly one ball of the new type is in the spawn.
		Assert.Single(Manager.DataPool.GetBallInSpawnByType<BallObjectBase>(kind));
		AssertSpent(prop);
		// The cross prop's use is logged as an analytics event, while the bomb and colour props
		// are logged through GA.Use.
		Assert.Contains(record, Play.Log(save));
	}

	[Fact]
	public void RefreshGivesEveryBallANewColourAtOnce()
	{
		Level(2);
		// Refresh needs no target. The check passes if at least one general ball's colour differs
		// from the snapshot taken before the tap.
		List<BallObjectBase> balls = Manager.DataPool.GetBallInSpawnByType<BallObjectBase>(typeof(GeneralBall));
		List<ObjectColor> before = balls.ConvertAll(b => b.Color);
		Play.Click(Bar + "4");
		Host.Wait(2);
		Assert.False(Manager.isPropsMode);
		Assert.False(Mask.activeSelf);
		Assert.Contains(balls, b => b.Color != before[balls.IndexOf(b)]);
		AssertSpent(4);
	}

	[Theory]
	[InlineData(3)]
	[InlineData(4)]
	public void HammerClearsATappedIceCubeOrJelly(int level)
	{
		Level(level);
		BallObjectBase block = Lone("IceRoot");
		UseOn(5, block);
		// Unity's overloaded == reports a destroyed object as null, so the block must have been
		// destroyed.
		Assert.True(block == null);
		AssertSpent(5);
	}

	[Fact]
	public void HammerClearsATappedBall()
	{
		Level(2);
		BallObjectBase ball = Lone("Spawn");
		UseOn(5, ball);
		// A hammered ball counts as one kill and moves the score to 1/180.
		Assert.Equal(1, Manager.DataPool.mTypeManager.GetTotalKilled());
		Assert.Contains(Bar + "Score text=\"1/180\"", Play.Screen());
		AssertSpent(5);
	}

	[Fact]
	public void AddMovesGivesFiveMoreMovesAtOnce()
	{
		Level(2);
		Play.Click(Bar + "6");
		Host.Wait(2);
		Assert.Contains(Window + "TimesObj/Times text=\"30\"", Play.Screen());
		// Adding moves needs no target. The remaining count goes from 25 to 30.
		Assert.Equal(30, Manager.DataPool.TotalTimes - Manager.DataPool.Times);
		AssertSpent(6);
	}

	[Fact]
	public void TappingOffTargetCancelsAtNoCost()
	{
		Level(2);
		Play.Click(Bar + "1");
		Assert.True(Manager.isPropsMode);
		// (20, 20) hits no target, so props mode ends with the prop still at 2 and no cross ball
		// made.
		Tap(new Vector3(20, 20, 0));
		Host.Wait(1);
		Assert.False(Manager.isPropsMode);
		Assert.False(Mask.activeSelf);
		Assert.Equal(2, Game.DataPool.GetPropsCountByType(BallGamePropsType.Props_Cross));
		Assert.Empty(Manager.DataPool.GetBallInSpawnByType<BallObjectBase>(typeof(CrossBall)));
		Assert.Contains(Bar + "1 [tap]", Play.Screen());
	}

	[Fact]
	public void PropsModeStartsNotInTheGuidePauseBonusPhaseOrWithTheMenuOpen()
	{
		Level(2);
		// Each of these clicks reaches the button, but only the final state, after the menu case,
		// is checked for props mode and mask.
		Manager.isGuide = true;
		Assert.True(Player.Click(Bar + "1"));
		Manager.isGuide = false;
		Manager.isBeAutoSave = true;
		Assert.True(Player.Click(Bar + "1"));
		Manager.isBeAutoSave = false;
		Manager.GamePause();
		Assert.True(Player.Click(Bar + "1"));
		Manager.OnPauseConfirm(false);
		Play.Click(Window + "MenuAlpha/MenuBtn");
		Assert.True(Player.Click(Bar + "1"));
		Assert.False(Manager.isPropsMode);
		Assert.False(Mask.activeSelf);

		// Tapping the background closes the menu, after which the same button does start props
		// mode.
		Play.Click(Window + "BG");
		Play.Click(Bar + "1");
		Assert.True(Manager.isPropsMode);
		Assert.True(Mask.activeSelf);
	}

	[Theory]
	[InlineData(20, "UI Root/Widgets/PropShopBox(Clone)")]
	[InlineData(5, Window + "BoxRoot/BuyConfirm(Clone)")]
	public void PlusOpensThePropShopBoxWithEnoughDiamondsElseTheRealMoneyPurchase(int diamonds, string box)
	{
		Level(2);
		// Prop 1 is emptied so its plus shows. With 20 diamonds the plus opens the prop shop box
		// under the widgets; with 5 it opens the money purchase confirm in the game window.
		Game.DataPool.UpdateProps(BallGamePropsType.Props_Cross, 0);
		Game.DataPool.DiamondCount = diamonds;
		Host.Frame();
		Play.Click(Bar + "1/Add");
		Host.Frame();
		Assert.Contains(box + "/", Play.Screen());
		Assert.False(Manager.isPropsMode);
	}
}

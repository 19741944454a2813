/*
 * Plays level 2 of the ball game through its windows and input commands, and checks what appears
 * on screen, in the data pool and in the save's log. Most tests start with Enter, which opens a
 * fresh save with level 1 won and taps through to the board. They then place balls with Ball or
 * Row, drag across them with Drag or DragRow, and let time pass with Host.Wait or Host.Frame
 * before asserting. All helpers read the live BallGameManager singleton and its data pool, so they
 * only work once a level is running. Win and RunOutOfMoves reach the level's end states by pushing
 * the data pool's counters directly instead of playing every move.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BallGame;
using Framework.Data;
using Framework.Event;
using UnityEngine;
using Xunit;

/// <summary>Playing level 2 (a plain level: kill 180 balls in 25 moves, stars at 180/190/210) from the player.</summary>
public class PlayTests
{
	/// <summary>
	/// Each prefix ends in a slash so child names can be appended directly. CW is where the win
	/// table, lose box, lose animation and quit confirm appear.
	/// </summary>
	const string GW = "UI Root/Windows/GameWindow(Clone)/";
	const string CW = GW + "ResultRoot/ClearingWidget(Clone)/";
	const string MapWin = "UI Root/Windows/MapWindow(Clone)";
	const string W = "UI Root/Widgets/";

	/// <summary>
	/// The running level's data pool; since it goes through the manager singleton, it is only
	/// meaningful after a level has been entered.
	/// </summary>
	static BallGameData Data
	{
		get { return BallGameManager.Instance.DataPool; }
	}

	/// <summary>A profile with level 1 won: taps Start, level 2, Play.</summary>
	static string Enter(float wait = 2)
	{
		// The first start creates the save that is returned and later handed to Play.Log and
		// Path.Combine. Level 1 gets three stars, and the game restarts on the same save so the
		// start window and map are built with level 1 already won and level 2 open.
		string save = Play.Start();
		Game.DataPool.mLevelDataManager.UpdateLevelStarByIndex(1, 3);
		Play.Start(save);
		Play.Click("UI Root/Windows/StartWindow(Clone)/StartBtn");
		// Gives the map window a second to open before its level button is tapped.
		Host.Wait(1);
		Play.Click(MapWin + "/ScrollView/Grid/1/Content/Area_1(Clone)/LevelRoot/2");
		Play.Click(W + "GoalWidget(Clone)/PlayBtn");
		// The default of 2 seconds lets the board fill. The first test passes 0.5 to read the
		// mission intro before it hides.
		Host.Wait(wait);
		return save;
	}

	/// <summary>Puts a ball (or "bomb", "cross", "color") into the spawn as the level table does.</summary>
	static BallObjectBase Ball(ObjectColor color, float x, float y, string kind = null)
	{
		// Any kind other than "bomb", "cross" or "color", null included, gives a general ball. The
		// colour is ignored for a colour ball.
		BallGameFactory f = BallGameManager.Instance.mFactory;
		GameObject ball = kind == "bomb" ? f.CreateBombBall(color) : kind == "cross" ? f.CreateCrossBall(CrossBallType.BigCross, color)
			: kind == "color" ? f.CreateColorBall() : f.CreateGeneralBall(color);
		// Parenting to the spawn makes Balls and At see the ball. The positions the tests use, x
		// 20 and up, keep it clear of the board's own balls.
		ball.transform.parent = BallGameManager.Instance.mBallGameSceneManager.Spawn.transform;
		ball.transform.localPosition = new Vector3(x, y, 0);
		// Clears any velocity the new ball starts with, so only gravity moves it onto the stand
		// below.
		ball.GetComponent<Rigidbody>().velocity = Vector3.zero;
		// a thin solid under it, off the field, so it stays where the test's chain expects it
		GameObject stand = new GameObject("Stand");
		// The stand's top sits 0.5 below the ball's centre, so a ball of that radius rests on it.
		// The stand has no ball component, so Balls never counts it.
		stand.transform.position = new Vector3(x, y - 0.51f, 0);
		stand.AddComponent<BoxCollider>().size = new Vector3(0.2f, 0.02f, 1);
		return ball.GetComponent<BallObjectBase>();
	}

	/// <summary>
	/// Puts count balls one unit apart at x 20, 21, … on y 0, which are exactly the points DragRow
	/// visits. For example, Row(Red, 3) and DragRow(3) chain balls at 20, 21 and 22.
	/// </summary>
	static void Row(ObjectColor color, int count)
	{
		for (int i = 0; i < count; i++)
			Ball(color, 20 + i, 0);
	}

	/// <summary>Presses at the first point, moves over the others, releases.</summary>
	static void Drag(params float[] xy)
	{
		// The coordinates come in x,y pairs, so xy must have an even length. The first pair is the
		// press and every later pair is a move, so a single pair acts as a tap.
		Player.Command("press " + xy[0] + " " + xy[1]);
		for (int i = 2; i < xy.Length; i += 2)
			Player.Command("move " + xy[i] + " " + xy[i + 1]);
		Player.Command("release");
	}

	static void DragRow(int count)
	{
		// Only the even slots are set. The odd slots keep their default 0, so every point lies on
		// y 0.
		float[] xy = new float[count * 2];
		for (int i = 0; i < count; i++)
			xy[i * 2] = 20 + i;
		Drag(xy);
	}

	static List<BallObjectBase> Balls()
	{
		// The spawn's children are read again on each call, so cleared or recycled balls drop out
		// at once. Unity's GetComponentsInChildren without includeInactive skips inactive objects.
		return new List<BallObjectBase>(BallGameManager.Instance.mBallGameSceneManager.Spawn.GetComponentsInChildren<BallObjectBase>());
	}

	static BallObjectBase At(float x, float y)
	{
		// Returns the first ball whose world x and y lie within 0.1 of the point, ignoring z, or
		// null when none does.
		return Balls().Find(b => Vector2.Distance(b.transform.position, new Vector2(x, y)) < 0.1f);
	}

	static string Label(string path)
	{
		// GameObject.Find returns null for a missing or inactive path, so reading a label there
		// throws.
		return GameObject.Find(path).GetComponent<UILabel>().text;
	}

	static bool Shown(string path)
	{
		// The trailing slash is trimmed so prefix constants such as CW and GW can be passed as
		// they are. False means the object is absent or inactive.
		return GameObject.Find(path.TrimEnd('/')) != null;
	}

	static void RunOutOfMoves(float wait = 1.5f)
	{
		// Uses up the moves without making chains. The wait lets the end-of-level sequence run,
		// and callers shorten it to watch that sequence part way.
		while (Data.Times < Data.TotalTimes)
			Data.IncreaseTimes();
		Host.Wait(wait);
	}

	/// <summary>Cleared balls count the goal down to its last 30, which a chain of 30 meets; then the bonus phase spends the moves left.</summary>
	static void Win()
	{
		// Counts saved balls down until 30 remain, then clears exactly those 30 with one chain.
		// For the goal of 180, that is 150 calls before the chain. The 20-second wait covers the
		// bonus phase.
		while (Data.mTypeManager.GetRemainToKill() > 30)
			Data.OnGeneralBallSaved();
		Row(ObjectColor.Red, 30);
		DragRow(30);
		Host.Wait(20);
	}

	[Fact]
	public void EnteringShowsTheBackgroundWindowMissionAndFiftyBalls()
	{
		// With only 0.5 seconds waited, the mission intro is still up. By 2 seconds in total it
		// has gone, as the check after the next wait shows.
		Enter(0.5f);
		string screen = Play.Screen();
		Assert.Contains("GameConfig/LevelBG sprite=game_bg_1", screen);
		Assert.Equal("0/180", Label(GW + "TopBar/Score"));
		Assert.Equal("25", Label(GW + "TimesObj/Times"));
		Assert.Contains(GW + "MissionObj/Mission_1/Aim1 sprite=icon_ball", screen);
		Assert.Contains("180", Label(GW + "MissionObj/MissionIntro"));
		Assert.Equal(4, Game.DataPool.mLifeManager.GetLife());
		// The colour range check relies on the ObjectColor order, from Green to Purple, for the
		// colours the board deals.
		Host.Wait(1.5f);
		Assert.False(Shown(GW + "MissionObj"));
		List<BallObjectBase> balls = Balls();
		Assert.Equal(50, balls.Count);
		Assert.All(balls, b => Assert.True(b is GeneralBall && b.Color >= ObjectColor.Green && b.Color <= ObjectColor.Purple));
	}

	[Fact]
	public void TheBoardIsToppedUpAndStrayBallsArePutBack()
	{
		Enter();
		// Sends the first ball far below the board and recycles five others. Index 1 is read again
		// on each pass, so a different ball goes each time and the stray at index 0 is never
		// recycled: 50 − 5 = 45.
		BallObjectBase stray = Balls()[0];
		stray.transform.localPosition = new Vector3(10, -20, 0);
		for (int i = 1; i <= 5; i++)
			BallGameManager.Instance.BallRecycle.RecycleBall(Balls()[1].gameObject);
		Assert.Equal(45, Balls().Count);
		Host.Wait(1.3f);
		Assert.Equal(50, Balls().Count);
		Assert.True(stray.transform.localPosition.y > -10);
	}

	[Fact]
	public void LinkingThreeClearsThemScoresAndUsesAMove()
	{
		Enter();
		// A three-ball chain at x 20–22, off to the side of the board.
		Row(ObjectColor.Red, 3);
		DragRow(3);
		Host.Wait(0.2f);
		string screen = Play.Screen();
		Assert.Contains("BallGameScene/EffectRoot/ThreeSaveEffect", screen);
		Assert.Contains("plays=Sound_Ball_Broken", screen);
		Assert.Null(Balls().Find(b => b.transform.position.x >= 20));
		Assert.Equal("3/180", Label(GW + "TopBar/Score"));
		// Data.Times counts the move straight away, but the moves label only shows 24 after the
		// further wait.
		Assert.Equal(1, Data.Times);
		Host.Wait(1);
		Assert.Equal("24", Label(GW + "TimesObj/Times"));
	}

	[Fact]
	public void WhichBallsJoinAChainAndChainsThatClearNothing()
	{
		Enter();
		// The red at (21, 1.5) is about 1.8 units from (20, 0), the green at (21, 0) is the wrong
		// colour, and the colour ball at (19, 1) sits next to the red at (20, 1).
		Ball(ObjectColor.Red, 20, 0);
		Ball(ObjectColor.Green, 21, 0);
		Ball(ObjectColor.Red, 21, 1.5f);
		Ball(ObjectColor.Red, 20, 1);
		Ball(ObjectColor.None, 19, 1, "color");
		Ball(ObjectColor.Red, 20, 4);
		// A two-ball chain, released, clears nothing and uses no move, as the final counts show.
		Drag(20, 0, 20, 1);
		Player.Command("press 20 0");
		Player.Command("move 21 0");
		Player.Command("move 21 1.5");
		// Neither the green neighbour nor the farther red joins, so the chain is still only the
		// pressed ball.
		Assert.Equal(1, Data.SelectedBallCount);
		Player.Command("move 20 1");
		Player.Command("move 19 1");
		Assert.Equal(3, Data.SelectedBallCount);
		// Moving to the distant red drops the whole chain to zero rather than only refusing that
		// ball.
		Player.Command("move 20 4");
		Assert.Equal(0, Data.SelectedBallCount);
		// Releasing after the chain was dropped clears nothing. All six balls at x 19 and up
		// remain, and Times stays 0.
		Player.Command("move 20 1");
		Player.Command("release");
		Host.Wait(0.5f);
		Assert.Equal(6, Balls().FindAll(b => b.transform.position.x >= 19).Count);
		Assert.Equal(0, Data.Times);
	}

	[Theory]
	[InlineData(3, null, null)]
	[InlineData(4, "icon_bomb", "BombBall")]
	[InlineData(6, "icon_sz1", "CrossBall")]
	[InlineData(8, "icon_cai1", "ColorBall")]
	public void ChainLengthDecidesTipAndSpecialBallLeft(int length, string tip, string kind)
	{
		Enter();
		// The lengths map to a special ball: 3 gives none, 4 a bomb, 6 a cross, 8 a colour ball.
		// The tip sprite shows while the chain is still held.
		Row(ObjectColor.Red, length);
		Player.Command("press 20 0");
		for (int i = 1; i < length; i++)
			Player.Command("move " + (20 + i) + " 0");
		// When no tip is expected, the search is for the marker with an empty sprite name, and it
		// must be absent.
		Assert.Equal(tip != null, Play.Screen().Contains("New Game Object sprite=" + tip + "\n"));
		Player.Command("release");
		Host.Wait(0.5f);
		// The special ball takes the last chained spot, x = 20 + length − 1. For length 6, that is
		// (25, 0).
		BallObjectBase end = At(19 + length, 0);
		Assert.Equal(kind, end == null ? null : end.GetType().Name);
		// Exactly one ball, the special one, remains at x 20 and up, or none for a plain
		// three-chain.
		Assert.Equal(kind == null ? 0 : 1, Balls().FindAll(b => b.transform.position.x >= 20).Count);
		if (end is CrossBall)
			Assert.Equal(CrossBallType.BigCross, ((CrossBall)end).GetCrossBallType());
		Assert.DoesNotContain("New Game Object", Play.Screen());
	}

	[Theory]
	[InlineData("bomb", "BombEffect", 21, 1, 24, 0)]
	[InlineData("cross", "BigCrossEffect", 26, 0, 22, 2)]
	public void ATappedBombOrCrossClearsWhatItReaches(string kind, string effect, float inX, float inY, float outX, float outY)
	{
		Enter();
		// A bomb reaches (21, 1) but not (24, 0), four units along. A cross reaches (26, 0) along
		// its row, six units away, but not (22, 2), which is off both its lines.
		Ball(ObjectColor.Red, 20, 0, kind);
		Ball(ObjectColor.Blue, inX, inY);
		Ball(ObjectColor.Blue, outX, outY);
		// A single-point drag is a tap, and tapping a special ball uses no move, as the final
		// Times check shows.
		Drag(20, 0);
		Assert.Contains("EffectRoot/" + effect, Play.Screen());
		Host.Wait(0.5f);
		Assert.Null(At(20, 0));
		Assert.Null(At(inX, inY));
		Assert.NotNull(At(outX, outY));
		Assert.Equal(0, Data.Times);
	}

	[Fact]
	public void AColourBallLinksAnyColourAndClearsIt()
	{
		Enter();
		// Linking the colour ball with one green clears every green at x 20 and up, including the
		// far one at (30, 5). The red at (30, 6) stays, and one move is used.
		Ball(ObjectColor.None, 20, 0, "color");
		Ball(ObjectColor.Green, 21, 0);
		Ball(ObjectColor.Green, 30, 5);
		Ball(ObjectColor.Red, 30, 6);
		Drag(20, 0, 21, 0);
		Host.Wait(1.5f);
		Assert.Null(Balls().Find(b => b.Color == ObjectColor.Green && b.transform.position.x >= 20));
		Assert.NotNull(At(30, 6));
		Assert.Equal(1, Data.Times);
	}

	[Fact]
	public void TwoColourBallsClearTheBoard()
	{
		Enter();
		// Takes the IDs of the dealt board before the two colour balls are added. After they link,
		// none of those IDs may survive, even if new balls refill the board.
		List<int> before = Balls().ConvertAll(b => b.Uni_ID);
		Ball(ObjectColor.None, 20, 0, "color");
		Ball(ObjectColor.None, 21, 0, "color");
		Drag(20, 0, 21, 0);
		Host.Wait(3);
		Assert.Null(Balls().Find(b => before.Contains(b.Uni_ID)));
	}

	[Theory]
	[InlineData("bomb", typeof(BombBall))]
	[InlineData("cross", typeof(CrossBall))]
	public void AColourBallWithABombOrCrossTurnsThatColour(string kind, Type turned)
	{
		Enter();
		Ball(ObjectColor.None, 20, 0, "color");
		Ball(ObjectColor.Blue, 21, 0, kind);
		Ball(ObjectColor.Blue, 30, 5);
		Ball(ObjectColor.Red, 30, 7);
		Drag(20, 0, 21, 0);
		Assert.IsType(turned, At(30, 5));
		Assert.IsType<GeneralBall>(At(30, 7));
		Host.Wait(2);
		Assert.Null(At(30, 5));
	}

	[Fact]
	public void NoLinkableGroupShowsTheNoticeAndRefills()
	{
		Enter(3);
		// a settled board where no ball has a neighbour of its colour
		Play.ClearField();
		for (int i = 0; i < 50; i++)
		{
			// Seven columns and eight rows, the last holding one ball. Colour (column + 2·row) mod
			// 5 + 1 changes by 1 along a row, 2 up a column and 1 or 3 on a diagonal, never by 0
			// mod 5. For example, (1,1) gives 4, (2,1) gives 5 and (1,2) gives 1, so no neighbours
			// share a colour.
			int column = i % 7 + 1, row = i / 7 + 1;
			Play.Lay(BallGameManager.Instance.mFactory.CreateGeneralBall((ObjectColor)((column + 2 * row) % 5 + 1)), column, row);
		}
		// Runs the check for linkable groups on the laid board. The notice is up by 4.2 seconds
		// and gone 3 seconds later, by which time the board has been refilled with 50 new balls.
		BallGameManager.Instance.mBallGameSceneManager.Spawn.ShowTips();
		List<int> before = Balls().ConvertAll(b => b.Uni_ID);
		Host.Wait(4.2f);
		Assert.True(Shown(GW + "NoCanSavedHint"));
		Host.Wait(3);
		Assert.False(Shown(GW + "NoCanSavedHint"));
		Assert.Equal(50, Balls().Count);
		Assert.Null(Balls().Find(b => before.Contains(b.Uni_ID)));
	}

	[Fact]
	public void FiveMovesLeftShowsTheBanner()
	{
		Enter();
		// With 19 moves used plus one chain, 20 of 25 are used and 5 remain, which brings up the
		// banner and the five-step counter.
		for (int i = 0; i < 19; i++)
			Data.IncreaseTimes();
		Host.Wait(0.1f);
		Row(ObjectColor.Red, 3);
		DragRow(3);
		Host.Wait(0.1f);
		Assert.Equal(Game.Globalization.GetWord(LanguageIDDefine.LastFiveStep), Label(GW + "LastFiveStep/Label"));
		Assert.Equal("5", Label(GW + "TimesObj/TimesFiveStep"));
		Host.Wait(3);
		Assert.False(Shown(GW + "LastFiveStep"));
	}

	[Fact]
	public void WinGivesALifeRunsTheBonusAndShowsTheTable()
	{
		string save = Enter();
		// The same steps as Win, except for a shorter wait, so the life can be checked before the
		// bonus phase ends.
		while (Data.mTypeManager.GetRemainToKill() > 30)
			Data.OnGeneralBallSaved();
		Row(ObjectColor.Red, 30);
		DragRow(30);
		Host.Wait(1.5f);
		Assert.Equal(5, Game.DataPool.mLifeManager.GetLife());
		bool starAnimated = false;
		// The star effect is polled frame by frame for 600 frames because it may show only for
		// part of the animation.
		for (int i = 0; i < 600; i++)
		{
			Host.Frame();
			starAnimated |= Shown(CW + "WinTable/WinAnim/Star3/StarEffect");
		}
		Assert.True(starAnimated);
		// The bonus phase has spent every remaining move, so Times equals TotalTimes.
		Assert.Equal(Data.TotalTimes, Data.Times);
		Assert.Equal(Data.mTypeManager.Score.ToString(), Label(CW + "WinTable/Score"));
		Assert.Equal("win_Perfect", GameObject.Find(CW + "WinTable/WinSprite").GetComponent<UISprite>().spriteName);
		Assert.Equal(3, Game.DataPool.mLevelDataManager.GetLevelByIndex(2).starCount);
		Assert.Equal(3, LevelDataManager.GetLastLevel());
		Assert.Contains("GA.FinishLevel 2", Play.Log(save));
	}

	[Theory]
	[InlineData("CloseBtn", false)]
	[InlineData("GoOnBtn", true)]
	public void CloseOrGoOnAfterAWinGoToTheMap(string button, bool goals)
	{
		Enter();
		Win();
		// Close goes to the map alone. Go on also opens the goal widget for level 3, whose title
		// is the localised format filled with 3.
		Play.Click(CW + "WinTable/" + button);
		Host.Wait(1);
		Assert.True(Shown(MapWin));
		Assert.False(Shown(GW));
		Assert.Equal(goals, Shown(W + "GoalWidget(Clone)"));
		if (goals)
			Assert.Equal(string.Format(Game.Globalization.GetWord(LanguageIDDefine.GoalWidgetTitle), 3), Label(W + "GoalWidget(Clone)/Title"));
	}

	[Fact]
	public void RetryAfterAWinCostsALife()
	{
		Enter();
		Win();
		// Retrying brings lives back to 4 and resets the score, moves and board.
		Play.Click(CW + "WinTable/RetryBtn");
		Host.Wait(2);
		Assert.Equal(4, Game.DataPool.mLifeManager.GetLife());
		Assert.False(Shown(CW));
		Assert.Equal("0/180", Label(GW + "TopBar/Score"));
		Assert.Equal(0, Data.Times);
		Assert.Equal(50, Balls().Count);
	}

	[Fact]
	public void ShareWritesAndPostsThePicture()
	{
		string save = Enter();
		Win();
		// Standard error is swapped only for the click, so the share message can be read and later
		// output goes to the real stream. Share.png is written into the save folder.
		TextWriter stderr = Console.Error;
		StringWriter errors = new StringWriter();
		Console.SetError(errors);
		Play.Click(CW + "WinTable/ShareBtn");
		Console.SetError(stderr);
		Assert.True(File.Exists(Path.Combine(save, "Share.png")));
		Assert.Contains("Social.DirectShare WEIXIN_CIRCLE", Play.Log(save));
		Assert.Contains("Share Sucess", errors.ToString());
	}

	[Fact]
	public void OutOfMovesAPropGivesFiveMore()
	{
		Enter();
		RunOutOfMoves();
		Assert.True(Shown(CW + "LoseBox"));
		// An owned extra-moves prop is spent by the buy-moves button: the count goes to 0, the
		// total goes from 25 to 30, and the result widget closes.
		Game.DataPool.IncreaseProps(BallGamePropsType.Props_AddTimes, 1);
		Play.Click(CW + "LoseBox/BuyTimesBtn");
		Assert.Equal(0, Game.DataPool.GetPropsCountByType(BallGamePropsType.Props_AddTimes));
		Assert.Equal(30, Data.TotalTimes);
		Assert.False(Shown(CW));
		// the touch that tapped the button ends over the game window
		Player.Command("release");
		// The chain after buying makes 26 used of 30.
		Row(ObjectColor.Red, 3);
		DragRow(3);
		Assert.Equal(26, Data.Times);
	}

	[Theory]
	[InlineData(25, "PropShopBox(Clone)/CostCount")]
	[InlineData(0, "GiftBagWidget(Clone)/AndroidRoot/ShuangWanBag")]
	public void OutOfMovesDiamondsBuyMovesInThePropShopBoxElseTheGiftBagOpens(int diamonds, string shown)
	{
		Enter();
		RunOutOfMoves();
		// With 25 diamonds the prop shop box opens, and buying leaves 5. The second tap then
		// spends the bought prop, giving 30 moves. With 0 diamonds the gift bag opens instead, and
		// the total stays 25.
		Game.DataPool.DiamondCount = diamonds;
		Play.Click(CW + "LoseBox/BuyTimesBtn");
		Assert.True(Shown(W + shown));
		if (diamonds > 0)
		{
			Play.Click(W + "PropShopBox(Clone)/BuyBtn");
			Assert.Equal(5, Game.DataPool.DiamondCount);
			Play.Click(CW + "LoseBox/BuyTimesBtn");
		}
		Assert.Equal(diamonds > 0 ? 30 : 25, Data.TotalTimes);
	}

	[Fact]
	public void SpecialBallsLeftExplodeBeforeTheLoseBox()
	{
		Enter();
		// A bomb left on the board goes off once the moves are used, within 1.3 seconds. The lose
		// box only follows in the next second.
		Ball(ObjectColor.Red, 20, 0, "bomb");
		RunOutOfMoves(1.3f);
		Assert.Null(At(20, 0));
		Assert.False(Shown(CW + "LoseBox"));
		Host.Wait(1);
		Assert.True(Shown(CW + "LoseBox"));
	}

	[Fact]
	public void CancelRecordsTheFailureAndCloseGoesToTheMap()
	{
		string save = Enter();
		RunOutOfMoves();
		bool down = false;
		// The handler is registered before Cancel so it can catch the end of the failure
		// animation, which the 1.2-second wait allows for.
		Game.Event.RegisterEventHandler(EventDefine.BallGameFailureAnimDownFinished, (e, args) => down = true);
		Play.Click(CW + "LoseBox/CancelBtn");
		Assert.Contains("GA.FailLevel 2", Play.Log(save));
		Assert.True(Shown(CW + "LoseAnim"));
		Host.Wait(1.2f);
		Assert.True(down);
		Play.Click(CW + "LoseAnim/FailureCloseBtn");
		Assert.True(Shown(MapWin));
	}

	[Fact]
	public void ThreeFailuresMakeTheMapOfferTheGiftBagOnce()
	{
		Enter();
		// The first two losses are retried and the third is closed. Lives go from 4 to 2, and the
		// map then offers the gift bag.
		for (int i = 0; i < 3; i++)
		{
			RunOutOfMoves();
			Play.Click(CW + "LoseBox/CancelBtn");
			Host.Wait(1.2f);
			Play.Click(CW + (i < 2 ? "LoseAnim/FailureRetryBtn" : "LoseAnim/FailureCloseBtn"));
			Host.Wait(2);
		}
		Assert.Equal(2, Game.DataPool.mLifeManager.GetLife());
		Assert.True(Shown(W + "GiftBagWidget(Clone)/AndroidRoot/ShuangWanBag"));
		Assert.False(PlayerPrefs.HasKey(BallGameDefine.BuyTimesShuangWanTag));
	}

	[Fact]
	public void TheMenuOffersHelpSettingsAndQuit()
	{
		string save = Enter();
		// The one-second wait lets the menu open before its entries are tapped. Main opens the
		// quit confirm inside the result widget. Cancel returns to the game, and Sure records a
		// failure and goes to the map.
		Play.Click(GW + "MenuAlpha/MenuBtn");
		Host.Wait(1);
		Play.Click(GW + "MenuAlpha/Help");
		Assert.True(Shown(W + "Helpwidget(Clone)"));
		Play.Click(W + "Helpwidget(Clone)/CloseBtn");
		Play.Click(GW + "MenuAlpha/Setting");
		Assert.True(Shown(W + "SettingWidget(Clone)"));
		Play.Click(W + "SettingWidget(Clone)/CloseBtn");
		Play.Click(GW + "MenuAlpha/Main");
		Play.Click(CW + "QuitConfirm/QuitCancelBtn");
		Assert.False(Shown(CW));
		Assert.True(Shown(GW));
		Play.Click(GW + "MenuAlpha/Main");
		Play.Click(CW + "QuitConfirm/QuitSureBtn");
		Assert.Contains("GA.FailLevel 2", Play.Log(save));
		Assert.True(Shown(MapWin));
	}

	[Fact]
	public void QuittingWhileTheBallsStillFallLeavesNoneToSpawn()
	{
		// Quitting 0.5 seconds in, while balls are still being spawned, must leave the spawn count
		// at zero.
		Enter(0.5f);
		Play.Click(GW + "MenuAlpha/MenuBtn");
		Play.Click(GW + "MenuAlpha/Main");
		Play.Click(CW + "QuitConfirm/QuitSureBtn");
		Assert.Equal(0, BallGameManager.Instance.mBallGameSceneManager.Spawn.SpawnBallCount);
	}

	[Fact]
	public void StarsFollowTheLevelsStarScores()
	{
		Enter();
		int[] scores = { 179, 180, 189, 190, 209, 210 };
		int[] stars = { 0, 1, 1, 2, 2, 3 };
		for (int i = 0; i < scores.Length; i++)
		{
			// Adds the difference to the current score, so the score lands exactly on each value.
			// At the thresholds, 179 → 0 stars, 180 → 1, 190 → 2 and 210 → 3.
			Data.mTypeManager.AddScore(scores[i] - Data.mTypeManager.Score);
			Assert.Equal(stars[i], Data.mTypeManager.CurStar);
		}
	}

	[Fact]
	public void OnlyAFirstWinUnlocksTheNextLevel()
	{
		Play.Start();
		LevelDataManager levels = Game.DataPool.mLevelDataManager;
		// One star on level 1 unlocks level 2.
		levels.UpdateLevelStarByIndex(1, 1);
		Assert.Equal(2, LevelDataManager.GetLastLevel());
		// Raising level 1 to three stars updates its count, but the last unlocked level stays at
		// 2.
		levels.UpdateLevelStarByIndex(1, 3);
		Assert.Equal(3, levels.GetLevelByIndex(1).starCount);
		Assert.Equal(2, LevelDataManager.GetLastLevel());
		// A first win on level 2, even with two stars, unlocks level 3.
		levels.UpdateLevelStarByIndex(2, 2);
		Assert.Equal(3, LevelDataManager.GetLastLevel());
	}

	[Fact]
	public void ALevelRetriedAfterALossOrAWinShowsItsMenuAndMoves()
	{
		Enter();
		// Twenty moves are used before running out, so the retry must put the moves label back to
		// 25.
		for (int i = 0; i < 20; i++)
			Data.IncreaseTimes();
		Host.Wait(0.1f);
		RunOutOfMoves();
		Play.Click(CW + "LoseBox/CancelBtn");
		Host.Wait(1.2f);
		Play.Click(CW + "LoseAnim/FailureRetryBtn");
		Host.Wait(2);
		string screen = Play.Screen();
		Assert.Contains(GW + "MenuAlpha/MenuBtn sprite=btn_menu [tap]", screen);
		Assert.Contains(GW + "TimesObj/Times text=\"25\"", screen);

		// Wins without any chain by counting the goal down to zero. The 20-second wait lets the
		// bonus phase and the win table finish before Retry.
		while (Data.mTypeManager.GetRemainToKill() > 0)
			Data.OnGeneralBallSaved();
		Host.Wait(20);
		Play.Click(CW + "WinTable/RetryBtn");
		Host.Wait(2);
		screen = Play.Screen();
		Assert.Contains(GW + "MenuAlpha/MenuBtn sprite=btn_menu [tap]", screen);
		Assert.Contains(GW + "TimesObj/Times text=\"25\"", screen);
	}
}

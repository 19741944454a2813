/*
 * Exercises the level map and its widgets end to end. Each test builds the game on a fresh or
 * reused save folder through Play, and may write level stars, prefs or props before tapping Start.
 * It then taps UI paths and checks the text dump from Play.Screen, with a Host.Frame where a
 * widget refreshes only on the next frame. Life state is written straight into PlayerPrefs in the
 * game's own encoding, so tests that depend on it restart on the same save for the startup code to
 * read it.
 */
using System;
using BallGame;
using Framework.Data;
using UnityEngine;
using Xunit;

public class MapTests
{
	const string Map = "UI Root/Windows/MapWindow(Clone)/";
	const string Area1 = Map + "ScrollView/Grid/1/Content/Area_1(Clone)/LevelRoot/";
	const string Area2 = Map + "ScrollView/Grid/2/Content/Area_2(Clone)/LevelRoot/";
	const string Goal = "UI Root/Widgets/GoalWidget(Clone)/";
	const string AddLife = "UI Root/Widgets/AddLifeWidget(Clone)/";
	const string Setting = "UI Root/Widgets/SettingWidget(Clone)/";
	const string Bag = "UI Root/Widgets/BagWidget(Clone)/";

	/// <summary>Starts the game on that save, lets the test set state, then taps Start.</summary>
	static string OpenMap(string save = null, Action setup = null)
	{
		// Play.Start rebuilds the scene on the save, so setup runs after the game exists and
		// before Start is tapped and the map reads the data.
		save = Play.Start(save);
		if (setup != null)
			setup();
		Play.Click("UI Root/Windows/StartWindow(Clone)/StartBtn");
		return save;
	}

	static void PassLevels(params int[] stars)
	{
		// The first star count goes to level 1: PassLevels(3, 2, 1) gives levels 1 to 3 three, two
		// and one stars.
		for (int i = 0; i < stars.Length; i++)
			Game.DataPool.mLevelDataManager.UpdateLevelStarByIndex(i + 1, stars[i]);
	}

	static void SetLives(int lives, double secondsAgo)
	{
		// The life count is stored encoded with StringMyEncode and the last lost life as
		// DateTime.ToBinary text; backdating it by secondsAgo lets startup recover lives for that
		// time away.
		PlayerPrefs.SetString(BallGameDefine.LifeNumKey, StringMyEncode.encode(lives.ToString()));
		PlayerPrefs.SetString(BallGameDefine.LastLostLifeKey, DateTime.Now.AddSeconds(-secondsAgo).ToBinary().ToString());
	}

	static GameObject Find(string path)
	{
		return GameObject.Find(path);
	}

	[Fact]
	public void StartOpensTheMapWithRegionsLevelsMarkersLivesAndDiamonds()
	{
		OpenMap();
		string screen = Play.Screen();
		// On a new save region 2 shows its locked background, joint bar and effect, and region 1
		// has no lock background.
		Assert.Contains(Map + "ScrollView/Grid/2/Bg sprite=map_lock_2", screen);
		Assert.Contains(Map + "ScrollView/Grid/2/BgBar sprite=map_joint_2", screen);
		Assert.Contains(Map + "ScrollView/Grid/2/Effect sprite=", screen);
		Assert.DoesNotContain(Map + "ScrollView/Grid/1/Bg", screen);
		// On a new save level 1 is tappable and holds both markers, SOSRoot following the newest
		// level and FBPicRoot the last entered one, while level 2 is grayed.
		Assert.Contains(Area1 + "1 [tap]", screen);
		Assert.Contains(Area1 + "1/SOSRoot/BallGameSOS(Clone)", screen);
		Assert.Contains(Area1 + "1/FBPicRoot/FBPicWidget(Clone)", screen);
		Assert.Contains(Area1 + "2/GrayBg sprite=map_level_gray", screen);
		Assert.Equal(new Vector3(120, -300, 1), Find(Area1 + "2").transform.localPosition);
		for (int i = 1; i <= 5; i++)
			Assert.Contains(Map + "TopBar/Lifes/Life" + i + " sprite=map_Hp1", screen);
		Assert.Contains(Map + "TopBar/DiamondCount text=\"20\"", screen);

		// Taking two of five lives leaves three; the frame lets the top bar redraw lives 4 and 5
		// as empty.
		Game.DataPool.mLifeManager.SubLife(2);
		Host.Frame();
		screen = Play.Screen();
		Assert.Contains(Map + "TopBar/Lifes/Life3 sprite=map_Hp1", screen);
		Assert.Contains(Map + "TopBar/Lifes/Life4 sprite=map_Hp2", screen);
		Assert.Contains(Map + "TopBar/Lifes/Life5 sprite=map_Hp2", screen);
	}

	[Fact]
	public void PassedLevelsShowStarsTheNextRegionOpensAndTheMarkerFollowsTheLastEnteredLevel()
	{
		OpenMap(null, () =>
		{
			PassLevels(3, 2, 1);
			PlayerPrefs.SetString(BallGameDefine.LastEnterLevel, StringMyEncode.encode("2"));
		});
		string screen = Play.Screen();
		// Passing levels 1 to 3 makes level 4 the newest open level.
		Assert.Equal(4, LevelDataManager.GetLastLevel());
		Assert.Contains(Area1 + "1/Stars/Star3 sprite=map_star1", screen);
		Assert.Contains(Area1 + "2/Stars/Star2 sprite=map_star1", screen);
		Assert.Contains(Area1 + "2/Stars/Star3 sprite=map_star2", screen);
		Assert.Contains(Area1 + "4/SOSRoot/BallGameSOS(Clone)", screen);
		// FBPicRoot stays on the last entered level 2, which is not just before the newest, while
		// SOSRoot sits on level 4.
		Assert.Contains(Area1 + "2/FBPicRoot/FBPicWidget(Clone)", screen);
		Assert.Contains(Area1 + "5/GrayBg", screen);
		Assert.DoesNotContain(Map + "ScrollView/Grid/2/Bg", screen);
		Assert.Contains(Area2 + "7/GrayBg", screen);
		// Player.Click returns false for a grayed level, so no goal widget opens.
		Assert.False(Player.Click(Area1 + "5"));
		Assert.False(Player.Click(Area2 + "7"));
		Assert.DoesNotContain("GoalWidget", Play.Screen());
	}

	[Fact]
	public void TheMarkerMovesToTheNewestLevelWhenTheLastEnteredIsJustBeforeIt()
	{
		OpenMap(null, () =>
		{
			PassLevels(3, 2, 1);
			PlayerPrefs.SetString(BallGameDefine.LastEnterLevel, StringMyEncode.encode("3"));
		});
		// Last entered 3 is just before newest 4, so the marker moves on to level 4.
		Assert.Contains(Area1 + "4/FBPicRoot/FBPicWidget(Clone)", Play.Screen());
		Assert.DoesNotContain(Area1 + "3/FBPicRoot/FBPicWidget(Clone)", Play.Screen());
	}

	[Fact]
	public void TheScrollPositionIsKeptWhenTheMapOpensAgain()
	{
		OpenMap();
		Transform scroll = Find(Map + "ScrollView").transform;
		Assert.Equal(Vector3.zero, scroll.localPosition);
		// The scroll is moved by hand; going to the title and back must restore both the position
		// and the panel clip offset, which is its negation.
		scroll.localPosition = new Vector3(0, -500, 0);
		Play.Click(Map + "Menu/UpBtn");
		Play.Click(Map + "Menu/MainBtn");
		Play.Click("UI Root/Windows/StartWindow(Clone)/StartBtn");
		Assert.Equal(new Vector3(0, -500, 0), Find(Map + "ScrollView").transform.localPosition);
		Assert.Equal(new Vector2(0, 500), Find(Map + "ScrollView").GetComponent<UIPanel>().clipOffset);
	}

	[Fact]
	public void TheMenuButtonSlidesOutItsButtonsWhichOpenTitleHelpAndSettings()
	{
		OpenMap();
		Play.Click(Map + "Menu/UpBtn");
		Host.Wait(0.5f);
		// Opening the menu flips the arrow sprite and slides the setting button up to y 330;
		// closing it slides the buttons back to zero.
		Assert.Equal(UISprite.Flip.Vertically, Find(Map + "Menu/UpBtn").GetComponent<UISprite>().flip);
		Assert.Equal(new Vector3(0, 330, 0), Find(Map + "Menu/SettingBtn").transform.localPosition);

		Play.Click(Map + "Menu/HelpBtn");
		Play.Click("UI Root/Widgets/Helpwidget(Clone)/CloseBtn");
		Assert.DoesNotContain("Helpwidget", Play.Screen());

		Play.Click(Map + "Menu/SettingBtn");
		Assert.Contains(Setting + "AudioBtn", Play.Screen());
		Play.Click(Setting + "CloseBtn");

		Play.Click(Map + "Menu/UpBtn");
		Host.Wait(0.5f);
		Assert.Equal(Vector3.zero, Find(Map + "Menu/SettingBtn").transform.localPosition);
		Play.Click(Map + "Menu/MainBtn");
		Assert.Contains("StartWindow(Clone)/StartBtn", Play.Screen());
		Assert.DoesNotContain("MapWindow", Play.Screen());
	}

	[Fact]
	public void SettingsSwitchMusicAndSoundAtOnceAndKeepThemAfterARestart()
	{
		string save = OpenMap();
		Play.Click(Map + "Menu/SettingBtn");
		Assert.DoesNotContain(Setting + "AudioBtn/Off", Play.Screen());
		Play.Click(Setting + "AudioBtn");
		Play.Click(Setting + "EffectBtn");
		string screen = Play.Screen();
		Assert.Contains(Setting + "AudioBtn/Off", screen);
		Assert.Contains(Setting + "EffectBtn/Off", screen);
		// The dump lists playing clips as plays=, so the background music must have stopped at
		// once.
		Assert.DoesNotContain("plays=Music_Background", screen);
		Assert.False(Game.Audio.EnableSound);

		// Restarting on the same save folder shows the switches were stored there.
		Play.Start(save);
		Assert.False(Game.Audio.EnableMusic);
		Assert.False(Game.Audio.EnableSound);
		Assert.DoesNotContain("plays=Music_Background", Play.Screen());
		Play.Click("UI Root/Windows/StartWindow(Clone)/StartBtn");
		Play.Click(Map + "Menu/SettingBtn");
		Assert.Contains(Setting + "AudioBtn/Off", Play.Screen());
		Play.Click(Setting + "AudioBtn");
		Assert.Contains("plays=Music_Background", Play.Screen());
		Assert.DoesNotContain(Setting + "AudioBtn/Off", Play.Screen());
	}

	[Fact]
	public void AnOpenLevelShowsItsGoalsAndPlaySavesTheLevelTakesALifeAndEntersIt()
	{
		// Level 1 passed with two stars: the goal widget shows Star2 but no Star3.
		OpenMap(null, () => PassLevels(2));
		Play.Click(Area1 + "1");
		string screen = Play.Screen();
		Assert.Contains(Goal + "Title text=\"第1关\"", screen);
		Assert.Contains(Goal + "Aim1/Icon1 sprite=icon_ball", screen);
		Assert.Contains(Goal + "AimLabel text=\"消除55个球\"", screen);
		Assert.Contains(Goal + "Scores/Score1 text=\"55\"", screen);
		Assert.Contains(Goal + "Scores/Score3 text=\"85\"", screen);
		Assert.Contains(Goal + "Stars/Star2", screen);
		Assert.DoesNotContain(Goal + "Stars/Star3", screen);
		Play.Click(Goal + "CloseBtn");
		Assert.DoesNotContain("GoalWidget", Play.Screen());

		Play.Click(Area1 + "1");
		// Play records level 1 as last entered and spends one of the five lives.
		Play.Click(Goal + "PlayBtn");
		Assert.Equal(1, LevelDataManager.GetLastEnterLevel());
		Assert.Equal(4, Game.DataPool.mLifeManager.GetLife());
		Assert.Equal(1, BallGameManager.Instance.DataPool.LevelID);
		Assert.DoesNotContain("GoalWidget", Play.Screen());
	}

	[Fact]
	public void ALevelWithThreeGoalsShowsThemAll()
	{
		OpenMap(null, () =>
		{
			// Eleven passed levels open level 12 in region 2.
			PassLevels(3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3);
			PlayerPrefs.SetString(BallGameDefine.LastEnterLevel, StringMyEncode.encode("12"));
		});
		Play.Click(Area2 + "12");
		string screen = Play.Screen();
		Assert.Contains(Goal + "Title text=\"第12关\"", screen);
		Assert.Contains(Goal + "Aim3/Icon3 sprite=", screen);
		// A three-goal level uses the Aim3 group and shows no Aim1, with the combined goal text.
		Assert.DoesNotContain(Goal + "Aim1", screen);
		Assert.Contains(Goal + "AimLabel text=\"" + Game.Globalization.GetWord(LanguageIDDefine.Aim_IceCube_Jelly_IceBall) + "\"", screen);
	}

	[Fact]
	public void WithNoLivesALevelOpensAddLifeWhoseUseTakesAPropAndAddsALife()
	{
		// Lives are written after a first start and read by the second start on the same save.
		string save = Play.Start();
		SetLives(0, 600);
		Game.DataPool.UpdateProps(BallGamePropsType.Props_AddLife, 2);
		OpenMap(save);
		Play.Click(Area1 + "1");
		string screen = Play.Screen();
		Assert.DoesNotContain("GoalWidget", screen);
		Assert.Contains(AddLife + "NowLife text=\"0/5\"", screen);
		Assert.Contains(AddLife + "NowCount text=\"2\"", screen);
		// The last life was lost 600 s ago, so with a 1800 s interval 1200 s remain, shown as
		// 20:00, or 19:5x if a second has passed.
		Assert.Matches("RemainTime text=\"(20:00|19:5\\d)\"", screen);

		// Using a prop at zero lives adds one life and spends one of the two props.
		Play.Click(AddLife + "UseBtn");
		Assert.Equal(1, Game.DataPool.mLifeManager.GetLife());
		Assert.Equal(1, Game.DataPool.GetPropsCountByType(BallGamePropsType.Props_AddLife));
		Host.Frame();
		screen = Play.Screen();
		Assert.Contains(AddLife + "NowLife text=\"1/5\"", screen);
		Assert.Contains(AddLife + "NowCount text=\"1\"", screen);
		Assert.Contains(Map + "TopBar/Lifes/Life1 sprite=map_Hp1", screen);
		Assert.Contains(Map + "TopBar/Lifes/Life2 sprite=map_Hp2", screen);
		Play.Click(AddLife + "CloseBtn");
		Assert.DoesNotContain("AddLifeWidget", Play.Screen());
	}

	[Fact]
	public void WithFullLivesUseShowsTheNoticeAndTakesNoProp()
	{
		OpenMap(null, () => Game.DataPool.UpdateProps(BallGamePropsType.Props_AddLife, 1));
		Play.Click(Map + "TopBar/AddLifeBtn");
		Assert.DoesNotContain(AddLife + "RemainTime", Play.Screen());
		// At full lives the use is refused with a notice, the prop count stays 1 and lives stay 5.
		Play.Click(AddLife + "UseBtn");
		Assert.Contains("UI Root/Boxes/NoticeBox(Clone)/Text text=\"" + Game.Globalization.GetWord(LanguageIDDefine.LifeAlreadyFull) + "\"", Play.Screen());
		Assert.Equal(1, Game.DataPool.GetPropsCountByType(BallGamePropsType.Props_AddLife));
		Assert.Equal(5, Game.DataPool.mLifeManager.GetLife());
	}

	[Fact]
	public void LivesComeBackForTimeAwayOnePer1800SecondsUpToFive()
	{
		string save = Play.Start();
		// 3700 s away at 1800 s per life gives back two lives, so 1 becomes 3, and 100 s of the
		// next interval are used, leaving about 1700 s.
		SetLives(1, 2 * 1800 + 100);
		Play.Start(save);
		Assert.Equal(3, Game.DataPool.mLifeManager.GetLife());
		Assert.InRange(Game.DataPool.mLifeManager.GetRemainSecond(), 1698, 1700);

		// Ten intervals would give ten lives, but the count stops at five and no countdown
		// remains.
		SetLives(2, 10 * 1800);
		Play.Start(save);
		Assert.Equal(5, Game.DataPool.mLifeManager.GetLife());
		Assert.Equal(0, Game.DataPool.mLifeManager.GetRemainSecond());
	}

	[Fact]
	public void TheBagShowsOneCellPerOwnedPropAndTheTappedItemsNameAndDescription()
	{
		OpenMap(null, () =>
		{
			Game.DataPool.UpdateProps(BallGamePropsType.Props_Bomb, 3);
			Game.DataPool.UpdateProps(BallGamePropsType.Props_AddLife, 1);
		});
		Play.Click(Map + "BagBtn");
		string screen = Play.Screen();
		Assert.Equal(2, Find(Bag + "Cells").GetComponentsInChildren<BagCell>().Length);
		// Cell objects are named by item ID, here 2 for the bomb and 7 for the add-life prop, each
		// with its count.
		Assert.Matches("Cells/Cell\\d+/2/Num text=\"3\"", screen);
		Assert.Matches("Cells/Cell\\d+/7/Num text=\"1\"", screen);
		Assert.Matches("Cells/Cell\\d+/2/Icon sprite=prop_bomb", screen);

		GameObject bomb = Find(Bag + "Cells").GetComponentsInChildren<BagCell>()[0].gameObject;
		// The cell name parses as the item ID to read its table entry, whose name and description
		// the tip box must show.
		Tab_Item item = DataTable.GetItemByID(int.Parse(bomb.name));
		Play.Click(Bag + "Cells/" + bomb.transform.parent.name + "/" + bomb.name);
		screen = Play.Screen();
		Assert.Contains(Bag + "TipBox/Title text=\"" + Game.Globalization.GetWord(item.Name) + "\"", screen);
		Assert.Contains(Bag + "TipBox/Explain text=\"" + Game.Globalization.GetWord(item.Describe) + "\"", screen);
		// Tapping the tip box collider closes it while the bag stays open.
		Play.Click(Bag + "TipBox/Collider");
		Assert.DoesNotContain(Bag + "TipBox", Play.Screen());
		Play.Click(Bag + "CloseBtn");
		Assert.DoesNotContain("BagWidget", Play.Screen());
	}
}

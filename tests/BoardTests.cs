using System.Collections.Generic;
using System.Linq;
using BallGame;
using UnityEngine;
using Xunit;

/// <summary>Board objects, barriers and wall kinds, each on the level of fuben_city that holds it.
/// Once the opening balls have settled, a test takes the balls out of the field and lays its own
/// on the cells of the level grid, in full rows that lie tight between the walls.</summary>
public class BoardTests
{
	static BallGameManager Manager
	{
		get { return BallGameManager.Instance; }
	}

	/// <summary>Enters the level and waits the three seconds its opening balls take to settle; the objects the level drops after its start delay are out by then.</summary>
	static void Settled(int level)
	{
		Play.Enter(level);
		Host.Wait(3);
	}

	/// <summary>Lays rows of balls on the cleared field from the floor up: a row a string, the top one first, a char a
	/// column: r g b y p a general ball of that colour, . one of a colour that none of its neighbours has, F a fire
	/// ball, I an ice ball, G a glass ball, T a red time ball at 1, B a blue bomb, X a red big cross, 1 2 the balls
	/// given, a space a block's cell. Rows of '.' follow up to row 8, so each row lies tight between the walls (or the
	/// blocks) and, with 50 general balls or more, no refill falls. Waits half a second; gives the balls by [column, row].</summary>
	static BallObjectBase[,] Board(string[] rows, params BallObjectBase[] own)
	{
		BallObjectBase[,] cells = new BallObjectBase[8, 9];
		for (int row = 1; row <= 8; row++)
		{
			string line = row <= rows.Length ? rows[rows.Length - row] : ".......";
			for (int column = 1; column <= 7; column++)
			{
				GameObject ball = Make(line[column - 1], (ObjectColor)((column + 2 * row) % 5 + 1), own);
				if (ball != null)
					cells[column, row] = Play.Lay(ball, column, row);
			}
		}
		Host.Wait(0.5f);
		return cells;
	}

	static BallObjectBase Lay(ObjectColor color, int column, int row)
	{
		return Play.Lay(Manager.mFactory.CreateGeneralBall(color), column, row);
	}

	static GameObject Make(char kind, ObjectColor filler, BallObjectBase[] own)
	{
		BallGameFactory factory = Manager.mFactory;
		switch (kind)
		{
			case ' ':
				return null;
			case '.':
				return factory.CreateGeneralBall(filler);
			case 'F':
				return factory.CreateFireBall();
			case 'I':
				return factory.CreateIceBall(IceBallType.ThreeTime);
			case 'B':
				return factory.CreateBombBall(ObjectColor.Blue);
			case 'X':
				return factory.CreateCrossBall(CrossBallType.BigCross, ObjectColor.Red);
			case 'G':
				return factory.CreateGlassBall();
			case 'T':
				return factory.CreateTimeBall(1, ObjectColor.Red);
			case '1':
			case '2':
				return own[kind - '1'].gameObject;
		}
		return factory.CreateGeneralBall((ObjectColor)("grbyp".IndexOf(kind) + 1));
	}

	/// <summary>The board object of that kind on that cell of the level grid.</summary>
	static T At<T>(int column, int row) where T : BallObjectBase
	{
		foreach (T obj in Manager.mBallGameSceneManager.transform.GetComponentsInChildren<T>())
			if (Vector2.Distance(obj.transform.position, Play.Cell(column, row)) < 0.1f)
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
		Settled(3);
		IceCube oneHitLeft = At<IceCube>(2, 1), oneHitRight = At<IceCube>(4, 1);
		IceCube twoHits = At<IceCube>(1, 2), threeHits = At<IceCube>(4, 2);
		Assert.Equal("icon_snow2", Sprite(twoHits.gameObject));
		Assert.Equal("icon_snow1", Sprite(threeHits.gameObject));

		Play.ClearField();
		BallObjectBase[,] b = Board(new[] {
			" rr .. ",
			". r . ." });
		Play.Link(b[2, 2], b[3, 2], b[3, 1]);
		Host.Wait(0.5f);

		Assert.True(oneHitLeft == null && oneHitRight == null);
		Assert.Equal("icon_snow3", Sprite(twoHits.gameObject));
		Assert.Equal("icon_snow2", Sprite(threeHits.gameObject));
		Assert.Equal("2/6", Goal());
	}

	[Fact]
	public void AnIceCubeTakesHitsByItsTypeAndHitsWithinTheCoolDownCountOnce()
	{
		Play.Enter(3);
		IceCube cube = At<IceCube>(7, 2);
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
		Play.Enter(3);
		Game.DataPool.IncreaseProps(BallGamePropsType.Props_NewHammer, 1);
		Host.Frame();
		IceCube cube = At<IceCube>(7, 2);
		Play.Click("UI Root/Windows/GameWindow(Clone)/TopBar/5");
		// the finger leaves the prop button, then taps the cube
		Play.Link(cube);
		Play.Link(cube);
		Host.Wait(1.5f);
		Assert.True(cube == null);
		Assert.Equal("1/6", Goal());
		Assert.Equal(0, Game.DataPool.GetPropsCountByType(BallGamePropsType.Props_NewHammer));
	}

	[Fact]
	public void JellyLinksWithBallsOfItsColourAndItsFigureFliesToTheScore()
	{
		Settled(4);
		JellyCube jelly = At<JellyCube>(1, 1);
		Assert.Equal(ObjectColor.Green, jelly.Color);
		Assert.Equal("jelly_green", Sprite(jelly.gameObject));
		Play.ClearField();
		BallObjectBase[,] b = Board(new[] {
			"gg. ...",
			" r . . " });
		GameObject red = b[2, 1].gameObject;
		Play.Link(jelly, b[2, 1], b[1, 2], b[2, 2]);
		Host.Frame();

		Assert.True(jelly == null);
		Assert.NotNull(red.GetComponent<GeneralBall>());
		Assert.Equal("1/7", Goal());
		Transform figure = Game.GameConfig.m_AnimationRoot.FindChild("lv_fei");
		Assert.NotNull(figure.GetComponent<BezierController>());
		Vector3 score = GameObject.Find("UI Root/Windows/GameWindow(Clone)/TopBar/Score").transform.position;
		Host.Wait(0.9f);
		Assert.True(Vector3.Distance(figure.position, score) < 10);
		Host.Wait(0.3f);
		Assert.True(figure == null);
	}

	[Fact]
	public void ABallThatDriftsFromAChainWithAJellyLeavesIt()
	{
		Settled(4);
		JellyCube jelly = At<JellyCube>(1, 1);
		Play.ClearField();
		BallObjectBase[,] b = Board(new[] {
			"g......",
			" g....." });
		BallObjectBase near = b[2, 1], far = b[1, 2];
		Player.Command("press " + jelly.transform.position.x + " " + jelly.transform.position.y);
		Player.Command("move " + near.transform.position.x + " " + near.transform.position.y);
		Player.Command("move " + far.transform.position.x + " " + far.transform.position.y);
		// off the field: the last ball beside the jelly, the middle one 1.25 beyond it (ball reach 1.2, jelly reach 1.3)
		jelly.transform.position = new Vector3(20, 0, 0);
		far.transform.position = new Vector3(21, 0, 0);
		near.transform.position = new Vector3(22.25f, 0, 0);
		far.GetComponent<Rigidbody>().velocity = near.GetComponent<Rigidbody>().velocity = Vector3.zero;
		Player.Command("move 21 0");
		Assert.True(jelly.Selected && far.Selected);
		Assert.False(near.Selected);
	}

	[Fact]
	public void ClearingAJellyBreaksTheIceCubeNextToIt()
	{
		Settled(12);
		IceCube ice = At<IceCube>(3, 1);
		JellyCube blue = At<JellyCube>(4, 1), yellow = At<JellyCube>(4, 2);
		Play.ClearField();
		// the yellow jelly on the blue one is not next to the cube: cleared with the balls on and beside it, it leaves the cube
		Lay(ObjectColor.Green, 3, 2);
		BallObjectBase beside = Lay(ObjectColor.Yellow, 3, 3), on = Lay(ObjectColor.Yellow, 4, 3);
		Host.Wait(0.5f);
		Play.Link(yellow, on, beside);
		Host.Wait(0.2f);
		Assert.True(ice != null);
		Assert.Equal("1/6", Goal());

		// then the blue jelly, with a ball on it against the barrier on the right and one that rolls between that and the
		// balls on the ice, so that neither is next to the cube
		Lay(ObjectColor.Green, 3, 3);
		on = Lay(ObjectColor.Blue, 5, 2);
		beside = Lay(ObjectColor.Blue, 4, 3);
		Host.Wait(0.5f);
		// iron barrier 6 covers the jelly's lower part: the finger goes from the ball on it over its upper part
		Vector3 jelly = blue.transform.position + new Vector3(0, 0.35f, 0);
		Player.Command("press " + on.transform.position.x + " " + on.transform.position.y);
		Player.Command("move " + jelly.x + " " + jelly.y);
		Player.Command("move " + beside.transform.position.x + " " + beside.transform.position.y);
		Player.Command("release");
		Host.Wait(0.2f);
		Assert.True(ice == null);
		Assert.Equal("3/6", Goal());
	}

	[Fact]
	public void AMoveSetsABallNextToAFireWallAlight()
	{
		Settled(5);
		Assert.Equal(2, Manager.DataPool.GetBlockInSceneByType<FireBlock>().Count);
		Assert.NotNull(At<FireBlock>(1, 3));
		Play.ClearField();
		BallObjectBase[,] b = Board(new[] {
			" ..... ",
			"r......",
			"..bbb.." });
		GameObject ball = b[1, 2].gameObject;
		Play.Link(b[3, 1], b[4, 1], b[5, 1]);
		Host.Wait(0.5f);
		Assert.NotNull(ball.GetComponent<FireBall>());
		Assert.Equal("icon_fire", Sprite(ball));
	}

	[Fact]
	public void FireSpreadsToOneBallAMoveUnlessAFireBallWasClearedByABlast()
	{
		Settled(2);
		Play.ClearField();
		// the bomb and the ice ball over the fire leave it one general ball to spread to at a time
		BallObjectBase[,] b = Board(new[] {
			"bb..ggg",
			"BI..ppp",
			"Frrr..." });
		BallObjectBase fire = b[1, 1];
		GameObject first = b[2, 1].gameObject, second = b[3, 1].gameObject, third = b[4, 1].gameObject;
		Play.Link(b[5, 3], b[6, 3], b[7, 3]);
		Host.Wait(0.5f);
		Assert.NotNull(first.GetComponent<FireBall>());
		Assert.Equal(2, InSpawn<FireBall>().Count);
		Play.Link(b[5, 2], b[6, 2], b[7, 2]);
		Host.Wait(0.5f);
		Assert.NotNull(second.GetComponent<FireBall>());
		Assert.Equal(3, InSpawn<FireBall>().Count);

		// the bomb blasts the first two fire balls, not the third
		Play.Link(b[1, 2], b[1, 3], b[2, 3]);
		Host.Wait(0.5f);
		Assert.True(fire == null);
		Assert.NotNull(second.GetComponent<FireBall>());
		Assert.NotNull(third.GetComponent<GeneralBall>());
		Assert.Single(InSpawn<FireBall>());
	}

	[Fact]
	public void FireIceAndGlassBallsCannotBePickedButTimeBallsCan()
	{
		Settled(2);
		Play.ClearField();
		BallObjectBase[,] b = Board(new[] {
			"F.I.G.T",
			"......." });
		List<int> picked = new List<int>();
		foreach (int column in new[] { 1, 3, 5, 7 })
		{
			Vector3 p = b[column, 2].transform.position;
			Player.Command("press " + p.x + " " + p.y);
			picked.Add(Manager.DataPool.SelectedBallCount);
			Player.Command("release");
		}
		Assert.Equal(new int[] { 0, 0, 0, 1 }, picked);
	}

	[Fact]
	public void IceBallsThawHitByHitCountForTheGoalAndDropInBatches()
	{
		Settled(6);
		List<IceBall> ice = InSpawn<IceBall>();
		Assert.Equal(2, ice.Count);
		IceBall one = ice.Find(i => i.GetIceBallType() == IceBallType.OneTime), two = ice.Find(i => i.GetIceBallType() == IceBallType.TwoTime);
		Assert.Equal("icon_bball3", Sprite(one.gameObject));
		Assert.Equal("icon_bball2", Sprite(two.gameObject));

		Play.ClearField(typeof(GeneralBall));
		// a chain over each: only the ball right over it is next to it
		BallObjectBase[,] b = Board(new[] {
			"....ppp",
			"bbb.ggg",
			".1...2." }, one, two);
		Play.Link(b[1, 2], b[2, 2], b[3, 2]);
		Host.Wait(0.5f);
		Assert.True(one == null);
		Assert.Equal("1/6", Goal());
		Assert.Single(InSpawn<IceBall>());

		Play.Link(b[5, 2], b[6, 2], b[7, 2]);
		Host.Wait(0.5f);
		Assert.Equal("icon_bball3", Sprite(two.gameObject));
		Assert.Single(InSpawn<IceBall>());
		// the purple chain has come down over it
		Play.Link(b[5, 3], b[6, 3], b[7, 3]);
		Host.Wait(0.5f);
		Assert.True(two == null);
		Assert.Equal("2/6", Goal());
		Assert.Equal(2, InSpawn<IceBall>().Count);
	}

	[Fact]
	public void GlassBallsDropAfterTheStartDelay()
	{
		Play.Enter(7);
		Host.Wait(2.5f);
		Assert.Empty(InSpawn<GlassBall>());
		Host.Wait(1);
		List<GlassBall> glass = InSpawn<GlassBall>();
		Assert.Equal(2, glass.Count);
		Assert.Equal("bottle", Sprite(glass[0].gameObject));
	}

	[Fact]
	public void TimeBallsShowTheirCountLoseOneEachMoveAndCountForTheGoal()
	{
		Settled(8);
		List<TimeBall> time = InSpawn<TimeBall>();
		Assert.Equal(2, time.Count);
		TimeBall green = time.Find(t => t.Color == ObjectColor.Green), blue = time.Find(t => t.Color == ObjectColor.Blue);
		Assert.Equal("Time_12", Sprite(green.m_Struct.m_Label));
		Assert.Equal("Time_15", Sprite(blue.m_Struct.m_Label));
		Play.ClearField(typeof(GeneralBall));
		BallObjectBase[,] b = Board(new[] {
			"..rrr..",
			".1...2.",
			".B...B." }, green, blue);
		Play.Link(b[3, 3], b[4, 3], b[5, 3]);
		Host.Wait(0.5f);
		Assert.Equal(11, green.GetRemainTimes());
		Assert.Equal("Time_11", Sprite(green.m_Struct.m_Label));
		Assert.Equal("Time_14", Sprite(blue.m_Struct.m_Label));

		// a bomb tapped on its own blasts the time ball above it without using a move
		foreach (int column in new[] { 2, 6 })
		{
			Play.Link(b[column, 1]);
			Host.Wait(0.5f);
		}
		Host.Wait(0.5f);
		Assert.Equal(1, Manager.DataPool.Times);
		Assert.True(green == null && blue == null);
		Assert.Equal("2/4", Goal());
		TimeBall dropped = Assert.Single(InSpawn<TimeBall>());
		Assert.Equal(15, dropped.GetRemainTimes());
	}

	[Fact]
	public void ATimeBallDroppedByTheMoveThatClearsTheLastOneStartsAtItsFullCount()
	{
		Settled(8);
		List<TimeBall> time = InSpawn<TimeBall>();
		TimeBall blue = time.Find(t => t.Color == ObjectColor.Blue);
		Manager.BallRecycle.RecycleBall(time.Find(t => t != blue).gameObject);
		Play.ClearField(typeof(GeneralBall));
		BallObjectBase[,] b = Board(new[] {
			"rrr....",
			"1bb...." }, blue);
		Play.Link(b[1, 1], b[2, 1], b[3, 1]);
		Host.Wait(1);
		TimeBall dropped = Assert.Single(InSpawn<TimeBall>());
		Assert.Equal("Time_15", Sprite(dropped.m_Struct.m_Label));
		Play.Link(b[1, 2], b[2, 2], b[3, 2]);
		Host.Wait(0.5f);
		Assert.Equal("Time_14", Sprite(dropped.m_Struct.m_Label));
	}

	[Fact]
	public void ATimeBallAtZeroLosesTheLevel()
	{
		Settled(8);
		Play.ClearField();
		BallObjectBase[,] b = Board(new[] { "T.bbb.." });
		Play.Link(b[3, 1], b[4, 1], b[5, 1]);
		Host.Wait(0.5f);
		Assert.Equal(BallGameStatus.TimeBallFailure, Manager.Result.GameStatus);
		Assert.True(Manager.IsPause);
		Assert.Contains("ClearingWidget(Clone)/LoseBox/CancelBtn", Play.Screen());
	}

	[Fact]
	public void CrossBlastsPassCrossBarriersBreakStoneOnesAndStopAtIronOnes()
	{
		Settled(9);
		Transform barriers = Game.GameConfig.m_BarrierRoot;
		Assert.Equal(new[] { "CrossBarrier", "StoneBarrier", "IronBarrier" }, new[] { 3, 4, 6 }.Select(i => barriers.GetChild(i - 1).GetComponent<BarrierBase>().GetType().Name));
		Play.ClearField();
		// eight full rows pile up over the barriers; the cross comes to rest right of iron barrier 6, left of cross barrier 3, over stone barrier 4
		BallObjectBase[,] b = Board(new[] { ".X....." }.Concat(Enumerable.Repeat(".......", 7)).ToArray());
		Host.Wait(1.5f);
		Vector3 at = b[2, 8].transform.position;
		List<GeneralBall> balls = InSpawn<GeneralBall>();
		GeneralBall behindIron = balls.Where(g => g.transform.position.x < -2.6f).OrderBy(g => Mathf.Abs(g.transform.position.y - at.y)).First();
		GeneralBall open = balls.Where(g => g.transform.position.x > 0.15f && g.transform.position.x < 2.2f).OrderBy(g => Mathf.Abs(g.transform.position.y - at.y)).First();
		GeneralBall behindStone = balls.Where(g => g.transform.position.y < -17.8f).OrderBy(g => Mathf.Abs(g.transform.position.x - at.x)).First();
		Assert.InRange(behindIron.transform.position.y - at.y, -0.4f, 0.4f);
		Assert.InRange(open.transform.position.y - at.y, -0.4f, 0.4f);
		Assert.InRange(behindStone.transform.position.x - at.x, -0.3f, 0.3f);

		Play.Link(b[2, 8]);
		Host.Wait(0.5f);
		Assert.True(open == null);
		Assert.True(behindIron != null && behindStone != null);
		Assert.Null(barriers.FindChild("4"));
		Assert.NotNull(barriers.FindChild("3"));
		Assert.Equal(6, barriers.childCount);
	}

	[Fact]
	public void MultiSpawnWallsDropTheBallsFromTheirSpawnPointIntoTheField()
	{
		Play.Enter(10);
		BallGameWallManager walls = Game.GameConfig.m_WallManager;
		Assert.True(walls.m_MultiSpawnWalls.activeSelf);
		Assert.False(walls.m_NormalWalls.activeSelf);
		// BallEnter 1|10: the left spawn point, at the field's side, lowered from row 11 by 11 - 10 rows
		Vector3 spawn = walls.m_MultiSpawn_SpawnLeft.position;
		Assert.InRange(spawn.x, -3.68f, Play.Cell(1, 1).x);
		Assert.Equal(Play.Cell(1, 11).y - BallGameDefine.MultiWalls_Yoffset, spawn.y, 3);

		Dictionary<int, Vector3> firstSeen = new Dictionary<int, Vector3>();
		for (int frame = 0; frame < 18 * 30; frame++)
		{
			foreach (GeneralBall ball in InSpawn<GeneralBall>())
				if (!firstSeen.ContainsKey(ball.Uni_ID))
					firstSeen[ball.Uni_ID] = ball.transform.position;
			if (frame == 45)
				Assert.InRange(firstSeen.Count, 5, 6);
			Host.Frame();
		}
		Assert.Equal(50, firstSeen.Count);
		Assert.All(firstSeen.Values, p => Assert.True(Vector3.Distance(p, spawn) < 0.02f, "first seen at " + p));
		Assert.All(InSpawn<GeneralBall>(), b => Assert.True(Mathf.Abs(b.transform.position.x) < 4 && b.transform.position.y < -10, "at " + b.transform.position));
	}

	[Fact]
	public void GravityWallsPlaceTheirBallsShowTheHintAndTakeGravityFromTheTilt()
	{
		Play.Enter(11);
		Assert.True(Game.GameConfig.m_WallManager.m_GravityWalls.activeSelf);
		List<GeneralBall> balls = InSpawn<GeneralBall>();
		Assert.Equal(42, balls.Count);
		Assert.Equal(ObjectColor.Red, At<GeneralBall>(1, 1).Color);
		Host.Wait(1.2f);
		Assert.Contains("GameWindow(Clone)/GravityHint sprite=hint_gravity", Play.Screen());
		Host.Wait(2);
		Assert.DoesNotContain("GravityHint", Play.Screen());

		// tilted to the right, then to the left, the balls roll against that wall
		foreach (int side in new[] { 1, -1 })
		{
			List<float> start = balls.ConvertAll(g => g.transform.position.x);
			Player.Command("tilt " + side + " 0 0");
			Assert.Equal(new Vector3(side * 9.81f, 0, 0), Physics.gravity);
			Player.Command("wait 2");
			Assert.All(balls, g => Assert.True(side * (g.transform.position.x - start[balls.IndexOf(g)]) > 0, "from " + start[balls.IndexOf(g)] + " to " + g.transform.position));
			Assert.Equal(3.18f, balls.Max(g => side * g.transform.position.x), 2);
		}
	}
}

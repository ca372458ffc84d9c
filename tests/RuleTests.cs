// Tests of the rules that the jobs rest on, related cases grouped.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Besides the text commands, these tests call managers and components directly, through Play's
/// per-test reset.
/// </summary>
public class RuleTests : Play {
	static T Find<T>() where T : Object => (T)Object.FindObjectOfType(typeof(T));

	/// <summary>
	/// Gives a named button's world position for the raw-touch tests.
	/// </summary>
	static Vector3 ButtonAt(string name) => Object.FindObjectsOfType(typeof(Button)).Cast<Button>().First(b => b.name == name).transform.position;

	[Fact]
	public void SlicersReadSectorAndDirectionAndIgnoreShortOrOutsideSwipes() {
		Hunt();
		Vector3 sector8 = new Vector3(0.66f, 0.66f, 0);
		// A 20-unit drag is too short to count as a swipe.
		Touches(At(sector8, TouchPhase.Began), At(sector8 + new Vector3(-20, 0, 0), TouchPhase.Ended));
		// A swipe that starts outside the board is ignored, however long it is.
		Touches(At(new Vector2(1.5f, 0), TouchPhase.Began), At(new Vector2(-100, 0), TouchPhase.Ended));
		// The clock still at 8:00AM shows that neither touch made a move.
		Assert.StartsWith("8:00AM", Text("tMovesLeft"));
		BlockColumn[] columns = Columns();
		Block[] diagonal = { columns[0].GetBlockAt(0), columns[1].GetBlockAt(1), columns[2].GetBlockAt(2) };
		// The drag is 100 units long (86.6² + 50² = 100²) and points 30 degrees below west,
		// nearest SW, which in sector 8 cuts the D diagonal.
		Touches(At(sector8, TouchPhase.Began), At(sector8 + new Vector3(-86.6f, -50, 0), TouchPhase.Moved), At(sector8 + new Vector3(-86.6f, -50, 0), TouchPhase.Ended));
		// Each diagonal block is gone from its column, so its position is -1.
		Assert.All(Enumerable.Range(0, 3), i => Assert.Equal(-1, columns[i].GetBlockPosition(diagonal[i])));
		Assert.StartsWith("8:30AM", Text("tMovesLeft"));
	}

	// For each sector 0-8, the line that a swipe towards N, NE, E, SE, S, SW, W and NW cuts: L, C and R the
	// columns, B, M and T the rows from the bottom, D and A the diagonals, - none.
	static readonly string[] table = { "LDB-----", "C-B---B-", "R-----BA", "L-M-L---", "CDMACDMA", "R---R-M-", "--TAL---", "--T-C-T-", "----RDT-" };
	/// <summary>
	/// The order matches the columns of each table string.
	/// </summary>
	static readonly Direction[] compass = { Direction.N, Direction.NE, Direction.E, Direction.SE, Direction.S, Direction.SW, Direction.W, Direction.NW };
	/// <summary>
	/// Block numbers are column * 3 + row, so B, the bottom row, is blocks 0, 3 and 6.
	/// </summary>
	static readonly Dictionary<char, string> lines = new Dictionary<char, string> {
		['L'] = "012", ['C'] = "345", ['R'] = "678", ['B'] = "036", ['M'] = "147", ['T'] = "258", ['D'] = "048", ['A'] = "246", ['-'] = ""
	};

	// Checks every sector and direction on a board of three fires a column; blocks are numbered column * 3 + row.
	static void CheckLineTable(Action prepare, Action<int, Direction> slash) {
		for (int sector = 0; sector < 9; sector++) {
			for (int d = 0; d < 8; d++) {
				// The board is prepared anew for each slash, since the last one removed blocks.
				prepare();
				BlockColumn[] columns = Columns();
				// The nine visible blocks are captured first because a removal shifts the rest
				// down.
				Block[] before = Enumerable.Range(0, 9).Select(i => columns[i / 3].GetBlockAt(i % 3)).ToArray();
				slash(sector, compass[d]);
				// Missing blocks' numbers are joined in ascending order; for example, sector 4
				// swiped E gives "147", the M row.
				string removed = string.Concat(Enumerable.Range(0, 9).Where(i => columns[i / 3].GetBlockPosition(before[i]) < 0));
				Assert.True(lines[table[sector][d]] == removed, "sector " + sector + " " + compass[d] + " removed " + removed);
			}
		}
	}

	/// <summary>
	/// All nine visible blocks become type 0, so any line that is cut is a match.
	/// </summary>
	static void AllFire() {
		for (int row = 0; row < 3; row++) {
			Row(row, 0, 0, 0);
		}
	}

	[Fact]
	public void HuntLineTable() {
		Hunt();
		CheckLineTable(AllFire, Find<HuntGameManager>().SlashFrom);
	}

	[Fact]
	public void MatchLineTable() {
		Begin();
		Do("tap match");
		CheckLineTable(AllFire, Find<MatchGameManager>().SlashFrom);
	}

	[Fact]
	public void TutorialBoardLineTable() {
		Begin(firstLaunch: true);
		GameBoard board = Find<GameBoard>();
		// The tutorial board is filled through LoadBlocks with nine type-0 blocks rather than
		// through Row.
		CheckLineTable(() => board.LoadBlocks(new List<int>(new int[9])), board.SlashFrom);
	}

	// Deals blocks through the level's own block prefab and counts them by type.
	static int[] Deal(int count) {
		Block prefab = Columns()[0].blockPrefab;
		// One counter for each block type from 0 to 4, indexed by the dealt block's type.
		int[] dealt = new int[5];
		for (int i = 0; i < count; i++) {
			dealt[((Block)Object.Instantiate(prefab)).GetBlockType()]++;
		}
		return dealt;
	}

	[Fact]
	public void BlocksAreDealtFromTheSharedBagByWholeWeights() {
		Hunt();
		Block.SetBlockProbabilities(0, 0, 1, 0);
		Deal(200);
		Block.SetBlockProbabilities(2, 1, 0, 3);
		// Each batch of six holds exactly 2, 1, 0 and 3 of the first four types, the sum of the
		// weights, and the next batch repeats it, so the bag is dealt out in full before it
		// refills.
		Assert.Equal(new[] { 2, 1, 0, 3, 0 }, Deal(6));
		Assert.Equal(new[] { 2, 1, 0, 3, 0 }, Deal(6));
	}

	[Fact]
	public void LaterDaysDealFewerBearsThanFire() {
		Begin();
		Do("tap hunt");
		// dayCount is raised between tap hunt and tap go, so the board is set up as a day-3 board.
		PlayerPrefs.SetInt("dayCount", 3);
		Do("tap go");
		Deal(200);
		int[] dealt = Deal(1080);
		Assert.True(dealt[GameBoard.T_BEAR] < dealt[GameBoard.T_FIRE], "bears " + dealt[GameBoard.T_BEAR] + ", fire " + dealt[GameBoard.T_FIRE]);
	}

	[Fact]
	public void ColumnsRefillAndFallFastIntoPlace() {
		Hunt();
		BlockColumn column = Columns()[0];
		column.GetBlockAt(6).transform.localPosition += Vector3.up * GameBoard.blockHeight;
		Do("wait 0.4");
		Assert.False(column.collapsing);
		Block fourth = column.GetBlockAt(3);
		// Sector 0 swiped N cuts the left column's rows 0 to 2, so the fourth block drops to
		// position 0 and three new blocks refill the column to seven.
		Do("swipe 0 N");
		Assert.Equal(7, column.GetBlockListSize());
		Assert.Equal(0, column.GetBlockPosition(fourth));
		Assert.True(column.collapsing);
		// Within 0.6 seconds the fall ends with each block at its row times blockHeight: 0 for the
		// old fourth block and 6 * blockHeight for the top one.
		Do("wait 0.6");
		Assert.False(column.collapsing);
		Assert.Equal(0, fourth.transform.localPosition.y);
		Assert.Equal(6 * GameBoard.blockHeight, column.GetBlockAt(6).transform.localPosition.y, 3);
	}

	[Fact]
	public void FireIsCappedAndShowsMaxFromThirty() {
		Hunt();
		// A fire line takes 24 to 29; the next would pass 30, so the stock stops at 30 and reads
		// max.
		Slash(0, 0, 0);
		Assert.Equal("29", Text("tResource0"));
		Slash(0, 0, 0);
		Assert.Equal("max", Text("tResource0"));
		Assert.Equal(30, PlayerPrefs.GetInt("itemCount0"));
	}

	[Fact]
	public void FireBurnsEachMoveAndAnEmptyStockFreezesIntoTheContinue() {
		Hunt();
		// 24 mismatches end day 1 with its 24 fire burned down to 0.
		for (int i = 0; i < 24; i++) {
			Slash(0, 1, 2);
		}
		Do("wait 2", "tap next", "tap go");
		// Day 2 starts with 5 fire, so five mismatches empty it.
		for (int i = 0; i < 5; i++) {
			Slash(0, 1, 2);
		}
		Assert.Equal("0", Text("tResource0"));
		// A move on an empty stock freezes the player into the reset scene.
		Slash(0, 1, 2);
		Do("wait 3");
		Assert.Equal("Hunt Reset Game", Levels.current);
		Assert.StartsWith("You froze to death!", Text("bodyText"));
	}

	[Fact]
	public void LifebarIsCappedAtFourButNotFloored() {
		Hunt();
		Lifebar lifebar = Find<Lifebar>();
		// Both ways past 4, adding 2 to 4 and setting 9, end at 4.
		lifebar.AddHealth(2);
		lifebar.SetHealth(9);
		Assert.Equal(4, lifebar.GetHealth());
		// Taking 5 from 4 leaves -1 with no floor, and all four hearts show empty.
		lifebar.SubtractHealth(5);
		Assert.Equal(-1, PlayerPrefs.GetInt("playerHealth"));
		Assert.Contains("heartEmpty0, heartEmpty0, heartEmpty0, heartEmpty0", Program.Show());
	}

	[Fact]
	public void ButtonsActOnlyOnAPressThatStaysAndToggleTheirPref() {
		Begin();
		Vector3 hunt = ButtonAt("hunt");
		// A press that drifts 3 units off and back, and one that begins off the button, both do
		// nothing.
		Touches(At(hunt, TouchPhase.Began), At(hunt + new Vector3(3, 0, 0), TouchPhase.Moved), At(hunt, TouchPhase.Ended));
		Touches(At(hunt + new Vector3(3, 0, 0), TouchPhase.Began), At(hunt, TouchPhase.Ended));
		Assert.Equal("Start Scene", Levels.current);
		Do("tap music");
		Assert.Contains("music off", Program.Show());
		// A second tap turns music back on and writes 1.
		Do("tap music");
		Assert.Contains("music on", Program.Show());
		Assert.Equal(1, PlayerPrefs.GetInt("MusicEnabled"));
	}

	[Fact]
	public void ThreeContinuesThenGameOver() {
		// 300 coins pay for three continues at 100 each.
		PlayerPrefs.SetInt("totalCoinCount", 300);
		Hunt();
		Do("tap menu", "tap skip", "wait 0.1", "tap next", "tap go");
		// The header counts each paid continue out of three.
		for (int paid = 1; paid <= 3; paid++) {
			Do("tap menu", "tap quit");
			Assert.Equal("Continue? (" + paid + "/3)", Text("headerText"));
			Do("tap continue", "tap go");
		}
		// A fourth quit offers no continue and goes to game over, with all 300 coins spent.
		Do("tap menu", "tap quit");
		Assert.Equal("Hunt Game Over", Levels.current);
		Assert.Equal(0, PlayerPrefs.GetInt("totalCoinCount"));
	}

	[Fact]
	public void QuiverGrowsWithEachVolley() {
		Hunt();
		// The first volley empties the size-1 quiver and grows it to 2.
		Slash(GameBoard.T_ARROW, GameBoard.T_ARROW, GameBoard.T_ARROW);
		Do("tap arrows");
		Slash(GameBoard.T_ARROW, GameBoard.T_ARROW, GameBoard.T_ARROW);
		Assert.Equal("1/2", Text("tResource2"));
		// Tapping arrows with a half-full quiver fires nothing.
		Do("tap arrows");
		Assert.Equal("1/2", Text("tResource2"));
		Slash(GameBoard.T_ARROW, GameBoard.T_ARROW, GameBoard.T_ARROW);
		Assert.Equal("fire", Text("tResource2"));
		// A full quiver of 2 fires and grows to 3.
		Do("tap arrows");
		Assert.Equal("0/3", Text("tResource2"));
	}

	[Fact]
	public void RestartFromGameOverBanksNoCoins() {
		Hunt();
		Slash(GameBoard.T_BEAR, GameBoard.T_BEAR, GameBoard.T_BEAR);
		// Restarting from game over goes to the reset scene without banking the bear's coin,
		// leaving 0.
		Do("tap menu", "tap quit", "tap restart");
		Assert.Equal("Hunt Reset Game", Levels.current);
		Assert.Equal("0", Text("coinCount"));
	}

	[Fact]
	public void MatchGameWithoutComboScoresItsOwnZero() {
		Begin();
		Do("tap match");
		PlayMatch(0);
		Do("tap again");
		// After a game of 100, a game without combos shows its own 0 and no record note.
		PlayMatch();
		Assert.Equal("Your score: 0", Text("scoreText"));
	}
}

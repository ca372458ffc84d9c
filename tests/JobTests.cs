// One short test a job of shared/jobs.md, played through the example's levels with taps and swipes.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Each test inherits the Play constructor, which calls Engine.Reset before the test body, so prefs
/// that a test writes at its start come after that reset; Begin marks a later launch unless
/// firstLaunch is passed.
/// </summary>
public class JobTests : Play {
	[Fact]
	public void FirstLaunchGoesToTheTutorialAndALaterOneStays() {
		// The temp file carries the prefs across an engine reset, the way they would outlast a
		// closed app between two launches.
		string prefs = Path.GetTempFileName();
		Begin(firstLaunch: true);
		Assert.Equal("Tutorial", Levels.current);
		// Begin(firstLaunch: true) sets no firstTimeLoaded pref, so whatever sends the second
		// Program.Begin to Start Scene must have been written by the tutorial launch itself and
		// kept through save, reset and load.
		Engine.SavePrefs(prefs);
		Engine.Reset();
		Engine.LoadPrefs(prefs);
		Program.Begin();
		// The file is deleted before the assertion, so a failing check does not leave it behind.
		File.Delete(prefs);
		Assert.Equal("Start Scene", Levels.current);
	}

	[Fact]
	public void TutorialStepsAdvanceRedoAndEndAtStartScene() {
		Begin(firstLaunch: true);
		Assert.Equal("Prologue", Text("titleText"));
		// Sector 0 swiped E cuts the bottom row, per the line table that TutorialBoardLineTable
		// checks, and here it passes the prologue's first step.
		Do("tap next", "swipe 0 E", "wait 2.5");
		Assert.StartsWith("I must gather fire to stay warm.", Text("bodyText"));
		// The same bottom-row swipe is the wrong line on this step, so the body text asks to try
		// again instead of advancing.
		Do("swipe 0 E");
		Assert.Equal("Try again.", Text("bodyText"));
		// Sector 0 swiped NE cuts the D diagonal, which this step accepts, and the flame counter
		// reaches 5.
		Do("wait 2.5", "swipe 0 NE", "wait 2.5");
		Assert.Equal("5", Text("flameCounter"));
		Do("tap next", "swipe 0 N", "swipe 4 SE", "swipe 1 N", "swipe 2 N", "swipe 0 E", "wait 2.5");
		Assert.Equal("7", Text("flameCounter"));
		// This step takes the flame counter from 7 to 9, counts one bear, and costs one heart:
		// three show full and one empty.
		Do("tap next", "swipe 4 SE", "swipe 0 E", "swipe 0 E", "swipe 0 E", "wait 3.5");
		Assert.Equal("1", Text("bearCounter"));
		Assert.Equal("9", Text("flameCounter"));
		Assert.Contains("heartFull0, heartFull0, heartFull0, heartEmpty0", Program.Show());
		// Another bottom-row swipe here costs a second heart.
		Do("swipe 0 E", "wait 2.5");
		Assert.Contains("heartFull0, heartFull0, heartEmpty0, heartEmpty0", Program.Show());
		// Sector 5 swiped N cuts the right column, and that line refills all four hearts.
		Do("tap next", "swipe 5 N", "wait 2.5");
		Assert.Contains("heartFull0, heartFull0, heartFull0, heartFull0", Program.Show());
		Do("tap arrows", "wait 2.5");
		Assert.StartsWith("I finally feel ready", Text("bodyText"));
		Do("tap next");
		// The last tap ends the tutorial in Start Scene, where the later launch in the first test
		// also lands.
		Assert.Equal("Start Scene", Levels.current);
	}

	[Fact]
	public void NewRunStartsDayOneEmptyAndShowsCoinsAndBearRecord() {
		// These prefs are written after the reset and before Begin, so they stand for what an
		// earlier run left behind.
		PlayerPrefs.SetInt("totalCoinCount", 70);
		PlayerPrefs.SetInt("recordAllTimeBears", 5);
		PlayerPrefs.SetInt("dayCount", 4);
		PlayerPrefs.SetInt("itemCount3", 9);
		PlayerPrefs.SetInt("quiverSize", 3);
		Begin();
		// Coins and the all-time bear record carry into the new run, shown as "70" and "HI 5".
		Assert.Equal("70", Text("coinCount"));
		Assert.Equal("HI 5", Text("bearCount"));
		// Begin puts day, the fourth item count and quiver size back to 1, 0 and 1.
		Assert.Equal(1, PlayerPrefs.GetInt("dayCount"));
		Assert.Equal(0, PlayerPrefs.GetInt("itemCount3"));
		Assert.Equal(1, PlayerPrefs.GetInt("quiverSize"));
	}

	[Fact]
	public void MusicAndSoundToggleAndOneAudioManagerSurvives() {
		Begin();
		// The manager is found before leaving the scene, so that after the return the check below
		// can tell it is the same object and the only one.
		AudioManager audio = (AudioManager)Object.FindObjectOfType(typeof(AudioManager));
		// With sound on, a tap prints just the button sound.
		Assert.Equal("sound: sfx_button (0.4)\n", Do("tap music"));
		Assert.Equal(0, PlayerPrefs.GetInt("MusicEnabled"));
		Assert.False(audio.musicSource.activeInHierarchy);
		Do("tap sfx");
		Assert.Equal(0, PlayerPrefs.GetInt("SfxEnabled"));
		// With sfx off, tapping coins prints only the new scene's banner and no button sound.
		Assert.Equal("== Hunt Get Coins ==\n", Do("tap coins"));
		Do("tap exit");
		// Returning to Start Scene leaves exactly one AudioManager, the one found above, with both
		// toggles still off.
		Assert.Equal(new[] { audio }, Object.FindObjectsOfType(typeof(AudioManager)));
		Assert.Contains("music off, sfx off", Program.Show());
		Assert.False(audio.musicSource.activeInHierarchy);
	}

	[Fact]
	public void MorningTellsTheDayAndRaisesTheFireFromDayTwo() {
		Begin();
		Do("tap hunt");
		Assert.Equal("Day 1\n8:00AM", Text("headerText"));
		Assert.EndsWith("My record for bears is 0.", Text("storyText1"));
		// Twenty mismatched slashes (types 0, 1 and 2 form no line) burn fire without gathering
		// any.
		Do("tap go");
		for (int i = 0; i < 20; i++) {
			Slash(0, 1, 2);
		}
		Do("tap menu", "tap skip", "wait 0.1");
		// Day 1 opens with 24 fire, as the reset in GameMenuShowsResumesResetsAndSkips shows, so
		// 20 burning moves leave 4.
		Assert.Equal(4, PlayerPrefs.GetInt("itemCount0"));
		// The second morning raises the stock from 4 to 5 and changes the story line.
		Do("tap next");
		Assert.Equal("Day 2\n8:00AM", Text("headerText"));
		Assert.StartsWith("I may die from cold", Text("storyText1"));
		Assert.Equal(5, PlayerPrefs.GetInt("itemCount0"));
		// Days 2 to 20 are each skipped unplayed, 19 more mornings, so the header reads Day 21 and
		// the story changes again.
		for (int day = 2; day <= 20; day++) {
			Do("tap go", "tap menu", "tap skip", "wait 0.1", "tap next");
		}
		Assert.StartsWith("Day 21", Text("headerText"));
		Assert.StartsWith("The morning is full of endless,", Text("storyText1"));
	}

	[Fact]
	public void HuntDayCollectsLinesOfThreeAndBearsHurt() {
		Hunt();
		Assert.Equal("8:00AM The day begins\n(Day 1)", Text("tMovesLeft"));
		// A line of three fires adds 5 to the day-1 stock of 24 and moves the clock on half an
		// hour.
		Slash(GameBoard.T_FIRE, GameBoard.T_FIRE, GameBoard.T_FIRE);
		Assert.Equal("29", Text("tResource0"));
		Assert.Equal("8:30AM gathered 5 fire\n(Day 1)", Text("tMovesLeft"));
		// One bear in a mismatched row costs a heart, taking health from 4 to 3.
		Slash(GameBoard.T_BEAR, GameBoard.T_FIRE, GameBoard.T_ACORN);
		Assert.Equal(3, PlayerPrefs.GetInt("playerHealth"));
		// Three acorns restore that heart and count one acorn.
		Slash(GameBoard.T_ACORN, GameBoard.T_ACORN, GameBoard.T_ACORN);
		Assert.Equal(4, PlayerPrefs.GetInt("playerHealth"));
		Assert.Equal("1", Text("tResource1"));
		// One arrow line fills the starting quiver of size 1, so its label reads "fire" instead of
		// a count.
		Slash(GameBoard.T_ARROW, GameBoard.T_ARROW, GameBoard.T_ARROW);
		Assert.Equal("fire", Text("tResource2"));
		// A bear line counts one bear; after five moves the clock reads 10:30AM, and fire went
		// from 29 to 25 over the four moves that gathered none.
		Slash(GameBoard.T_BEAR, GameBoard.T_BEAR, GameBoard.T_BEAR);
		Assert.Equal("1", Text("tResource3"));
		Assert.Equal("25", Text("tResource0"));
		Assert.StartsWith("10:30AM", Text("tMovesLeft"));
		// By the end, every column is back to seven blocks after its removals.
		Assert.All(Columns(), c => Assert.Equal(7, c.GetBlockListSize()));
	}

	/// <summary>
	/// Counts bear blocks over all seven blocks of each column, not only the three visible rows.
	/// </summary>
	static int Bears() => Columns().Sum(c => Enumerable.Range(0, c.GetBlockListSize()).Count(i => c.GetBlockAt(i).GetBlockType() == GameBoard.T_BEAR));

	[Fact]
	public void ArrowsClearTheBearsOnlyWithAFullQuiver() {
		Hunt();
		// Row 1 gets two bears, so the board holds bears before the first tap.
		Row(1, GameBoard.T_BEAR, GameBoard.T_BEAR, GameBoard.T_FIRE);
		int bears = Bears();
		// With the quiver empty, tapping arrows leaves every bear in place.
		Do("tap arrows");
		Assert.Equal(bears, Bears());
		Slash(GameBoard.T_ARROW, GameBoard.T_ARROW, GameBoard.T_ARROW);
		bears = Bears();
		Do("tap arrows");
		// A volley from the full quiver collects every bear counted just before it, hidden rows
		// included.
		Assert.Equal(bears.ToString(), Text("tResource3"));
		// Firing grows the quiver from 1 to 2 and empties it.
		Assert.Equal("0/2", Text("tResource2"));
	}

	[Fact]
	public void DayEndsAfterTwentyFourMovesAndCarriesTheStatsOver() {
		Hunt();
		// One bear line plus 23 mismatches makes 24 moves, each half an hour from 8:00AM, which
		// gives 8:00PM.
		Slash(GameBoard.T_BEAR, GameBoard.T_BEAR, GameBoard.T_BEAR);
		for (int i = 0; i < 23; i++) {
			Slash(0, 1, 2);
		}
		// The last move shows 8:00PM, but the post-game scene loads only after a wait.
		Assert.Equal("Hunt Game", Levels.current);
		Assert.StartsWith("8:00PM", Text("tMovesLeft"));
		Do("wait 2");
		Assert.Equal("Hunt Post Game", Levels.current);
		// The day's totals: no heart lost, one bear, no arrows, and the 24 fire burned down to 0.
		Assert.Equal(new[] { "4", "1", "0", "0" }, new[] { "healthCount", "bearCount", "arrowCount", "fireCount" }.Select(Text));
		Do("tap next", "tap go");
		// Day 2 keeps the bear and starts its fire at 5, as in the morning test.
		Assert.EndsWith("(Day 2)", Text("tMovesLeft"));
		Assert.Equal("1", Text("tResource3"));
		Assert.Equal("5", Text("tResource0"));
	}

	[Fact]
	public void BearsTakingTheLastHeartEndTheFirstDayInGameOver() {
		Hunt();
		// Four bear rows take the four starting hearts.
		for (int i = 0; i < 4; i++) {
			Slash(GameBoard.T_BEAR, GameBoard.T_FIRE, GameBoard.T_ACORN);
		}
		// The scene still holds after 2 seconds and turns to game over one second later.
		Do("wait 2");
		Assert.Equal("Hunt Game", Levels.current);
		Do("wait 1");
		Assert.Equal("Hunt Game Over", Levels.current);
		Assert.Contains("You were slain by an ice bear.", Text("storyText"));
	}

	[Fact]
	public void ContinueCostsAHundredCoinsOrOpensTheCoinScreen() {
		Hunt();
		// Day 1 is skipped and day 2 begun, so quitting offers a continue of that day.
		Do("tap menu", "tap skip", "wait 0.1", "tap next", "tap go", "tap menu", "tap quit");
		Assert.Equal("Continue? (1/3)", Text("headerText"));
		Assert.EndsWith("restart day 2 with\n4 hearts, 30 fires, and 0 bears?", Text("bodyText"));
		// With no coins, the continue opens the coin screen instead of paying.
		Do("tap continue");
		Assert.Equal("Hunt Get Coins", Levels.current);
		// Three ads at 35 coins each give 105; the continue takes 100 and leaves 5.
		Do("tap ad", "tap ad", "tap ad", "tap exit", "tap continue");
		Assert.Equal("Hunt Pre Game", Levels.current);
		Assert.Equal(5, PlayerPrefs.GetInt("totalCoinCount"));
		Do("tap go");
		// The paid continue restarts day 2 with 30 fire, shown as max, and 4 hearts, as the offer
		// said.
		Assert.Equal("max", Text("tResource0"));
		Assert.Equal(4, PlayerPrefs.GetInt("playerHealth"));
		// Quitting again and choosing end goes to game over.
		Do("tap menu", "tap quit", "tap end");
		Assert.Equal("Hunt Game Over", Levels.current);
	}

	[Fact]
	public void GameMenuShowsResumesResetsAndSkips() {
		Hunt();
		Do("tap menu");
		Assert.Contains("buttons: arrows, resume, reset, quit, skip\n", Program.Show());
		Do("tap resume");
		Assert.Contains("buttons: arrows, menu\n", Program.Show());
		Slash(GameBoard.T_FIRE, GameBoard.T_FIRE, GameBoard.T_FIRE);
		// Reset and go restart the day, so the fire gathered before is gone: the stock is back at
		// 24 and the clock at 8:00AM.
		Do("tap menu", "tap reset", "tap go");
		Assert.Equal("24", Text("tResource0"));
		Assert.StartsWith("8:00AM", Text("tMovesLeft"));
		Do("tap menu", "tap skip", "wait 0.1");
		Assert.Equal("Hunt Post Game", Levels.current);
	}

	[Fact]
	public void GameOverTellsTheRunKeepsRecordsAndBanksOnEnd() {
		// Ten coins stand for an earlier bank.
		PlayerPrefs.SetInt("totalCoinCount", 10);
		Hunt();
		// Day 1 is skipped, so quitting on day 2 reads as one day survived.
		Do("tap menu", "tap skip", "wait 0.1", "tap next", "tap go");
		Slash(GameBoard.T_BEAR, GameBoard.T_BEAR, GameBoard.T_BEAR);
		Slash(GameBoard.T_BEAR, GameBoard.T_BEAR, GameBoard.T_BEAR);
		Do("tap menu", "tap quit", "tap end");
		// Two bear lines earn 2 coins, so the total is 10 + 2 = 12, and both records rise from 0.
		Assert.Equal("You survived for 1 days.\nYou died of a broken heart.\n\nYou collected 2 bears.\nYou earned 2 coins (total 12)."
			+ "\n\nYou set a new day record!\nYou set a new bear record!", Text("storyText"));
		Assert.Equal(2, PlayerPrefs.GetInt("recordAllTimeBears"));
		Assert.Equal(1, PlayerPrefs.GetInt("recordAllTimeDays"));
		// Ending from game over leads to Start Scene, which shows the 12 coins.
		Do("tap end");
		Assert.Equal("12", Text("coinCount"));
	}

	[Fact]
	public void FinishedAdAddsThirtyFiveCoinsAndExitReturns() {
		Begin();
		// A finished ad pays 35 coins into the empty bank.
		Do("tap coins", "tap ad");
		Assert.Equal("35 coins added!!", Text("coinsAddedNotifier"));
		Assert.Equal("35", Text("coinCountText"));
		// After the advertisement state is reset and the display refreshed, the ad button is no
		// longer listed.
		UnityEngine.Advertisements.Advertisement.Reset();
		((HuntGetCoinsManager)Object.FindObjectOfType(typeof(HuntGetCoinsManager))).UpdateDisplay();
		Assert.DoesNotContain("buttons: ad,", Program.Show());
		Do("tap exit");
		// Exit returns to the scene named by returnScene, where the 35 coins show.
		Assert.Equal("Start Scene", PlayerPrefs.GetString("returnScene"));
		Assert.Equal("35", Text("coinCount"));
	}

	[Fact]
	public void GooglePlayPaysNothingUnpaidAndEachPackOnceWhenPaid() {
		Begin();
		// Unpaid, a small purchase adds nothing, also after leaving and reopening the coin screen.
		Do("tap coins", "tap small", "tap exit", "tap coins");
		Assert.Equal("0", Text("coinCountText"));
		Prime31.GoogleIAB.paid = true;
		Do("tap small");
		// Paid, the small pack adds 1000 and the large one 15000, so 1000 + 15000 = 16000.
		Assert.Equal("1000", Text("coinCountText"));
		Do("tap large");
		Assert.Equal("16000", Text("coinCountText"));
		Assert.Equal("15000 coins added!!", Text("coinsAddedNotifier"));
	}

	[Fact]
	public void AppStorePaysNothingUnpaidAndEachPackOnceWhenPaid() {
		Begin();
		Do("tap coins", "tap small ios", "tap exit", "tap coins");
		Assert.Equal("0", Text("coinCountText"));
		EasyStoreKit.paid = true;
		// The iOS buttons pay the same packs: 1000, then 16000 after the large one.
		Do("tap small ios");
		Assert.Equal("1000", Text("coinCountText"));
		Do("tap large ios");
		Assert.Equal("16000", Text("coinCountText"));
	}

	[Fact]
	public void MatchCombosScoreInARowUntilAMismatchAndEndAfterTheMoves() {
		Begin();
		Do("tap match");
		for (int i = 0; i < 3; i++) {
			// Three fire combos in a row score 600 and show x3.
			Slash(0, 0, 0);
		}
		Assert.Equal("600", Text("scoreText"));
		Assert.Equal("x3", Text("comboText"));
		// A mismatch breaks the chain, so the next combo adds only 100, the same as a first combo
		// in PlayMatch(0).
		Slash(0, 1, 2);
		Slash(0, 0, 0);
		Assert.Equal("700", Text("scoreText"));
		// Five slashes are done; i from 5 to 22 adds 18 more for 23, so the game still runs until
		// the 24th.
		for (int i = 5; i < 23; i++) {
			Slash(0, 1, 2);
		}
		Assert.Equal("Match Game", Levels.current);
		Slash(0, 1, 2);
		// The 24th slash ends the game with 700 as a new record over 0.
		Assert.Equal("Match Game Over", Levels.current);
		Assert.Equal("Your score: 700 (new record!)", Text("scoreText"));
	}

	[Fact]
	public void MatchResultKeepsAHigherScoreAndNotATie() {
		Begin();
		Do("tap match");
		// One combo on the first slash scores 100, a new record over 0.
		PlayMatch(0);
		Assert.Equal("Your score: 100 (new record!)", Text("scoreText"));
		Assert.Equal("old record: 0", Text("recordScoreText"));
		Do("tap again");
		// Scoring 100 again ties the record, which is not called new and stays at 100.
		PlayMatch(0);
		Assert.Equal("Your score: 100", Text("scoreText"));
		Assert.Equal("Record score: 100", Text("recordScoreText"));
		Assert.Equal(100, PlayerPrefs.GetInt("recordMatchScore"));
	}
}

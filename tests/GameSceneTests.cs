/*
 * Plays the game scene through Run, which taps named objects and reads back the printed scene and
 * the log. Each test reaches the board from the menu with play. The tests seed progress as saved
 * prefs and use run.start() to begin again from what was saved, so they check what persists as
 * well as what shows.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameSceneTests
{
	// The game scene at the current level of a pack, from the menu.
	private static Run play(int pack = 5, params (string key, object value)[] savedPrefs)
	{
		// Appends the played-tutorial flag after any prefs the caller saves. It then taps playBt,
		// the pack button, and playBt again; the pack button is pack5x5 for the default pack 5 and
		// pack6x6 for pack 6.
		var run = new Run(savedPrefs.Append(("com.pipes.connects.tutorial", 1)).ToArray());
		run.run("tap playBt", "tap pack" + pack + "x" + pack, "tap playBt");
		return run;
	}

	/// <summary>
	/// The array index is the level number as the scene shows it; for example, level5x5(2) solves
	/// the board shown as Level: 2.
	/// </summary>
	private static string level5x5(int level) { return GameFactory.gameStrings5x5[level]; }

	/// <summary>
	/// Builds a tap on the k-th tile clone at its printed position; on a 5x5 board k runs from 0 to
	/// 24.
	/// </summary>
	private static string tile(Run run, int k) { return "tap " + run.positions("tile(Clone)")[k]; }

	[Fact]
	public void boardShowsTheLevelAndWaterFlowsOnlyWhereOpeningsMeet()
	{
		using (Run run = play()) {
			Assert.Contains("levelText \"Level: 1\"", run.screen);
			Assert.Contains("packText \"Size: 5x5\"", run.screen);
			Assert.Contains("moveText \"Move: 0\"", run.screen);
			string[] tiles = run.lines("tile(Clone)");
			// Only tiles 11 and 12 show an _on sprite, meaning water reaches only those two on
			// this level.
			Assert.Equal(new[] { 11, 12 }, Enumerable.Range(0, 25).Where(k => tiles[k].Contains("_on]")));
		}
	}

	[Fact]
	public void tapTurnsATileAQuarterClockwiseCountsTheMoveAndFloodsAgain()
	{
		using (Run run = play()) {
			run.log();
			run.run(tile(run, 12));
			Assert.Contains("Sound: tick", run.log());
			// rot 270 is a clockwise quarter turn, -90 degrees about z, which zAngle in the stubs
			// lifts into the range 0 to 360 by adding 360.
			Assert.StartsWith("tile(Clone) [tile6_off] rot 270 ", run.lines("tile(Clone)")[12]);
			Assert.Contains("moveText \"Move: 1\"", run.screen);
		}
	}

	[Fact]
	public void solvingTheLevelPassesItAndStopsTheTilesTurning()
	{
		using (Run run = play()) {
			run.solve(level5x5(1));
			Assert.Contains("Sound: passed", run.log());
			Assert.Contains("nextBt [nextBt] at 0 -2.53", run.screen);
			// The board is shrunk to 0.8 and moved up by a fifth of its half size.
			Assert.EndsWith(" at -1.62 -1.11", run.lines("tile(Clone)")[0]);
			// The move line is kept before the tap so that the later check shows the count did not
			// change.
			string moves = run.lines("Move:")[0];
			run.run(tile(run, 12));
			Assert.DoesNotContain("Sound: tick", run.log());
			Assert.Contains(moves, run.screen);
		}
	}

	[Fact]
	public void nextSavesProgressAndLoadsTheNextLevelThenWrapsAfterTheLast()
	{
		using (Run run = play()) {
			run.solve(level5x5(1));
			Assert.Contains("levelText \"Level: 2\"", run.run("tap nextBt"));
			Assert.Contains("moveText \"Move: 0\"", run.screen);
			run.start();
			Assert.Contains("levelText \"Level: 2\"", run.screen);
			Assert.Contains("passedText \"Passed: 2\"", run.screen);
		}
		// The save is at level 9 of pack 6 with 9 passed. Passing leads to Level 10, and passing
		// 10 wraps back to Level 1.
		using (Run run = play(6, ("com.pipes.connects.curr_6_str", 9), ("com.pipes.connects.passed_6_str", 9))) {
			run.solve(GameFactory.gameStrings6x6[9]);
			Assert.Contains("levelText \"Level: 10\"", run.run("tap nextBt"));
			run.solve(GameFactory.gameStrings6x6[10]);
			Assert.Contains("levelText \"Level: 1\"", run.run("tap nextBt"));
		}
	}

	[Fact]
	public void rateDialogAtATenthPassedLevelOpensTheStoreOrWaitsUntilLater()
	{
		using (Run run = play(5, ("com.pipes.connects.passed_5_str", 6))) {
			run.solve(level5x5(1));
			Assert.Contains("rateOkBt", run.run("tap nextBt"));
			// back leaves the dialog up and the level unchanged, so nextBt has to be tapped again
			// once the dialog is answered.
			Assert.Contains("rateOkBt", run.run("back"));
			Assert.Contains("levelText \"Level: 1\"", run.screen);
			run.log();
			Assert.DoesNotContain("rateDialog", run.run("tap rateOkBt"));
			Assert.Contains("OpenURL: market://details?id=", run.log());
			Assert.Equal(Settings.USER_RATE_OK, PlayerPrefs.GetInt("com.pipes.connects.user_rated"));
			Assert.Contains("levelText \"Level: 2\"", run.run("tap nextBt"));
		}
		using (Run run = play(5, ("com.pipes.connects.passed_5_str", 6))) {
			run.solve(level5x5(1));
			run.run("tap nextBt", "tap rateLaterBt");
			Assert.DoesNotContain("rateDialog", run.screen);
			Assert.Equal(Settings.USER_RATE_LATER, PlayerPrefs.GetInt("com.pipes.connects.user_rated"));
			Assert.DoesNotContain("OpenURL", run.log());
			Assert.Contains("levelText \"Level: 2\"", run.run("tap nextBt"));
		}
	}

	[Fact]
	public void confirmDialogGuardsRestartLevelsHomeAndEscapeBeforeAPass()
	{
		using (Run run = play()) {
			run.run(tile(run, 12), "tap restartBt");
			Assert.Contains("confirmText \"Do you want to exit\\nthis level ?\"", run.screen);
			Assert.Contains("moveText \"Move: 1\"", run.run("tap noBt"));
			Assert.DoesNotContain("confirmDialog", run.screen);
			Assert.Contains("moveText \"Move: 0\"", run.run("tap restartBt", "tap yesBt"));
			// With no dialog up, back opens the confirm dialog, and a second back closes it again.
			Assert.Contains("confirmDialog", run.run("back"));
			Assert.DoesNotContain("confirmDialog", run.run("back"));
			Assert.Contains("== Scene 2: Pack ==", run.run("tap levelBt", "tap yesBt"));
			run.run("tap pack5x5", "tap playBt");
			Assert.Contains("== Scene 0: Menu ==", run.run("tap homeBt", "tap yesBt"));
			Assert.Contains("levelText \"Level: 1\"", run.screen);
		}
	}

	[Fact]
	public void afterAPassRestartLevelsAndHomeGoAtOnceAndCountTheLevelDone()
	{
		using (Run run = play()) {
			run.solve(level5x5(1));
			Assert.Contains("moveText \"Move: 0\"", run.run("tap restartBt"));
			Assert.Contains("levelText \"Level: 1\"", run.screen);
			run.solve(level5x5(1));
			Assert.Contains("== Scene 2: Pack ==", run.run("tap levelBt"));
			Assert.Contains("levelText \"Level: 2\"", run.run("tap pack5x5", "tap playBt"));
			run.solve(level5x5(2));
			// Going home after passing level 2 shows Level 3 on the menu, so leaving at once still
			// counts the pass.
			Assert.Contains("levelText \"Level: 3\"", run.run("tap homeBt"));
		}
	}

	[Fact]
	public void shareCapturesTheScreenAsAPngAndHandsItOn()
	{
		using (Run run = play()) {
			run.log();
			run.run("tap facebookBt");
			string file = Path.Combine(UnityEngine.Application.temporaryCachePath, "pipeconnects.png");
			byte[] png = File.ReadAllBytes(file);
			Assert.Equal(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, png.Take(8));
			// Bytes 16 to 23 of a PNG hold the IHDR width and height, so this pins the size of the
			// captured image.
			Assert.Equal(new byte[] { 0, 0, 2, 208, 0, 0, 5, 0 }, png.Skip(16).Take(8));
			Assert.Equal("Sound: screenshot\nShare: " + file + " (image/*, " + png.Length + " bytes), subject 'Game Pipe Connects', "
				+ "text 'Link Download Game: https://play.google.com/store/apps/details?id=YOUR_APP_ID'\n", run.log());
		}
	}

	[Fact]
	public void interstitialShowsAtEachLevelStartAndOnEveryThirdLeave()
	{
		const string SHOWN = "Ad: interstitial YOUR_INTERSTITIAL_AD_UNIT_ID shown";
		// Each log() call returns only what was logged since the one before, so each check covers
		// just the steps run in between.
		using (Run run = play()) {
			Assert.Contains(SHOWN, run.log());
			run.run("tap levelBt", "tap yesBt", "tap backBt");
			Assert.DoesNotContain(SHOWN, run.log());
			run.run("tap playBt", "tap backBt");
			Assert.Contains(SHOWN, run.log());
			run.run("tap playBt", "tap backBt");
			Assert.DoesNotContain(SHOWN, run.log());
		}
	}
}

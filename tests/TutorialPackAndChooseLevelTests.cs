/*
 * Drives the tutorial, pack and level choice screens through Run, checking screen lines and the
 * printed log. Saved prefs passed to Run decide where playBt leads: with nothing saved it opens
 * the tutorial, and with the tutorial key at 1 it opens the packs, as the restart in the first
 * test shows.
 */
using Xunit;

public class TutorialPackAndChooseLevelTests
{
	/// <summary>
	/// PlayerPrefs key for a played tutorial; tests that start past the tutorial save it as 1.
	/// </summary>
	private const string PLAYED_TUTORIAL = "com.pipes.connects.tutorial";

	[Fact]
	public void tutorialPlayedThroughIsSavedAndNextOpensThePacks()
	{
		using (var run = new Run()) {
			Assert.Contains("guideText \"Touch the pipes to complete\\nthe plumbing system.\"", run.run("tap playBt"));
			Assert.Contains("tile1 [tile1] rot 270 ", run.screen);
			// Tutorial tiles are tapped in order; one tap takes tile1 from 270 to 180 and gives it
			// its Finish sprite.
			Assert.Contains("tile1 [tile1Finish] rot 180 ", run.run("tap tile1"));
			Assert.Contains("tile2 [tile2] rot 270 ", run.run("tap tile2"));
			Assert.Contains("tile2 [tile2Finish] rot 180 ", run.run("tap tile2"));
			run.run("tap tile3", "tap tile3");
			Assert.Contains("tile3 [tile3Finish] rot 90 ", run.screen);
			Assert.Contains("tile4 [tile4Finish]", run.screen);
			// Clears the log so the next check sees only what the last tap prints.
			run.log();
			run.run("tap tile5");
			Assert.Contains("guideText \"Good job!\"", run.screen);
			Assert.DoesNotContain("selectedBorder", run.screen);
			Assert.Contains("nextBt [nextBt]", run.screen);
			Assert.Equal("Sound: rotate\nZ=-90\nSound: passed\n", run.log());
			Assert.Contains("== Scene 2: Pack ==", run.run("tap nextBt"));

			run.start();
			Assert.Contains("== Scene 2: Pack ==", run.run("tap playBt"));
		}
	}

	[Fact]
	public void tutorialTileWhoseTurnHasNotComeIgnoresTaps()
	{
		using (var run = new Run()) {
			run.run("tap HelpBt");
			run.log();
			Assert.Contains("tile2 [tile2] at ", run.run("tap tile2"));
			// An empty log means the tap on tile2 played no rotate sound, as tile1 had not been
			// finished.
			Assert.Equal("", run.log());
		}
	}

	[Fact]
	public void packChosenIsSavedAndBackLeadsToPacksThenMenu()
	{
		using (var run = new Run((PLAYED_TUTORIAL, 1))) {
			Assert.Contains("packText \"7x7\"", run.run("tap playBt", "tap pack7x7"));
			Assert.Contains("== Scene 2: Pack ==", run.run("back"));
			Assert.Contains("packText \"Size: 7x7\"", run.run("tap backBt"));
		}
	}

	[Fact]
	public void lockedLevelButtonIgnoresTaps()
	{
		using (var run = new Run((PLAYED_TUTORIAL, 1))) {
			run.run("tap playBt", "tap pack5x5");
			Assert.Contains("[disableBtSpr]", run.lines("levelBt(Clone)")[1]);
			run.log();
			Assert.Contains("== Scene 3: Choose level ==", run.run("tap " + run.at("\"2\" at")));
			Assert.Equal("", run.log());
		}
	}

	[Fact]
	public void pagesSlideToTheSecondAndBackHeldAtEachEnd()
	{
		using (var run = new Run((PLAYED_TUTORIAL, 1))) {
			run.run("tap playBt", "tap pack5x5");
			Assert.Empty(run.lines("\"49\""));
			run.run("tap nextBt");
			// On the second page level 49 sits at -38 68, the place level 1 has on the first.
			Assert.Contains("text \"49\" at -38 68", run.screen);
			Assert.Empty(run.lines("\"1\""));
			run.run("tap nextBt");
			Assert.Contains("text \"49\" at -38 68", run.screen);
			run.run("tap previewBt", "tap previewBt");
			Assert.Contains("text \"1\" at -38 68", run.screen);
		}
	}

	[Fact]
	public void lastLevelButtonOpensTheLastLevel()
	{
		using (var run = new Run((PLAYED_TUTORIAL, 1), ("com.pipes.connects.passed_5_str", 60))) {
			run.run("tap playBt", "tap pack5x5", "tap nextBt");
			run.run("tap " + run.at("\"60\" at"));
			Assert.Contains("levelText \"Level: 60\"", run.screen);
		}
	}
}

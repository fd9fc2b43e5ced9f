/*
 * Starts the Player through Run and checks its screen text and printed log. The first test covers
 * a first start with nothing saved. The second goes from the menu through pack and level choice to
 * a board, whose tiles are checked against that level's string.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayerTests
{
	[Fact]
	public void freshStartShowsFirstLevelBannerAndInterstitialThenThePackageCheckQuits()
	{
		using (var run = new Run()) {
			Assert.Contains("levelText \"Level: 1\"", run.screen);
			Assert.Contains("passedText \"Passed: 1\"", run.screen);
			Assert.Contains("packText \"Size: 5x5\"", run.screen);
			string log = run.log();
			Assert.Contains("Ad: banner YOUR_BANNER_AD_UNIT_ID (SmartBanner) shown at Bottom", log);
			Assert.Contains("Ad: interstitial YOUR_INTERSTITIAL_AD_UNIT_ID loaded", log);
			Assert.Contains("Application.Quit", log);
			Assert.True(Engine.isQuitRequested);
		}
	}

	[Fact]
	public void playGoesThroughPackAndLevelChoiceToThatLevelsBoard()
	{
		using (var run = new Run(("com.pipes.connects.tutorial", 1))) {
			Assert.Contains("== Scene 2: Pack ==", run.run("tap playBt"));
			Assert.Contains("packText \"6x6\"", run.run("tap pack6x6"));
			// run.at takes the position of the first screen line holding "1" at, so this taps the
			// level 1 button by its X Y.
			run.run("tap " + run.at("\"1\" at"));
			Assert.Contains("== Scene 1: Game ==", run.screen);
			Assert.Contains("levelText \"Level: 1\"", run.screen);
			Assert.Contains("packText \"Size: 6x6\"", run.screen);
			// Each tile shows its type's sprite, turned a quarter clockwise a direction step.
			string[] codes = GameFactory.gameStrings6x6[1].Split(',').Skip(2).ToArray();
			string[] tiles = run.lines("tile(Clone)");
			Assert.Equal(36, tiles.Length);
			for (int k = 0; k < 36; k++) {
				// code % 10 is the direction: direction 1 gives (360 - 90) % 360 = 270, and
				// direction 0 gives 0, which puts no rot on the line.
				int code = int.Parse(codes[k]), turn = (360 - 90 * (code % 10)) % 360;
				Assert.StartsWith("tile(Clone) [tile" + code / 100 + "_", tiles[k]);
				Assert.Equal(turn != 0, tiles[k].Contains(" rot " + turn + " "));
			}
		}
	}
}

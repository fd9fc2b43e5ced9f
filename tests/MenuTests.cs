/*
 * Drives the menu scene through Run, seeding saved prefs for each session and checking the printed
 * scene and the log. Saved pack progress and the sound and music flags must show at start. The
 * help, rate, sound and music buttons, the Facebook invite and share, and the escape key are each
 * tested, with invited friends supplied through FB.FRIENDS_SETTING. The last test writes every
 * Settings value through its save methods and checks that a new start reads them back unchanged.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
	private const string PLAYED_TUTORIAL = "com.pipes.connects.tutorial";

	private static Color colorOf(string name)
	{
		// Takes the first object with this name in Engine.objects, the list each GameObject joins
		// when it is made or copied.
		return Engine.objects.First(o => o.name == name).GetComponent<TextMesh>().color;
	}

	[Fact]
	public void startShowsSavedProgressOfTheSavedPackAndSettingsAndStartsUnityAds()
	{
		// Saves pack 7 at level 3 with 4 passed, and sound and music off; these values must show
		// in the menu at start.
		using (var run = new Run(("com.pipes.connects.curr_pack", 7), ("com.pipes.connects.curr_7_str", 3),
			("com.pipes.connects.passed_7_str", 4), ("com.pipes.connects.sound", 0), ("com.pipes.connects.music", 0))) {
			Assert.Contains("levelText \"Level: 3\"", run.screen);
			Assert.Contains("passedText \"Passed: 4\"", run.screen);
			Assert.Contains("packText \"Size: 7x7\"", run.screen);
			Assert.Contains("soundBt [soundOff]", run.screen);
			Assert.Contains("musicBt [musicOff]", run.screen);
			Assert.Contains("Unity Ads initialised with game id YOUR_ANDROID_GAME_ID", run.log());
		}
	}

	[Fact]
	public void helpOpensTheTutorialEvenWhenItWasPlayed()
	{
		using (var run = new Run((PLAYED_TUTORIAL, 1))) {
			Assert.Contains("== Scene 4: Tutorial ==", run.run("tap HelpBt"));
		}
	}

	[Fact]
	public void rateOpensTheStoreAddress()
	{
		using (var run = new Run()) {
			run.log();
			run.run("tap rateBt");
			Assert.Contains("OpenURL: market://details?id=", run.log());
		}
	}

	[Fact]
	public void musicToggleStopsTheOneBackgroundMusicAndSurvivesANewStart()
	{
		using (var run = new Run()) {
			Assert.Contains("Sound: music", run.log());
			run.run("tap HelpBt", "tap homeBt");
			// Coming back to the menu must not start the music a second time.
			Assert.DoesNotContain("Sound: music", run.log());
			Assert.Contains("musicBt [musicOff]", run.run("tap musicBt"));
			Assert.Contains("Sound stopped: music", run.log());
			run.start();
			Assert.Contains("musicBt [musicOff]", run.screen);
			Assert.DoesNotContain("Sound: music", run.log());
		}
	}

	[Fact]
	public void soundOffSilencesClicksInEveryScene()
	{
		using (var run = new Run((PLAYED_TUTORIAL, 1))) {
			Assert.Contains("soundBt [soundOff]", run.run("tap soundBt"));
			run.log();
			run.run("tap rateBt", "tap playBt", "tap pack5x5", "back", "tap backBt");
			Assert.DoesNotContain("Sound: click", run.log());
		}
	}

	[Fact]
	public void inviteTellsHowManyFriendsWereInvitedOrThatItWasCancelled()
	{
		// The saved FB value 13 is one of the three friends offered, and only 11 and 12 are
		// reported, so a friend already saved is not invited again.
		using (var run = new Run(("com.pipes.connects.FB", "13"))) {
			Environment.SetEnvironmentVariable(FB.FRIENDS_SETTING, "11,12,13");
			run.log();
			Assert.Contains("alertText \"2 friends invited!\"", run.run("tap fbInviteBt"));
			// Components are given over 255: green text for a sent invite here, and red further
			// down for a cancelled one.
			Assert.Equal(new Color(0, 173f / 255f, 80f / 255f, 1), colorOf("alertText"));
			string log = run.log();
			Assert.Contains("FB: login (public_profile,email)", log);
			Assert.Contains("-> [11, 12]", log);
			// The game is reported hidden while the login runs and shown again after it.
			Assert.Contains("Is game showing? False\nFB: login (public_profile,email)\nIs game showing? True", log);
			Assert.DoesNotContain("alertDialog", run.run("tap alertCloseBt"));

			Environment.SetEnvironmentVariable(FB.FRIENDS_SETTING, null);
			Assert.Contains("alertText \"Facebook invite\\ncancelled!\"", run.run("tap fbInviteBt"));
			Assert.Equal(new Color(1, 75f / 255f, 75f / 255f, 1), colorOf("alertText"));
			Assert.DoesNotContain("FB: login", run.log());
			// With the alert up, back only closes it; the quit checked in escapeWithNoAlertQuits
			// does not happen.
			Assert.DoesNotContain("alertDialog", run.run("back"));
			Assert.DoesNotContain("Application.Quit", run.log());
		}
	}

	[Fact]
	public void shareSignsInAndPostsTheStoreLinkToTheFeed()
	{
		using (var run = new Run()) {
			run.log();
			run.run("tap fbShareBt");
			string[] log = run.log().Split('\n');
			Assert.Contains("FB: login (public_profile,email)", log);
			// Exactly one line must be a feed post that starts with the store address and splits
			// into four parts at a spaced bar.
			Assert.Single(log, l => l.StartsWith("FB: feed post https://play.google.com/store/apps/details?id=") && l.Split(" | ").Length == 4);
		}
	}

	[Fact]
	public void escapeWithNoAlertQuits()
	{
		using (var run = new Run()) {
			run.log();
			run.run("back");
			Assert.Contains("Application.Quit", run.log());
		}
	}

	[Fact]
	public void settingsSavedComeBackAtANewStart()
	{
		using (var run = new Run()) {
			Settings.sound = Settings.music = false;
			Settings.playedTutorial = true;
			Settings.userRated = Settings.USER_RATE_LATER;
			Settings.fbList.AddRange(new[] { "21", "22" });
			DateTime expire = new DateTime(2027, 1, 2, 3, 4, 5, DateTimeKind.Utc);
			Settings.expire_at = expire;
			Settings.fbFriendsRetain = 3;
			Settings.saveSoundSettings();
			Settings.saveMusicSettings();
			Settings.savePlayedTutorialSettings();
			Settings.saveUserRatedSettings();
			Settings.SaveFbList();
			Settings.SaveExpire();
			Settings.SaveFbFriendRetain();

			run.start();
			Assert.False(Settings.sound);
			Assert.False(Settings.music);
			Assert.True(Settings.playedTutorial);
			Assert.Equal(Settings.USER_RATE_LATER, Settings.userRated);
			Assert.Equal(new[] { "21", "22" }, Settings.fbList);
			Assert.Equal(expire, Settings.expire_at);
			// The Kind is checked too, so a save and load that turned the UTC time into local time
			// would fail here.
			Assert.Equal(DateTimeKind.Utc, Settings.expire_at.Kind);
			Assert.Equal(3, Settings.fbFriendsRetain);
		}
	}
}

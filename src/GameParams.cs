using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;



/// <summary>
/// Persists per-size level progress (board sizes 5 to 9) in PlayerPrefs and mirrors it in static
/// fields that the rest of the game reads directly.
/// </summary>
[Serializable]
public class GameParams
{
	/// <summary>
	/// PlayerPrefs key of the current 5x5 level.
	/// </summary>
	private static String CURR_5_STR = "com.pipes.connects.curr_5_str";

	/// <summary>
	/// PlayerPrefs key of the current 6x6 level.
	/// </summary>
	private static String CURR_6_STR = "com.pipes.connects.curr_6_str";

	/// <summary>
	/// PlayerPrefs key of the current 7x7 level.
	/// </summary>
	private static String CURR_7_STR = "com.pipes.connects.curr_7_str";

	/// <summary>
	/// PlayerPrefs key of the current 8x8 level.
	/// </summary>
	private static String CURR_8_STR = "com.pipes.connects.curr_8_str";

	/// <summary>
	/// PlayerPrefs key of the current 9x9 level.
	/// </summary>
	private static String CURR_9_STR = "com.pipes.connects.curr_9_str";

	/// <summary>
	/// PlayerPrefs key of the furthest 5x5 level reached.
	/// </summary>
	private static String PASSED_5_STR = "com.pipes.connects.passed_5_str";

	/// <summary>
	/// PlayerPrefs key of the furthest 6x6 level reached.
	/// </summary>
	private static String PASSED_6_STR = "com.pipes.connects.passed_6_str";

	/// <summary>
	/// PlayerPrefs key of the furthest 7x7 level reached.
	/// </summary>
	private static String PASSED_7_STR = "com.pipes.connects.passed_7_str";

	/// <summary>
	/// PlayerPrefs key of the furthest 8x8 level reached.
	/// </summary>
	private static String PASSED_8_STR = "com.pipes.connects.passed_8_str";

	/// <summary>
	/// PlayerPrefs key of the furthest 9x9 level reached.
	/// </summary>
	private static String PASSED_9_STR = "com.pipes.connects.passed_9_str";

	/// <summary>
	/// PlayerPrefs key of the current pack.
	/// </summary>
	private static String CURR_PACK = "com.pipes.connects.curr_pack";
	/// <summary>
	/// The current level5.
	/// </summary>
	public static int currentLevel5 = 1;

	/// <summary>
	/// The passed level5.
	/// </summary>
	public static int passedLevel5 = 1;

	/// <summary>
	/// The current level6.
	/// </summary>
	public static int currentLevel6 = 1;

	/// <summary>
	/// The passed level6.
	/// </summary>
	public static int passedLevel6 = 1;

	/// <summary>
	/// The current level7.
	/// </summary>
	public static int currentLevel7 = 1;

	/// <summary>
	/// The passed level7.
	/// </summary>
	public static int passedLevel7 = 1;

	/// <summary>
	/// The current level8.
	/// </summary>
	public static int currentLevel8 = 1;

	/// <summary>
	/// The passed level8.
	/// </summary>
	public static int passedLevel8 = 1;

	/// <summary>
	/// The current level9.
	/// </summary>
	public static int currentLevel9 = 1;

	/// <summary>
	/// The passed level9.
	/// </summary>
	public static int passedLevel9 = 1;

	/// <summary>
	/// The current pack.
	/// </summary>
	public static int currentPack = 5;

	/// <summary>
	/// Gets the param from cache.
	/// </summary>
	public static void getParamFromCache()
	{
		// A missing key leaves the field at its default, so a fresh install starts every size at
		// level 1 and the pack at 5.
		if (PlayerPrefs.HasKey(CURR_5_STR)) {
			currentLevel5 = PlayerPrefs.GetInt(CURR_5_STR);
		}
		if (PlayerPrefs.HasKey(CURR_6_STR)) {
			currentLevel6 = PlayerPrefs.GetInt(CURR_6_STR);
		}
		if (PlayerPrefs.HasKey(CURR_7_STR)) {
			currentLevel7 = PlayerPrefs.GetInt(CURR_7_STR);
		}
		if (PlayerPrefs.HasKey(CURR_8_STR)) {
			currentLevel8 = PlayerPrefs.GetInt(CURR_8_STR);
		}
		if (PlayerPrefs.HasKey(CURR_9_STR)) {
			currentLevel9 = PlayerPrefs.GetInt(CURR_9_STR);
		}
		if (PlayerPrefs.HasKey(PASSED_5_STR)) {
			passedLevel5 = PlayerPrefs.GetInt(PASSED_5_STR);
		}
		if (PlayerPrefs.HasKey(PASSED_6_STR)) {
			passedLevel6 = PlayerPrefs.GetInt(PASSED_6_STR);
		}
		if (PlayerPrefs.HasKey(PASSED_7_STR)) {
			passedLevel7 = PlayerPrefs.GetInt(PASSED_7_STR);
		}
		if (PlayerPrefs.HasKey(PASSED_8_STR)) {
			passedLevel8 = PlayerPrefs.GetInt(PASSED_8_STR);
		}
		if (PlayerPrefs.HasKey(PASSED_9_STR)) {
			passedLevel9 = PlayerPrefs.GetInt(PASSED_9_STR);
		}
		if (PlayerPrefs.HasKey(CURR_PACK)) {
			currentPack = PlayerPrefs.GetInt(CURR_PACK);
		}
	}

	/// <summary>
	/// Gets the pack info.
	/// </summary>
	/// <returns>The pack info.</returns>
	/// <param name="pack">Pack.</param>
	public static int[] getPackInfo(int pack)
	{
		// Any pack other than 6 to 9 falls back to the 5x5 list and counters, so this never
		// returns null.
		List<string> gameStrs = GameFactory.gameStrings5x5;
		int currentLevel = currentLevel5;
		int passedLevel = passedLevel5;
		if (pack == 6) {
			gameStrs = GameFactory.gameStrings6x6;
			currentLevel = currentLevel6;
			passedLevel = passedLevel6;
		}
		else if (pack == 7) {
			gameStrs = GameFactory.gameStrings7x7;
			currentLevel = currentLevel7;
			passedLevel = passedLevel7;
		}
		else if (pack == 8) {
			gameStrs = GameFactory.gameStrings8x8;
			currentLevel = currentLevel8;
			passedLevel = passedLevel8;
		}
		else if (pack == 9) {
			gameStrs = GameFactory.gameStrings9x9;
			currentLevel = currentLevel9;
			passedLevel = passedLevel9;
		}
		// Returns { current, passed, Count - 1 }; with 102 strings the third value is 101.
		return new int[3] { currentLevel, passedLevel, gameStrs.Count - 1 };
	}

	/// <summary>
	/// Builds the game model of the current level of the current pack.
	/// </summary>
	/// <returns>The game model.</returns>
	public static GameModel currentGameModel()
	{
		// Same fallback as getPackInfo: an unknown pack reads the 5x5 level but still passes the
		// unknown pack number on.
		int currLevel = currentLevel5;
		if (currentPack == 6) {
			currLevel = currentLevel6;
		}
		else if (currentPack == 7) {
			currLevel = currentLevel7;
		}
		else if (currentPack == 8) {
			currLevel = currentLevel8;
		}
		else if (currentPack == 9) {
			currLevel = currentLevel9;
		}
		return GameFactory.getGameModelByLevel(currLevel, currentPack);
	}

	/// <summary>
	/// Moves the current pack on to its next level.
	/// </summary>
	public static void nextLevel()
	{
		// Each branch advances the level, wraps it, raises the furthest level if needed, then
		// writes both keys. An unknown pack writes nothing.
		if (currentPack == 5) {
			currentLevel5 ++;
			// Going past the last level, Count - 1, wraps back to 1, so current stays within
			// 1..Count-1.
			if (currentLevel5 > GameFactory.gameStrings5x5.Count - 1) {
				currentLevel5 = 1;
			}
			// The furthest level only ever grows; wrapping to 1 leaves it untouched.
			if (passedLevel5 < currentLevel5) {
				passedLevel5 = currentLevel5;
			}

			PlayerPrefs.SetInt(CURR_5_STR, currentLevel5);
			PlayerPrefs.SetInt(PASSED_5_STR, passedLevel5);
		}
		else if (currentPack == 6) {
			currentLevel6 ++;
			if (currentLevel6 > GameFactory.gameStrings6x6.Count - 1) {
				currentLevel6 = 1;
			}
			if (passedLevel6 < currentLevel6) {
				passedLevel6 = currentLevel6;
			}

			PlayerPrefs.SetInt(CURR_6_STR, currentLevel6);
			PlayerPrefs.SetInt(PASSED_6_STR, passedLevel6);
		}
		else if (currentPack == 7) {
			currentLevel7 ++;
			if (currentLevel7 > GameFactory.gameStrings7x7.Count - 1) {
				currentLevel7 = 1;
			}
			if (passedLevel7 < currentLevel7) {
				passedLevel7 = currentLevel7;
			}

			PlayerPrefs.SetInt(CURR_7_STR, currentLevel7);
			PlayerPrefs.SetInt(PASSED_7_STR, passedLevel7);
		}
		else if (currentPack == 8) {
			currentLevel8 ++;
			if (currentLevel8 > GameFactory.gameStrings8x8.Count - 1) {
				currentLevel8 = 1;
			}
			if (passedLevel8 < currentLevel8) {
				passedLevel8 = currentLevel8;
			}

			PlayerPrefs.SetInt(CURR_8_STR, currentLevel8);
			PlayerPrefs.SetInt(PASSED_8_STR, passedLevel8);
		}
		else if (currentPack == 9) {
			currentLevel9 ++;
			if (currentLevel9 > GameFactory.gameStrings9x9.Count - 1) {
				currentLevel9 = 1;
			}
			if (passedLevel9 < currentLevel9) {
				passedLevel9 = currentLevel9;
			}

			PlayerPrefs.SetInt(CURR_9_STR, currentLevel9);
			PlayerPrefs.SetInt(PASSED_9_STR, passedLevel9);
		}
		// Flushes to disk here so progress survives the app being killed right after a level.
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Sets the current pack.
	/// </summary>
	/// <param name="pack">Pack.</param>
	public static void setCurrentPack(int pack)
	{
		// The pack is saved at once so the next launch reopens the same size.
		currentPack = pack;
		PlayerPrefs.SetInt(CURR_PACK, currentPack);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Sets the current level.
	/// </summary>
	/// <param name="level">Level.</param>
	public static void setCurrentLevel(int level)
	{
		// Uses the same wrap and furthest-level rules as nextLevel, applied to a chosen level
		// instead of an increment.
		if (currentPack == 5) {
			currentLevel5 = level;
			// A chosen level past the last one, Count - 1, is replaced by 1 rather than clamped to
			// the last level.
			if (currentLevel5 > GameFactory.gameStrings5x5.Count - 1) {
				currentLevel5 = 1;
			}
			if (passedLevel5 < currentLevel5) {
				passedLevel5 = currentLevel5;
			}
			
			PlayerPrefs.SetInt(CURR_5_STR, currentLevel5);
			PlayerPrefs.SetInt(PASSED_5_STR, passedLevel5);
		}
		else if (currentPack == 6) {
			currentLevel6 = level;
			if (currentLevel6 > GameFactory.gameStrings6x6.Count - 1) {
				currentLevel6 = 1;
			}
			if (passedLevel6 < currentLevel6) {
				passedLevel6 = currentLevel6;
			}
			
			PlayerPrefs.SetInt(CURR_6_STR, currentLevel6);
			PlayerPrefs.SetInt(PASSED_6_STR, passedLevel6);
		}
		else if (currentPack == 7) {
			currentLevel7 = level;
			if (currentLevel7 > GameFactory.gameStrings7x7.Count - 1) {
				currentLevel7 = 1;
			}
			if (passedLevel7 < currentLevel7) {
				passedLevel7 = currentLevel7;
			}
			
			PlayerPrefs.SetInt(CURR_7_STR, currentLevel7);
			PlayerPrefs.SetInt(PASSED_7_STR, passedLevel7);
		}
		else if (currentPack == 8) {
			currentLevel8 = level;
			if (currentLevel8 > GameFactory.gameStrings8x8.Count - 1) {
				currentLevel8 = 1;
			}
			if (passedLevel8 < currentLevel8) {
				passedLevel8 = currentLevel8;
			}
			
			PlayerPrefs.SetInt(CURR_8_STR, currentLevel8);
			PlayerPrefs.SetInt(PASSED_8_STR, passedLevel8);
		}
		else if (currentPack == 9) {
			currentLevel9 = level;
			if (currentLevel9 > GameFactory.gameStrings9x9.Count - 1) {
				currentLevel9 = 1;
			}
			if (passedLevel9 < currentLevel9) {
				passedLevel9 = currentLevel9;
			}
			
			PlayerPrefs.SetInt(CURR_9_STR, currentLevel9);
			PlayerPrefs.SetInt(PASSED_9_STR, passedLevel9);
		}
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Sums the furthest levels of all packs.
	/// </summary>
	/// <returns>The total of the passed levels.</returns>
	public static int TotalPassedLevel()
	{
		// Each counter starts at 1, so a fresh install reports 5, not 0.
		return passedLevel5 + passedLevel6 + passedLevel7 + passedLevel8 + passedLevel9;
	}
}

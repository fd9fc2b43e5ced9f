/*
 * Holds the level strings for each board size in static lists loaded once by init, and turns one
 * comma-separated level string into a GameModel whose tiles fill the grid row by row.
 * getGameModelByLevel picks the list by pack and parses the entry at that level index.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GameFactory
{
	public static List<string> gameStrings5x5;
	public static List<string> gameStrings6x6;
	public static List<string> gameStrings7x7;
	public static List<string> gameStrings8x8;
	public static List<string> gameStrings9x9;

    public static void init(TextAsset x5, TextAsset x6, TextAsset x7, TextAsset x8, TextAsset x9)
    {
        gameStrings5x5 = initFromTextAsset(x5);
        gameStrings6x6 = initFromTextAsset(x6);
        gameStrings7x7 = initFromTextAsset(x7);
        gameStrings8x8 = initFromTextAsset(x8);
        gameStrings9x9 = initFromTextAsset(x9);
    }

	public static GameModel getGameModelByLevel(int level, int pack)
	{
		List<string> gameStrings;
		if ( pack == 5)
		{
			gameStrings = gameStrings5x5;
		}
		else if ( pack == 6)
		{
			gameStrings = gameStrings6x6;
		}
		else if ( pack == 7 )
		{
			gameStrings = gameStrings7x7;
		}
		else if ( pack == 8)
		{
			gameStrings = gameStrings8x8;
		} else if ( pack == 9)
        {
			gameStrings = gameStrings9x9;
        } else {
			// Any pack other than 6 to 9 falls back to the 5x5 list.
			gameStrings = gameStrings5x5;
		}
		return initGameModelFromString( gameStrings[level] );
	}

	public static GameModel initGameModelFromString(string str)
	{
		// The first two numbers are rows and columns. Null is returned for fewer than two fields
		// or for any field that is not an integer.
		string[] strs = str.Trim().Split(new char[] {','});
		if (strs.Length < 2)
			return null;
		bool status = true;
		int[] xs = new int[strs.Length];
		for (int i = 0; i < strs.Length; i++)
		{
			bool canParseToInt = int.TryParse(strs[i].Trim(), out xs[i]);
			if (!canParseToInt)
				status = false;
		}
		if (!status)
			return null;
		GameModel gameModel = new GameModel(xs[0], xs[1]);
		TileModel[,] tileModels = new TileModel[xs[0], xs[1]];
		int row = 0, col = 0;
		for (int i = 2; i < xs.Length; i++)
		{
			// Each tile number packs three values; 1203 gives direction 3, status 0 and type 12.
			int dir = xs[i] % 10;
			int stat = xs[i] % 100 / 10;
			int type = xs[i] / 100;
			TileModel tileModel = new TileModel(type, dir, stat);
			tileModel.i = row;
			tileModel.j = col;
			tileModels[row, col] = tileModel;
			// Fills row-major, wrapping to the next row after column xs[1] - 1.
			if (col == xs[1] - 1)
			{
				col = 0;
				row += 1;
			}
			else
			{
				col += 1;
			}
		}
		gameModel.tileModels = tileModels;
		return gameModel;
	}

	public static List<string> initFromTextAsset(TextAsset ta)
	{
        List<string> gameStrings = new List<string>();
        char[] seperators = {' ', '\t', '\n'};
        // Tokens are split on spaces, tabs and newlines. The first must be an integer or an empty
        // list is returned; it is kept at index 0, so level strings start at index 1.
        string[] gameStringArr = ta.text.Trim().Split(seperators);
        int numLevel = 0;
        bool canParseToInt = int.TryParse(gameStringArr[0].Trim(), out numLevel);
        if (!canParseToInt)
        {
            return gameStrings;
        }
        foreach (var gameString in gameStringArr)
        {
            gameStrings.Add(gameString);
        }
        return gameStrings;
	}
}

/*
 * Checks tile and level rules without starting the Player: the sides each tile type opens in each
 * direction, how many rotations bring it back, and how level strings and level files are parsed.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RulesTests
{
	// Openings as letters: R (column + 1), D (row - 1), L (column - 1), U (row + 1).
	private static string openings(TileModel t)
	{
		return string.Concat(t.connectTo().Select(n => n.j > t.j ? 'R' : n.i < t.i ? 'D' : n.j < t.j ? 'L' : 'U').OrderBy(c => c));
	}

	[Theory]
	[InlineData(0, ",,,", 1)]
	[InlineData(1, "R,D,L,U", 4)]
	[InlineData(10, "R,D,L,U", 4)]
	[InlineData(2, "LR,DU,,", 2)]
	[InlineData(6, "LR,DU,,", 2)]
	[InlineData(3, "DR,DL,LU,RU", 4)]
	[InlineData(7, "DR,DL,LU,RU", 4)]
	[InlineData(4, "DRU,DLR,DLU,LRU", 4)]
	[InlineData(8, "DRU,DLR,DLU,LRU", 4)]
	[InlineData(5, "DLRU,DLRU,DLRU,DLRU", 1)]
	[InlineData(9, "DLRU,DLRU,DLRU,DLRU", 1)]
	public void eachShapeOpensByDirectionAndTurnsThroughItsPeriod(int type, string byDirection, int period)
	{
		string[] expected = byDirection.Split(',');
		for (int d = 0; d < 4; d++) {
			Assert.Equal(expected[d], openings(new TileModel(type, d, 0) { i = 2, j = 2 }));
		}
		var tile = new TileModel(type, 0, 0);
		tile.rotate();
		// With period 1 a rotate leaves direction at 0; otherwise it steps to 1, and period
		// rotations in all bring it back to 0.
		Assert.Equal(period > 1 ? 1 : 0, tile.direction);
		for (int k = 1; k < period; k++) tile.rotate();
		Assert.Equal(0, tile.direction);
	}

	[Fact]
	public void levelStringGivesRowsColumnsAndEachTileOrNullOnABadEntry()
	{
		GameModel model = GameFactory.initGameModelFromString("2,3,111,620,1013,0,701,932\n");
		Assert.Equal(2, model.row);
		Assert.Equal(3, model.col);
		string tiles = string.Join(" ", model.tileModels.Cast<TileModel>().Select(t => t.toString()));
		// Each code splits as type * 100 + middle digit * 10 + direction, so 1013 gives type 10, 1
		// and direction 3, printed after row 0 and column 2.
		Assert.Equal("(0,0,1,1,1) (0,1,6,0,2) (0,2,10,3,1) (1,0,0,0,0) (1,1,7,1,0) (1,2,9,2,3)", tiles);

		Assert.Null(GameFactory.initGameModelFromString("2,2,100,x,0,0"));
	}

	[Fact]
	public void levelFileKeepsEveryTokenOrNoneWhenTheCountIsNotANumber()
	{
		// Tokens split on both spaces and line breaks, and the leading count stays in the result
		// as its first entry.
		Assert.Equal(new[] { "2", "5,5,1", "5,5,2" }, GameFactory.initFromTextAsset(new TextAsset("2\n5,5,1 5,5,2\n")));
		Assert.Empty(GameFactory.initFromTextAsset(new TextAsset("two\n5,5,1\n")));
	}
}

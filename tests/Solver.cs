using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Finds the taps that solve a level: each tile turned so that every opening meets its
/// neighbour's and the water from the source reaches every target.
/// </summary>
public static class Solver
{
	/// <summary>
	/// The number of taps for each tile, in row order.
	/// </summary>
	public static int[] taps(string level)
	{
		GameModel model = GameFactory.initGameModelFromString(level);
		TileModel[] tiles = model.tileModels.Cast<TileModel>().ToArray();
		int[] start = tiles.Select(t => t.direction).ToArray();
		Xunit.Assert.True(search(model, tiles, 0), "no solution");
		return tiles.Select((t, k) => {
			var turned = new TileModel(t.type, start[k], 0);
			int n = 0;
			for (; turned.direction != t.direction; n++) turned.rotate();
			return n;
		}).ToArray();
	}

	private static bool opensTo(TileModel a, int i, int j)
	{
		return a.connectTo().Any(n => n.i == i && n.j == j);
	}

	private static bool search(GameModel m, TileModel[] tiles, int k)
	{
		if (k == tiles.Length) return reachesEveryTarget(m);
		TileModel t = tiles[k];
		for (int r = 0; r < 4; r++, t.rotate()) {
			bool fits = t.connectTo().All(n => n.i >= 0 && n.j >= 0 && n.i < m.row && n.j < m.col)
				&& (t.j == 0 || opensTo(t, t.i, t.j - 1) == opensTo(m.tileModels[t.i, t.j - 1], t.i, t.j))
				&& (t.i == 0 || opensTo(t, t.i - 1, t.j) == opensTo(m.tileModels[t.i - 1, t.j], t.i, t.j));
			if (fits && search(m, tiles, k + 1)) return true;
		}
		return false;
	}

	private static bool reachesEveryTarget(GameModel m)
	{
		var reached = new HashSet<TileModel>(m.tileModels.Cast<TileModel>().Where(t => t.type >= 1 && t.type <= 5));
		var queue = new Queue<TileModel>(reached);
		while (queue.Count > 0) {
			TileModel t = queue.Dequeue();
			foreach (Node n in t.connectTo()) {
				TileModel next = m.tileModels[n.i, n.j];
				if (opensTo(next, t.i, t.j) && reached.Add(next)) queue.Enqueue(next);
			}
		}
		return m.tileModels.Cast<TileModel>().All(t => t.type != 10 || reached.Contains(t));
	}
}

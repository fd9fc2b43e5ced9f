/*
 * Holds a board's row and column counts and its grid of TileModels, which GameFactory assigns
 * after construction.
 */
using UnityEngine;

[System.Serializable]
public class GameModel  {
    private int _row;
	private int _col;
	private TileModel[,] _tileModels;

	public GameModel(int row, int col)
	{
		_row = row;
		_col = col;
	}

	public int row {
		get {
			return _row;
		}
		set {
			_row = value;
		}
	}
	
	public int col {
		get {
			return _col;
		}
		set {
			_col = value;
		}
	}
	
	public TileModel[,] tileModels {
		get {
			return _tileModels;
		}
		set {
			_tileModels = value;
		}
	}

	/// <summary>
	/// Renders a size line, then one line per row of tile strings, each followed by a space.
	/// </summary>
	public string toString()
	{
		string str = string.Empty;
		str += _row + " " + _col + '\n';
		for (var i = 0; i < _row; i++)
		{
			var row = string.Empty;
			for (var j = 0; j < _col; j++)
			{
				row += _tileModels[i, j].toString() + " ";
			}
			row += '\n';
			str += row;
		}
		return str;
	}
}

/*
 * Keeps a tile's type, direction, status and grid cell, and encodes each type's openings:
 * connectTo maps type and direction to the neighbouring cells the tile faces, and rotate steps
 * direction modulo the number of distinct orientations that type has in connectTo.
 */
using System;

[Serializable]
public class TileModel
{
	private int _type;
	private int _direction;
	private int _status;
	private int _i;
	private int _j;

	public TileModel (int type, int direction, int status)
	{
		_type = type;
		_direction = direction;
		_status = status;
		// Position starts at (0,0), so i and j must be set before connectTo gives real neighbours.
		_i = _j = 0;
	}
	
	public int type
	{
		get {
			return _type;
		}
		
		set {
			_type = value;
		}
	}
	
	public int direction
	{
		get {
			return _direction;
		}
		
		set {
			_direction = value;
		}
	}
	
	public int i
	{
		get {
			return _i;
		}
		
		set {
			_i = value;
		}
	}
	
	public int j
	{
		get {
			return _j;
		}
		
		set {
			_j = value;
		}
	}
	
	public int status
	{
		get {
			return _status;
		}
		
		set {
			_status = value;
		}
	}
	
    /// <summary>
    /// Each opening is a cell one step from (i, j); for one-opening types direction 0 faces (i,
    /// j+1) and direction 1 faces (i-1, j). Type 0 and any unmatched type or direction yield an
    /// empty array.
    /// </summary>
    public Node[] connectTo()
    {
		if(this._type == 0)
		{
			return new Node[0];
		}
		
		if(this._type == 1 || this._type == 10)
		{
			switch (_direction) {
			case 0:
				return new Node[1]{new Node(_i, _j+1)};
			case 1:
				return new Node[1]{new Node(_i-1, _j)};
			case 2:
				return new Node[1]{new Node(_i, _j-1)};
			case 3:
				return new Node[1]{new Node(_i+1, _j)};
			}		
		}
		
		// Straight types only define directions 0 and 1; directions 2 or 3 fall through to the
		// empty result.
		if(this._type == 2 || this._type == 6)
		{
			switch (_direction) {
			case 0:
				return new Node[2]{new Node(_i, _j+1), new Node(_i, _j-1)};
			case 1:
				return new Node[2]{new Node(_i+1, _j), new Node(_i-1, _j)};
			}		
		}
		
		if(this._type == 3 || this._type == 7)
		{
			switch (_direction) {
			case 0:
				return new Node[2]{new Node(_i, _j+1), new Node(_i-1, _j)};
			case 1:
				return new Node[2]{new Node(_i, _j-1), new Node(_i-1, _j)};
			case 2:
				return new Node[2]{new Node(_i, _j-1), new Node(_i+1, _j)};
			case 3:
				return new Node[2]{new Node(_i, _j+1), new Node(_i+1, _j)};
			}		
		}
		
		if(this._type == 4 || this._type == 8)
		{
			switch (_direction) {
			case 0:
				return new Node[3]{new Node(_i, _j+1), new Node(_i+1, _j), new Node(_i-1, _j)};
			case 1:
				return new Node[3]{new Node(_i, _j+1), new Node(_i, _j-1), new Node(_i-1, _j)};
			case 2:
				return new Node[3]{new Node(_i, _j-1), new Node(_i+1, _j), new Node(_i-1, _j)};
			case 3:
				return new Node[3]{new Node(_i, _j+1), new Node(_i, _j-1), new Node(_i+1, _j)};
			}		
		}
		
		// Types 5 and 9 open on all four sides whatever the direction.
		if(this._type == 5 || this._type == 9)
		{
			return new Node[4]{new Node(_i, _j+1), new Node(_i, _j-1), new Node(_i+1, _j), new Node(_i-1, _j)};
		}
		
		return new Node[0];
		
    }
	
	/// <summary>
	/// Adds one and wraps to 0 at th, e.g. next(3, 4) returns 0.
	/// </summary>
	private int next(int value, int th)
	{
		int x = value + 1;
		if(x >= th)
		{
			x = 0;
		}
		return x;		
	}
	
	// Turns the tile one step.
	public void rotate()
	{
		// Moduli match connectTo: straight types 2 and 6 cycle two directions, while types 0, 5
		// and 9 never change.
		switch (this._type) {
			case 0:
				break;
			case 1:
			case 3:
			case 4:
			case 7:
			case 8:
			case 10:
				this._direction = next(this._direction,4);
				break;
			case 2:
			case 6:
				this._direction = next(this._direction,2);
				break;
			case 5:
			case 9:
				break;
		}
	}
	
	public string toString()
	{
		return "(" + this._i + "," + this._j + "," + this._type + "," + this._direction + "," + this._status + ")";
	}
}

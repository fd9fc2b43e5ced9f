/*
 * Unity component showing one TileModel: rotate changes only the model, so updateSprite must
 * follow to pick the off or on sprite from tiles, indexed by the model's type, and turn the object
 * 90 degrees per direction step.
 */
using UnityEngine;

public class TileController : MonoBehaviour
{
	private TileModel _tileModel;
	public Tile[] tiles;
	
	// Use this for initialization
	void Start ()
	{		
	}
	// Update is called once per frame
	void Update ()
	{	
	}
	
	public TileModel tileModel
	{
		get {
			return _tileModel;
		}
		
		set {
			_tileModel = value;
		}
	}
	
	public void rotate()
	{
		_tileModel.rotate();
	}
	
	private static int[] TYPE_ROTATES = {6, 7, 8};
	
	public void updateSprite()
	{
		Tile tile = tiles[_tileModel.type];
		
		Sprite sprite;
		
		if(_tileModel.status == 0)
		{
			sprite = tile.offSprite;
		}
		else
		{
			sprite = tile.onSprite;
		}
		
		GetComponent<SpriteRenderer>().sprite = sprite;
		transform.localRotation = Quaternion.AngleAxis(-90 * _tileModel.direction, Vector3.forward);
	}
}

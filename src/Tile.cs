/*
 * Serializable sprite pair for one tile type, chosen by off or on status.
 */
using UnityEngine;
using System;

[Serializable]
public class Tile {
	public Sprite offSprite;
	public Sprite onSprite;
}

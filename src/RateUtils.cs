using System;
using UnityEngine;

[Serializable]
public class RateUtils
{
	/// <summary>
	/// URL for open all games.
	/// </summary>
	const string OtherGamesUrl = "market://search?q=pub:XXX";

	/// <summary>
	/// URL for rate game.
	/// </summary>
	const string RateUrl = "market://details?id=com.alratec.magicpipes";

	/// <summary>
	/// Rate this instance.
	/// </summary>
	public static void Rate()
	{
		// Opens the store listing so the player can rate the game.
		Application.OpenURL(RateUrl);
	}
	
	/// <summary>
	/// Other games.
	/// </summary>
	public static void OtherGames()
	{
		Application.OpenURL(OtherGamesUrl);
	}
}

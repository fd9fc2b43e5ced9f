using UnityEngine;

/// <summary>
/// Shows one level button as a number, greyed out or marked current, chosen by swapping its sprite
/// and text colour.
/// </summary>
public class LevelButtonController : MonoBehaviour {

	public GameObject text;
	public Sprite currentBtSpr;
	public Sprite disableBtSpr;
	
	/// <summary>
	/// Dark grey (39/255 per channel) for locked levels.
	/// </summary>
	private static Color DISABLE_TEXT_COLOR = new Color (39f/255f, 39f/255f, 39f/255f);
	private static Color CURRENT_TEXT_COLOR = Color.white;
	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Sets the text.
	/// </summary>
	/// <param name="num">Number.</param>
	public void setText(int num) {
		text.GetComponent<TextMesh> ().text = "" + num;
	}
	
	/// <summary>
	/// Shows the button as locked.
	/// </summary>
	public void setDisable() {
		GetComponent<SpriteRenderer> ().sprite = disableBtSpr;
		text.GetComponent<TextMesh> ().color = DISABLE_TEXT_COLOR;
		// Turns the collider off so 2D raycasts stop hitting the button. setCurrentLevel does not
		// turn it back on.
		collider2D.enabled = false;
	}
	
	/// <summary>
	/// Marks the button as the current level.
	/// </summary>
	public void setCurrentLevel() {
		GetComponent<SpriteRenderer> ().sprite = currentBtSpr;
		text.GetComponent<TextMesh> ().color = CURRENT_TEXT_COLOR;
	}
}

using UnityEngine;

/// <summary>
/// Keeps one background music object alive across scene loads and matches playback to
/// Settings.music.
/// </summary>
public class MusicSingleton : MonoBehaviour {

	/// <summary>
	/// The instance.
	/// </summary>
	private static MusicSingleton instance = null;

	/// <summary>
	/// Gets the instance.
	/// </summary>
	/// <value>The instance.</value>
	public static MusicSingleton Instance {
		// Null until the first instance has run Awake.
		get {
			return instance;
		}
	}

	/// <summary>
	/// The bgmusic.
	/// </summary>
	private AudioSource bgmusic;

	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake ()
	{
		// A copy arriving with a later scene destroys itself before DontDestroyOnLoad, so the
		// first instance keeps playing.
		if (instance != null && instance != this) {
			Destroy (this.gameObject);
			return;
		} else {
			instance = this;
		}
		DontDestroyOnLoad (this.gameObject);
	}


	// Use this for initialization
	void Start () {
		bgmusic = GetComponent<AudioSource> ();
	}
	
	// Update is called once per frame
	void Update () {
		// Checked every frame, so a music toggle made anywhere takes effect without a direct call
		// here.
		if (Settings.music != bgmusic.isPlaying) {
			if (Settings.music) {
				bgmusic.Play();
			} else {
				bgmusic.Stop();
			}
		}
	}
}

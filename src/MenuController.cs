using UnityEngine;
using UnityEngine.Advertisements;
using System.Collections.Generic;


public class MenuController : MonoBehaviour {

	public TextAsset x5;
	public TextAsset x6;
	public TextAsset x7;
	public TextAsset x8;
	public TextAsset x9;

	public GameObject playBt;
	public GameObject HelpBt;
	public GameObject rateBt;
	public GameObject musicBt;
	public GameObject soundBt;
	public GameObject fbShareBt;
	public GameObject fbInviteBt;
	public GameObject levelText;
	public GameObject passedText;
	public GameObject packText;

	public Sprite soundOn;
	public Sprite soundOff;
	public Sprite musicOn;
	public Sprite musicOff;

	private Vector3 playScl;
	private Vector3 helpScl;
	private Vector3 rateScl;

	private Vector3 musicScl;
	private Vector3 soundScl;
	private Vector3 fbShareScl;
	private Vector3 fbInviteScl;

	private GameObject selectedObj;
	private AudioSource btClick;

	/// <summary>
	/// The enable test mode.
	/// </summary>
	private bool enableTestMode = false;

	/// <summary>
	/// Alerts.
	/// </summary>
	public GameObject alertDialog;
	public GameObject alertCloseBt;
	public GameObject alertText;
	private Vector3 alertCloseScl;

	/// <summary>
	/// The include feed properties.
	/// </summary>
	public bool IncludeFeedProperties = false;

	/// <summary>
	/// The Android game identifier.
	/// </summary>
	private string androidGameId = "YOUR_ANDROID_GAME_ID";

	/// <summary>
	/// The IOS game identifier.
	/// </summary>
	private string iosGameId = "not yet";

	/// <summary>
	/// Sets the log response.
	/// </summary>
	/// <value>The log response.</value>
	protected string lastResponse = string.Empty;

	/// <summary>
	/// A extended method to add one more parameter that needs to be passed to the
	/// feed dialog. See the following references:
	/// https://developers.facebook.com/docs/javascript/reference/FB.ui/
	/// https://developers.facebook.com/docs/reference/dialogs/feed/
	/// </summary>
	private Dictionary<string, string[]> FeedProperties = new Dictionary<string, string[]>();
	

	void Awake() {
		AdmobUtils.showAdmobBanner ();
		if (!AdmobUtils.isInterstitialLoaded ()) {
			AdmobUtils.loadInterstitial();
		}
		if (!Settings.checkPackageName ()) {
			Application.Quit();
		}
	}

	// Use this for initialization
	void Start () {
		GameParams.getParamFromCache ();
		Settings.getSoundSettingFromCache ();
		Settings.getMusicSettingFromCache ();
		Settings.getUnlocked8x8SettingFromCache ();
		Settings.getUnlocked9x9SettingFromCache ();
		Settings.getPlayedTutorialSettingFromCache ();
		Settings.getUserRatedSettings ();
		Settings.GetFBSaveFromCache ();

		GameFactory.init (x5, x6, x7, x8, x9);

		playBt.SetActive (true);
		playScl = playBt.transform.localScale;
		helpScl = HelpBt.transform.localScale;
		rateScl = rateBt.transform.localScale;
		musicScl = musicBt.transform.localScale;
		soundScl = soundBt.transform.localScale;
		fbShareScl = fbShareBt.transform.localScale;
		fbInviteScl = fbInviteBt.transform.localScale;
		alertCloseScl = alertCloseBt.transform.localScale;
		btClick = GetComponent<AudioSource> ();

		updateLevelTexts ();
		updateSoundUI ();
		updateMusicUI ();

		InitVideoAds ();
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown (KeyCode.Escape)) {
			if (alertDialog.activeSelf) {
				onAlertCloseClick();
			} else {
				Application.Quit();
			}
		} else if (Input.GetMouseButtonDown(0)) {
			selectedObj = null;
			Vector3 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			RaycastHit2D[] hit2ds = Physics2D.RaycastAll(mousePosition, Vector2.zero);
			foreach (RaycastHit2D hit in hit2ds) {
				if (hit.collider != null) {
					GameObject touchedObj = hit.collider.gameObject;
					if (alertDialog.activeSelf) {
						if (touchedObj == alertCloseBt) {
							selectedObj = touchedObj;
							touchedObj.transform.localScale *= 1.025f;
							break;
						}
					} else {
						selectedObj = touchedObj;
						touchedObj.transform.localScale *= 1.025f;
						break;
					}
				}
			}
		} else if (Input.GetMouseButtonUp(0)) {
			playBt.transform.localScale = playScl;
			rateBt.transform.localScale = rateScl;
			musicBt.transform.localScale = musicScl;
			HelpBt.transform.localScale = helpScl;
			soundBt.transform.localScale = soundScl;
			fbInviteBt.transform.localScale = fbInviteScl;
			fbShareBt.transform.localScale = fbShareScl;
			alertCloseBt.transform.localScale = alertCloseScl;
			Vector3 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			RaycastHit2D[] hit2ds = Physics2D.RaycastAll(mousePosition, Vector2.zero);
			foreach (RaycastHit2D hit in hit2ds) {
				if (hit.collider != null) {
					if (hit.collider.gameObject == playBt && selectedObj == playBt) {
						onPlayClick();
					} else if (hit.collider.gameObject == HelpBt && selectedObj == HelpBt) {
						onHelpClick();
					} else if (hit.collider.gameObject == rateBt && selectedObj == rateBt) {
						onRateClick();
					} else if (hit.collider.gameObject == musicBt && selectedObj == musicBt) {
						onMusicClick();
					} else if (hit.collider.gameObject == soundBt && selectedObj == soundBt) {
						onSoundClick();
					} else if (hit.collider.gameObject == fbInviteBt && selectedObj == fbInviteBt) {
						onFbInviteClick();
					} else if (hit.collider.gameObject == fbShareBt && selectedObj == fbShareBt) {
						onFbShareClick();
					} else if (hit.collider.gameObject == alertCloseBt && selectedObj == alertCloseBt) {
						onAlertCloseClick();
					}
				}
			}
		}
	}
	
	private void onPlayClick() {
		Settings.playSound (btClick);
		if (Settings.playedTutorial) {
			Application.LoadLevel(Settings.PACK_SCENE);
		} else {
			Application.LoadLevel(Settings.TUTORIAL_SCENE);
		}
	}
	
	private void onHelpClick() {
		Settings.playSound (btClick);
		Application.LoadLevel(Settings.TUTORIAL_SCENE);
	}
	
	private void onRateClick() {
		Settings.playSound (btClick);
		RateUtils.Rate ();
	}
	
	private void onMusicClick() {
		Settings.playSound (btClick);
		Settings.music = !Settings.music;
		Settings.saveMusicSettings ();
		updateMusicUI ();
	}
	
	private void onSoundClick() {
		Settings.playSound (btClick);
		Settings.sound = !Settings.sound;
		Settings.saveSoundSettings ();
		updateSoundUI ();
	}
	
	private void onFbInviteClick() {
		Settings.playSound (btClick);
		if (FB.IsLoggedIn) {
			InviteFacebook();
		} else {
			if (!FB.IsInitialized) {
				CallFBInit();
			} else if (!FB.IsLoggedIn) {
				CallFBLogin();
			}
		}
	}
	
	private void onFbShareClick() {
		Settings.playSound (btClick);
		if (FB.IsLoggedIn) {
			CallFBShareFeed();
		} else {
			if (!FB.IsInitialized) {
				CallFBShareInit();
			} else if (!FB.IsLoggedIn) {
				CallFBShareLogin();
			}
		}
	}
	
	private void onAlertCloseClick() {
		Settings.playSound (btClick);
		alertDialog.SetActive (false);
	}

	/// <summary>
	/// Updates the level texts.
	/// </summary>
	private void updateLevelTexts()
	{
		int currentLevel = GameParams.currentLevel5;
		int passedLevel = GameParams.passedLevel5;
		if (GameParams.currentPack ==6) {
			currentLevel = GameParams.currentLevel6;
			passedLevel = GameParams.passedLevel6;
		}
		else if (GameParams.currentPack == 7) {
			currentLevel = GameParams.currentLevel7;
			passedLevel = GameParams.passedLevel7;
		}
		else if (GameParams.currentPack == 8) {
			currentLevel = GameParams.currentLevel8;
			passedLevel = GameParams.passedLevel8;
		}
		else if (GameParams.currentPack == 9) {
			currentLevel = GameParams.currentLevel9;
			passedLevel = GameParams.passedLevel9;
		}
		levelText.GetComponent<TextMesh> ().text = "Level: " + currentLevel;
		passedText.GetComponent<TextMesh> ().text = "Passed: " + passedLevel;
		packText.GetComponent<TextMesh> ().text = "Size: " + GameParams.currentPack + "x" + GameParams.currentPack;
	}

	/// <summary>
	/// Updates the sound UI.
	/// </summary>
	private void updateSoundUI() {
		Sprite soundSprt;
		if (Settings.sound) {
			soundSprt = soundOn;
		} else {
			soundSprt = soundOff;
		}
		soundBt.GetComponent<SpriteRenderer> ().sprite = soundSprt;
	}

	/// <summary>
	/// Updates the music UI.
	/// </summary>
	private void updateMusicUI() {
		Sprite musicSprt;
		if (Settings.music) {
			musicSprt = musicOn;
		} else {
			musicSprt = musicOff;
		}
		musicBt.GetComponent<SpriteRenderer> ().sprite = musicSprt;
	}

	/// <summary>
	/// Inits the video ads.
	/// </summary>
	private void InitVideoAds()
	{
		string gameId = null;
		#if UNITY_ANDROID
		gameId = androidGameId;
		#endif
		#if UNITY_IPHONE
		gameId = iosGameId;
		#endif
		#if UNITY_STANDALONE_WIN
		gameId = androidGameId;
		#endif
		if (string.IsNullOrEmpty(gameId))
		{
			Debug.LogError("Failed to initialize Unity Ads. Game ID is null or empty.");
		}
		else if (!Advertisement.isSupported)
		{
			Debug.LogWarning("Unable to initialize Unity Ads. Platform not supported.");
		}
		else if (Advertisement.isInitialized)
		{
			Debug.Log("Unity Ads is already initialized.");
		}
		else
		{
			Debug.Log(string.Format("Initialize Unity Ads using Game ID {0} with Test Mode {1}.", gameId, (enableTestMode == true) ? "enabled" : "disabled"));
			
			Advertisement.Initialize(gameId, enableTestMode);
		}
	}

	#region Alert
	/// <summary>
	/// Shows the alert with a failure message in red.
	/// </summary>
	/// <param name="message">Message.</param>
	private void ToastFailed(string message) {
		alertText.GetComponent<TextMesh> ().text = message;
		alertText.GetComponent<TextMesh> ().color = new Vector4 (255f/255f, 75f/255f, 75f/255f, 255f/255f);
		alertDialog.SetActive (true);
	}

	/// <summary>
	/// Shows the alert with a success message in green.
	/// </summary>
	/// <param name="message">Message.</param>
	private void ToastSuccess(string message) {
		alertText.GetComponent<TextMesh> ().text = message;
		alertText.GetComponent<TextMesh> ().color = new Vector4 (0f/255f, 173f/255f, 80f/255f, 255f/255f);
		alertDialog.SetActive (true);
	}
	#endregion //Alert

	#region Facebook
	/// <summary>
	/// Calls the FB init.
	/// </summary>
	private void CallFBInit()
	{
		FB.Init (OnInitComplete, OnHideUnity, null);
	}
	
	/// <summary>
	/// Raises the init complete event.
	/// </summary>
	private void OnInitComplete()
	{
		Debug.Log ("FB.Init completed: Is user logged in? " + FB.IsLoggedIn);
		CallFBLogin ();
		
	}
	
	/// <summary>
	/// Raises the hide unity event.
	/// </summary>
	/// <param name="isGameShown">If set to <c>true</c> is game shown.</param>
	void OnHideUnity(bool isGameShown)
	{
		Debug.Log ("Is game showing? " + isGameShown);
		if (!isGameShown) {
			// pause the game - we will need to hide
			playBt.collider2D.enabled = false;
			HelpBt.collider2D.enabled = false;
			musicBt.collider2D.enabled = false;
			soundBt.collider2D.enabled = false;
			rateBt.collider2D.enabled = false;
			fbShareBt.collider2D.enabled = false;
			fbInviteBt.collider2D.enabled = false;
		} else {
			playBt.collider2D.enabled = true;
			HelpBt.collider2D.enabled = true;
			musicBt.collider2D.enabled = true;
			soundBt.collider2D.enabled = true;
			rateBt.collider2D.enabled = true;
			fbShareBt.collider2D.enabled = true;
			fbInviteBt.collider2D.enabled = true;
			// start the game back up - we're getting focus again
		}
	}
	
	/// <summary>
	/// Calls the FB login.
	/// </summary>
	private void CallFBLogin()
	{
		FB.Login("public_profile,email", LoginCallback);
	}
	
	/// <summary>
	/// Calls the FB login for publish.
	/// </summary>
	private void CallFBLoginForPublish()
	{
		// It is generally good behavior to split asking for read and publish
		// permissions rather than ask for them all at once.
		FB.Login("publish_actions", LoginCallback);
	}
	
	/// <summary>
	/// Raises the login callback event.
	/// </summary>
	/// <param name="result">Result.</param>
	void LoginCallback(FBResult result) {
		if (result.Error != null) {
			ToastFailed("Facebook login\nfailed!");
		} else {
			if (!FB.IsLoggedIn) {
				ToastFailed("Facebook login\nfailed!");
			} else {
				lastResponse = result.Text;
				SimpleJSON.JSONNode data = ProcessDataFromServer (result.Text);
				if ( data != null) {
					bool isLogged = data ["is_logged_in"].AsBool;
					if (isLogged) {
						InviteFacebook();
					} else {
						ToastFailed("Facebook login\nfailed!");
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Calls the FB logout.
	/// </summary>
	private void CallFBLogout()
	{
		FB.Logout();
	}
	
	/// <summary>
	/// Invites Facebook friends to the game.
	/// </summary>
	private void InviteFacebook()
	{
		FB.AppRequest(
			"Play game Magic Pipes",
			null,
			new List<object>() {"app_non_users"},
			Settings.fbList.ToArray(),
			15,
			string.Empty,
			"Magic Pipes",
			InviteCallback);
	}
	
	/// <summary>
	/// Raises the invite callback event.
	/// </summary>
	/// <param name="result">Result.</param>
	void InviteCallback(FBResult result) {
		if (result.Error != null) {
			ToastFailed("Facebook invite\nfailed!");
		} else {
			SimpleJSON.JSONNode data = ProcessDataFromServer (result.Text);
			if ( data != null) {
				SimpleJSON.JSONNode error = data["error"];
				if (error != null) {
					ToastFailed("Facebook invite\nfailed!");
				} else {
					SimpleJSON.JSONArray invited = data ["to"].AsArray;
					if (invited.Count > 0) {
						ToastSuccess("" + invited.Count + " friends invited!");
					} else {
						ToastFailed("Facebook invite\ncancelled!");
					}
				}
			}
		}
	}
		
	/// <summary>
	/// Processes the data from server.
	/// </summary>
	/// <returns>The data from server.</returns>
	/// <param name="data">Data.</param>
	public SimpleJSON.JSONNode ProcessDataFromServer(string data) {
		if (!string.IsNullOrEmpty (data)) {
			SimpleJSON.JSONNode jsonObj = SimpleJSON.JSONNode.Parse (data);
			if (jsonObj != null) {
				return jsonObj;
			}
		}
		return null;
	}

	/// <summary>
	/// Calls the FB init for Share.
	/// </summary>
	private void CallFBShareInit()
	{
		FB.Init (OnShareInitComplete, OnHideUnity,null);
	}
	
	/// <summary>
	/// Raises the share init complete event.
	/// </summary>
	private void OnShareInitComplete()
	{
		Debug.Log ("FB.Init completed: Is user logged in? " + FB.IsLoggedIn);
		CallFBShareLogin ();
		
	}
	
	/// <summary>
	/// Calls the FB share login.
	/// </summary>
	private void CallFBShareLogin()
	{
		FB.Login("public_profile,email", LoginShareCallback);
	}
	
	/// <summary>
	/// Calls the FB login for publish.
	/// </summary>
	private void CallFBShareLoginForPublish()
	{
		// It is generally good behavior to split asking for read and publish
		// permissions rather than ask for them all at once.
		FB.Login("publish_actions", LoginShareCallback);
	}
	
	/// <summary>
	/// Raises the login share callback event.
	/// </summary>
	/// <param name="result">Result.</param>
	void LoginShareCallback(FBResult result) {
		if (result.Error != null) {
			lastResponse = "Error Response:\n" + result.Error;
			ToastFailed("Facebook login\nfailed!");
		}
		else if (!FB.IsLoggedIn) {
			lastResponse = result.Text;
			ToastFailed("Facebook login\nfailed!");
		}
		else {
			lastResponse = result.Text;
			SimpleJSON.JSONNode data = ProcessDataFromServer (result.Text);
			if ( data != null) {
				bool isLogged = data ["is_logged_in"].AsBool;
				if (isLogged) {
					CallFBShareFeed();
				}
			}
		}
	}
	
	/// <summary>
	/// Calls the FB share feed.
	/// </summary>
	private void CallFBShareFeed()
	{
		Dictionary<string, string[]> feedExtras = null;
		if (IncludeFeedProperties) {
			feedExtras = FeedProperties;
		}
		FB.Feed (
			string.Empty,
			"https://play.google.com/store/apps/details?id=com.alratec.magicpipes",
			"Magic Pipes",
			"Magic Pipes Puzzle for Mobile!",
			"Play Magic Pipes Free on Mobile now!",
			string.Empty,
			string.Empty,
			string.Empty,
			string.Empty,
			string.Empty,
			feedExtras
			);
	}
	#endregion //Facebook
}

/*
 * Holds the game's preferences and saved progress in static fields and persists them through
 * PlayerPrefs. Each save method writes one field and flushes to disk with PlayerPrefs.Save. Each
 * load method overwrites its field only when the key already exists, so the field initializers act
 * as first-run defaults. Stored values reach the fields only after the matching load methods have
 * run.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class Settings{

	public static int MENU_SCENE = 0;
	public static int GAME_SCENE = 1;
	public static int PACK_SCENE = 2;
	public static int CHOOSE_LEVEL_SCENE = 3;
	public static int TUTORIAL_SCENE = 4;

	//settings keys
	private static string soundSettingsKey = "com.pipes.connects.sound";
	private static string musicSettingsKey = "com.pipes.connects.music";
	private static string unlocked8x8SettingsKey = "com.pipes.connects.unlocked8x8";
	private static string unlocked9x9SettingsKey = "com.pipes.connects.unlocked9x9";
	private static string playedTutorialSettingsKey = "com.pipes.connects.tutorial";
	private static string FB_KEY = "com.pipes.connects.FB";
	private static string EXPIRE_KEY = "com.pipes.connects.expire";
	private static string FB_FRIEND_RETAIN_KEY = "com.pipes.connects.FBRetain";
	private static string USER_RATED_KEY = "com.pipes.connects.user_rated";

	//settings variables
	public static bool sound = true;
	public static bool music = true;

	public static bool unlocked8x8 = false;
	public static bool unlocked9x9 = false;
	public static bool playedTutorial = false;

	//rating setting
	public static int USER_RATE_NOT_SHOW = 0;
	public static int USER_RATE_LATER = 1;
	public static int USER_RATE_OK = 2;
	/// <summary>
	/// Holds one of the three USER_RATE constants as a raw int; it stays USER_RATE_NOT_SHOW until a
	/// stored value is loaded.
	/// </summary>
	public static int userRated = USER_RATE_NOT_SHOW;
	//exclude size list
	public static int EXCLUDE_SIZE_LIST = 50;

	//cached
	public static TimeSpan CACHED_TIME = new TimeSpan(120,0,0);

	//fb friend request save
	public static List<string> fbList = new List<string>();
	public static DateTime expire_at = DateTime.MinValue;
	public static int fbFriendsRetain = 0;
	
	/// <summary>
	/// Only the sound flag gates playback; the music flag is not consulted here.
	/// </summary>
	public static void playSound(AudioSource au){
		if(sound){
			au.Play();
		}
	}
	
	public static void saveUserRatedSettings(){
		PlayerPrefs.SetInt(USER_RATED_KEY, userRated);
		PlayerPrefs.Save();
	}

	public static void saveSoundSettings(){
		// PlayerPrefs has no bool type, so the flag is written as 1 for true and 0 for false; the
		// other boolean savers follow the same pattern.
		int val = 0;
		if(sound) val = 1;

		PlayerPrefs.SetInt(soundSettingsKey, val);
		PlayerPrefs.Save();
	}
	
	public static void saveMusicSettings(){
		int val = 0;
		if(music) val = 1;

		PlayerPrefs.SetInt(musicSettingsKey, val);
		PlayerPrefs.Save();
	}
	
	public static void saveUnlocked8x8Settings(){
		int val = 0;
		if(unlocked8x8) val = 1;
		
		PlayerPrefs.SetInt(unlocked8x8SettingsKey, val);
		PlayerPrefs.Save();
	}
	
	public static void saveUnlocked9x9Settings(){
		int val = 0;
		if(unlocked9x9) val = 1;
		
		PlayerPrefs.SetInt(unlocked9x9SettingsKey, val);
		PlayerPrefs.Save();
	}
	
	public static void savePlayedTutorialSettings(){
		int val = 0;
		if(playedTutorial) val = 1;
		
		PlayerPrefs.SetInt(playedTutorialSettingsKey, val);
		PlayerPrefs.Save();
	}

	public static void getUserRatedSettings(){
		if(PlayerPrefs.HasKey(USER_RATED_KEY)){
			userRated = PlayerPrefs.GetInt(USER_RATED_KEY);
		}
	}
	
	public static void getSoundSettingFromCache(){
		if(PlayerPrefs.HasKey(soundSettingsKey)){
			int val = PlayerPrefs.GetInt(soundSettingsKey);
			// Only 0 reads as false, so any other stored int, such as 2, turns the flag on.
			if(val == 0) sound = false; else sound = true;
		}
	}
	
	public static void getMusicSettingFromCache(){
		if(PlayerPrefs.HasKey(musicSettingsKey)){
			int val = PlayerPrefs.GetInt(musicSettingsKey);
			if(val == 0) music = false; else music = true;
		}
	}
	
	public static void getUnlocked8x8SettingFromCache(){
		if(PlayerPrefs.HasKey(unlocked8x8SettingsKey)){
			int val = PlayerPrefs.GetInt(unlocked8x8SettingsKey);
			if(val == 0) unlocked8x8 = false; else unlocked8x8 = true;
		}
	}
	
	public static void getUnlocked9x9SettingFromCache(){
		if(PlayerPrefs.HasKey(unlocked9x9SettingsKey)){
			int val = PlayerPrefs.GetInt(unlocked9x9SettingsKey);
			if(val == 0) unlocked9x9 = false; else unlocked9x9 = true;
		}
	}
	
	public static void getPlayedTutorialSettingFromCache(){
		if(PlayerPrefs.HasKey(playedTutorialSettingsKey)){
			int val = PlayerPrefs.GetInt(playedTutorialSettingsKey);
			if(val == 0) playedTutorial = false; else playedTutorial = true;
		}
	}

	/// <summary>
	/// Returns true when the running Android activity's package name equals the expected literal.
	/// It also returns true when any step of the Java bridge call throws, so it only ever returns
	/// false after a package name was actually read and did not match.
	/// </summary>
	public static bool checkPackageName(){
		try{
			AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
			string packageName = jo.Call<string>("getPackageName");
			
			if(packageName.Equals("com.alratec.magicpipes")){
				return true;
			}else{
				return false;
			}
		}catch(Exception){
			return true;
		}
	}

	public static void SaveFbList(){
		//convert list to array
		string fbListText = string.Join("|", fbList.ToArray());
		Debug.Log(fbListText);
		PlayerPrefs.SetString(FB_KEY, fbListText);
		PlayerPrefs.Save();
	}

	public static void SaveExpire(){
		// ToBinary packs both the ticks and the DateTimeKind into a long. The long is saved as a
		// decimal string because PlayerPrefs cannot hold 64-bit integers.
		string test = expire_at.ToBinary().ToString();
		PlayerPrefs.SetString(EXPIRE_KEY, test);
		PlayerPrefs.Save();
	}
	public static void SaveFbFriendRetain(){
		PlayerPrefs.SetInt(FB_FRIEND_RETAIN_KEY, fbFriendsRetain);
		PlayerPrefs.Save();
	}

	public static void GetFBSaveFromCache(){

		if(PlayerPrefs.HasKey(FB_KEY)){

			string results = PlayerPrefs.GetString(FB_KEY);
			string[] resultsArray = results.Split(new string[]{"|"}, StringSplitOptions.None);
			// Loaded names are appended to whatever fbList already holds, so loading twice adds
			// every name a second time.
			fbList.AddRange(resultsArray);
		}

		if(PlayerPrefs.HasKey(EXPIRE_KEY)){
			string expire = PlayerPrefs.GetString(EXPIRE_KEY);
			// Convert.ToInt64 throws a FormatException if the stored text is not a number, and the
			// exception is not caught here.
			Int64 temp = Convert.ToInt64(expire);
			expire_at = DateTime.FromBinary(temp);
		}

		if(PlayerPrefs.HasKey(FB_FRIEND_RETAIN_KEY)){
			fbFriendsRetain = PlayerPrefs.GetInt(FB_FRIEND_RETAIN_KEY);
		}
	}
}

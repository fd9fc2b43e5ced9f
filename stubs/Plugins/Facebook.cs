// Stand-in for the Facebook SDK's FB class (a sign-in and social service): every sign-in succeeds,
// and the friends of the user are those listed in the FB_FRIENDS setting (ids, comma separated).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using UnityEngine;

public delegate void InitDelegate();
public delegate void HideUnityDelegate(bool isGameShown);
public delegate void FacebookDelegate(FBResult result);

public class FBResult
{
	public FBResult(string text) { Text = text; }
	public string Text { get; private set; }
	/// <summary>
	/// Never set here, so it is always null; the SDK fills it when a call fails.
	/// </summary>
	public string Error { get; private set; }
}

public static class FB
{
	public const string FRIENDS_SETTING = "FB_FRIENDS";
	private static HideUnityDelegate onHideUnity;
	private static int requestCount;

	public static bool IsInitialized { get; private set; }
	public static bool IsLoggedIn { get; private set; }

	public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity, string authResponse)
	{
		FB.onHideUnity = onHideUnity;
		IsInitialized = true;
		Debug.Log("FB: initialised");
		onInitComplete();
	}

	// The game is hidden while a dialog is open, then the callback has the result.
	private static void dialog(string text)
	{
		if (onHideUnity != null) onHideUnity(false);
		Debug.Log("FB: " + text);
		if (onHideUnity != null) onHideUnity(true);
	}

	/// <summary>
	/// Every login here succeeds with a fixed result and sets IsLoggedIn; the SDK can report a
	/// cancelled or failed login.
	/// </summary>
	public static void Login(string scope, FacebookDelegate callback)
	{
		dialog("login (" + scope + ")");
		IsLoggedIn = true;
		callback(new FBResult("{\"is_logged_in\":true,\"user_id\":\"10001\",\"access_token\":\"standin\"}"));
	}

	public static void Logout() { IsLoggedIn = false; }

	public static void AppRequest(string message, string[] to, List<object> filters, string[] excludeIds,
		int? maxRecipients, string data, string title, FacebookDelegate callback)
	{
		string friends = Environment.GetEnvironmentVariable(FRIENDS_SETTING) ?? "";
		string[] invited = friends.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(f => f.Trim())
			.Where(f => excludeIds == null || !excludeIds.Contains(f)).Take(maxRecipients ?? int.MaxValue).ToArray();
		requestCount++;
		dialog("app request '" + title + "': " + message + " -> [" + string.Join(", ", invited) + "]");
		callback(new FBResult(JsonSerializer.Serialize(new { request = "request_" + requestCount, to = invited })));
	}

	public static void Feed(string toId, string link, string linkName, string linkCaption, string linkDescription,
		string picture, string mediaSource, string actionName, string actionLink, string reference,
		Dictionary<string, string[]> properties)
	{
		dialog("feed post " + link + " | " + linkName + " | " + linkCaption + " | " + linkDescription);
	}
}

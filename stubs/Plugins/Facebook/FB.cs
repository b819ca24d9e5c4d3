// Stand-in for the Facebook Unity SDK, legacy 6.x API (FB, FBResult, Facebook.HttpMethod, Facebook.FacebookDelegate): never logged in; Init calls its callback, the other calls answer with an error and an empty JSON object.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook
{
	public delegate void FacebookDelegate(FBResult result);

	public enum HttpMethod
	{
		GET,
		POST,
		DELETE,
	}
}

public class FBResult
{
	public FBResult(string text, string error)
	{
		Text = text;
		Error = error;
	}

	public string Text { get; private set; }
	public string Error { get; private set; }
	public Texture2D Texture { get { return null; } }
}

public static class FB
{
	private const string NotLoggedIn = "Not logged in";

	public static bool IsLoggedIn { get { return false; } }
	public static string UserId { get { return string.Empty; } }
	public static string AccessToken { get { return string.Empty; } }

	public static void Init(Action onInitComplete, Action<bool> onHideUnity = null, string authResponse = null)
	{
		if (onInitComplete != null)
			onInitComplete();
	}

	public static void ActivateApp()
	{
	}

	public static void Login(string scope = "", Facebook.FacebookDelegate callback = null)
	{
		Answer(callback);
	}

	public static void API(string query, Facebook.HttpMethod method, Facebook.FacebookDelegate callback = null, Dictionary<string, string> formData = null)
	{
		Answer(callback);
	}

	public static void AppRequest(string message, string[] to = null, List<object> filters = null, string[] excludeIds = null, int? maxRecipients = null, string data = "", string title = "", Facebook.FacebookDelegate callback = null)
	{
		Answer(callback);
	}

	private static void Answer(Facebook.FacebookDelegate callback)
	{
		if (callback != null)
			callback(new FBResult("{}", NotLoggedIn));
	}
}

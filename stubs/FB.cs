// Stand-in for the Facebook SDK's FB, a sign-in service not had here: login marks the session logged
// in and calls back; a feed post logs the text that it would post.
using System;
using UnityEngine;

public static class FB {
	public static bool IsLoggedIn { get; internal set; }

	public static void Login(string scope, Action callback) {
		IsLoggedIn = true;
		Debug.Log("FB.Login: " + scope);
		callback();
	}

	public static void Feed(string linkDescription) { Debug.Log("FB.Feed: " + linkDescription); }
}

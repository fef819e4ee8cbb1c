/*
 * Signs in with publish_actions and prints whether that worked, and posts FeedLinkDescription to
 * the feed.
 */
using UnityEngine;

public class ConnectToFacebook : MonoBehaviour {

	public string FeedLinkDescription = string.Empty;

	public void CallFBLogin() {
		FB.Login("publish_actions", LoginCallback);
	}

	private void LoginCallback() {
		print("FB.IsLoggedIn : " + FB.IsLoggedIn);
	}

	public void CallFBFeedButton() {
		FB.Feed(FeedLinkDescription);
	}
}

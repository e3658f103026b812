// Stand-ins for the Facebook and Twitter Android plug-ins (see README), written from the game's calls: never signed
// in; each call logs what was asked.
using UnityEngine;

public class FacebookAndroid
{
	public static bool isSessionValid() { return false; }
	public static void login() { Debug.Log("FacebookAndroid.login"); }

	public static void showPostMessageDialogWithOptions(string link, string linkName, string linkToImage, string caption)
	{
		Debug.Log("FacebookAndroid.showPostMessageDialogWithOptions: " + caption);
	}
}

public class TwitterAndroid
{
	public static bool isLoggedIn() { return false; }
	public static void showLoginDialog() { Debug.Log("TwitterAndroid.showLoginDialog"); }
	public static void postUpdate(string status) { Debug.Log("TwitterAndroid.postUpdate: " + status); }
}

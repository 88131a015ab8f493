using UnityEngine;
using System.Collections;

public class SocialLinker : MonoBehaviour {
	/// <summary>
	/// Tries the native app first and falls back to the web page if the app did not take focus.
	/// </summary>
	const string FacebookUrlApp = "fb://page/FACEBOOK_PAGE_ID"; //fb://page/PostID
	const string FacebookUrlPage = "https://www.facebook.com/ExampleGamePage/";
	const string TwitterUrlApp = "twitter://user?user_id=TWITTER_USER_ID"; //twitter://user?user_id=USER_ID
	const string TwitterUrlPage = "https://twitter.com/example_user";
	bool leftApp;
	/// <summary>
	/// If the app opens, the game pauses and leftApp is set; after 1 second the flag decides
	/// whether the web page is opened. A second press clears the flag from the earlier open.
	/// </summary>
	IEnumerator OpenAppOrPage(string appUrl, string pageUrl) {
		//restart openning the apps from scratch when pressed twice before coming back from the first opening
		leftApp = false;
		Application.OpenURL(appUrl);
		yield return new WaitForSeconds(1);       //1 second timeout before trying the other url to be sure the phone had the time to switch to the new app because of uri scheme
		// Consumes the flag so the next attempt starts clean.
		if(leftApp) {
			leftApp = false;
		}
		else {
			Debug.Log("Opening fallback url");
			Application.OpenURL(pageUrl);
		}
	}
	
	void OnApplicationPause() {
		leftApp = true;
	}

	protected void OpenFacebook()
	{
		StartCoroutine(OpenAppOrPage(FacebookUrlApp, FacebookUrlPage));
	}

	protected void OpenTwitter()
	{		
		StartCoroutine(OpenAppOrPage(TwitterUrlApp, TwitterUrlPage));
	}
}

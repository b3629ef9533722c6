using UnityEngine;
using GooglePlayGames;

/// <summary>
/// Activates Play Games as the Social platform and signs in once. DataManager skips reporting until
/// sign-in succeeds.
/// </summary>
public class GPGames : MonoBehaviour {
	
	public static bool loggedin;
	void Start(){
		// Activate the Google Play Games platform
		PlayGamesPlatform.DebugLogEnabled = true;
		PlayGamesPlatform.Activate();
		if(!Social.localUser.authenticated ){
		// Authenticate and register a ProcessAuthentication callback
		// This call needs to be made before we can proceed to other calls in the Social API
		Social.localUser.Authenticate((bool success) => {
			if (success) {
				Debug.Log("Authentication successful");
				string userInfo = "Username: " + Social.localUser.userName + 
					"\nUser ID: " + Social.localUser.id + 
					"\nIsUnderage: " + Social.localUser.underage;
				Debug.Log(userInfo);
			}
			else
				Debug.Log("Authentication failed");
				});
		}
	}
}

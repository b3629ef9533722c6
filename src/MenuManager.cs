/*
 * Sets up the main menu scene on start: the panel container is shown and the world panel
 * initialised, then DataManager's next-screen value decides whether the level panel for
 * DataManager._StartingWorld is opened, the pack selection is left showing, or the container is
 * hidden again. It also hides the remove-ads button once ad removal is bought and reports the
 * screen to analytics. Update turns the Escape key into a click on an active ExitButton or an
 * application quit, and the public methods serve menu buttons for social pages, platform
 * achievements and leaderboards, and the ad-removal purchase.
 */
using UnityEngine;
using Prime31;

public class MenuManager : MonoBehaviour {
	public GameObject _PanelContainer;
	public WorldPanel _WorldPanel;
	public GameObject _RemoveAdsButton;
	
	void Start()
	{
		_PanelContainer.SetActive(true);
		_WorldPanel.OnStart();
		// For level select, the world panel is reversed and reset by message, and the starting
		// world's level panel is activated.
		if(DataManager._Reference._NextScreen == nextScreen.LevelSelect)
		{
			_WorldPanel.SendMessage("PlayReverse");
			_WorldPanel.SendMessage("ResetToBeginning");
			_WorldPanel.levelpanels[DataManager._StartingWorld].gameObject.SetActive(true);
			// little fix since the menu statred off screen
			Vector3 tempSwap = _WorldPanel.levelpanels[DataManager._StartingWorld].GetComponent<TweenPosition>().to;
			_WorldPanel.levelpanels[DataManager._StartingWorld].GetComponent<TweenPosition>().to = _WorldPanel.levelpanels[DataManager._StartingWorld].GetComponent<TweenPosition>().from;
			_WorldPanel.levelpanels[DataManager._StartingWorld].GetComponent<TweenPosition>().from = tempSwap;
			_WorldPanel.levelpanels[DataManager._StartingWorld].GetComponent<TweenPosition>().ResetToBeginning();
			tempSwap = _WorldPanel.levelpanels[DataManager._StartingWorld].GetComponent<TweenPosition>().to;
			_WorldPanel.levelpanels[DataManager._StartingWorld].GetComponent<TweenPosition>().to = _WorldPanel.levelpanels[DataManager._StartingWorld].GetComponent<TweenPosition>().from;
			_WorldPanel.levelpanels[DataManager._StartingWorld].GetComponent<TweenPosition>().from = tempSwap;
		}
		else if(DataManager._Reference._NextScreen == nextScreen.PackSelect)
		{}
		else
		{
			// Pack select keeps the container active; any other next-screen value leaves the menu
			// panels hidden.
			_PanelContainer.SetActive(false);
		}
		//bottem bar removal
		if (_RemoveAdsButton != null) {
			// The button is optional; when assigned it is hidden only if the saved data records
			// the ad removal purchase.
			if(DataManager._Reference.noAdsBought) {
				_RemoveAdsButton.SetActive(false);
			}
		}
		//Track screens
		GoogleAnalyticsV3.getInstance().LogScreen("Menu");
		//flurry
		FlurryAnalytics.startSession("YOUR_FLURRY_API_KEY");
	}
	
	void Update () 
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			// GameObject.Find only returns active objects, so the application quits only when no
			// active object named ExitButton exists; otherwise that button's OnClick handler
			// receives the press.
			GameObject exitButton = GameObject.Find("ExitButton");
			if(exitButton == null)
			{
				Application.Quit();
			}
			else
			{
				exitButton.SendMessage("OnClick");
			}
		}
	}
	
	public void OpenFacebook()
	{
		// The flag is saved only the first time, so later visits skip the save; the page opens
		// either way.
		if(!DataManager._Reference.fb_liked)
		{
			DataManager._Reference.fb_liked = true;
			DataManager._Reference.SaveData();
		}
		Application.OpenURL("https://www.facebook.com/");
	}
	
	public void OpenTwitter()
	{
		if(!DataManager._Reference.tw_follow)
		{
			DataManager._Reference.tw_follow = true;
			DataManager._Reference.SaveData();
		}
		Application.OpenURL("https://twitter.com/");
	}
	
	public void ShowArchievements()
	{
		if(!Social.localUser.authenticated)
		{
			// Authentication is asynchronous; the achievements UI opens from the callback only on
			// success, after the player's details are logged.
			Social.localUser.Authenticate( (bool success) => {
  		  		if(success)
  		  		{
        			Debug.Log("Authentication successful");
        			string userInfo = "Username: " + Social.localUser.userName +
            			            	"\nUser ID: " + Social.localUser.id +
                			        	"\nIsUnderage: " + Social.localUser.underage;
        			Debug.Log(userInfo);
			        Social.ShowAchievementsUI();
    			}
    			else
    			{
        			Debug.Log("Authentication failed");
    			}
    		});
    	}
    	else
  		{
			Social.ShowAchievementsUI();
		}
	}
	
	public void ShowLeaderBoard()
	{
		if(!Social.localUser.authenticated)
		{
			// Same flow as ShowArchievements, ending in the leaderboard UI.
			Social.localUser.Authenticate( (bool success) => {
  		  		if(success)
  		  		{
        			Debug.Log("Authentication successful");
        			string userInfo = "Username: " + Social.localUser.userName +
            			            	"\nUser ID: " + Social.localUser.id +
                			        	"\nIsUnderage: " + Social.localUser.underage;
        			Debug.Log(userInfo);
			        Social.ShowLeaderboardUI();
    			}
    			else
    			{
        			Debug.Log("Authentication failed");
    			}
    		});
    	}
    	else
  		{
			Social.ShowLeaderboardUI();
		}
	}
	
	public void RemoveAds() 
	{
		// Only starts the store purchase; the result is not handled in this method.
		GoogleIAB.purchaseProduct("com.zalmevel.brickies.removeads");
		print("RemoveAds");
	}

	public void LikeFacebook()
	{
		// Unlike OpenFacebook, this sets and saves the flag on every call.
		DataManager._Reference.fb_liked = true;
		DataManager._Reference.SaveData();
		Application.OpenURL("https://www.facebook.com/welrotix");
	}

	public void FollowTwitter()
	{
		DataManager._Reference.tw_follow = true;
		DataManager._Reference.SaveData();
		Application.OpenURL("https://twitter.com/zalmevelgames");
	}

}

/*
 * Connects the settings screen controls to DataManager's stored preferences and to Google Play
 * sign-in. OnEnable copies stored values into the widgets. Each change handler compares against
 * the old value, stores and saves the new one, then logs an analytics event only if the value
 * changed. Sign-in and sign-out swap which of the login and logout buttons is shown.
 */
using UnityEngine;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;


public class SettingsManager : MonoBehaviour 
{
	public static SettingsManager reference;
	
	public UIToggle musicButton;
	public UIToggle sfxButton;
	public UIToggle touchControlsButton;
	public UIToggle accelerometerControlButton;
	
	public UISlider sensitivitySlider;
	
	public GameObject _LogInButton;
	public GameObject _LogOutButton;
	public GameObject _CantLogMessage;
	
	private void OnEnable ()
	{
		musicButton.value = DataManager._Reference.music;
		sfxButton.value = DataManager._Reference.sfx;
		touchControlsButton.value = DataManager._Reference.controlModeTouch;
		// Both toggles come from one stored flag, so exactly one of them shows as on.
		accelerometerControlButton.value = !DataManager._Reference.controlModeTouch;
		
		sensitivitySlider.value = DataManager._Reference.sensitivity;
	}
	
	public void ToggleMusic (bool active) 
	{
		// Computed before the store so the analytics check compares against the old value.
		bool wasValueChanged = (DataManager._Reference.music != active);
		
		SoundManager._Reference.SetMusic(active);
		DataManager._Reference.music = active;
		
		DataManager._Reference.SaveData();	
		
		if(GoogleAnalyticsV3.getInstance() != null && wasValueChanged)
		    GoogleAnalyticsV3.getInstance().LogEvent("SettingChange", "Music_" + active.ToString(), "label", 1);
		
	}
	
	public void ToggleSfx (bool active)
	{
		bool wasValueChanged = (DataManager._Reference.sfx != active);
		
		// Stops every effect source whether sfx is turned on or off; later sounds are muted by
		// SoundManager.Play checking the stored sfx flag.
		SoundManager._Reference.SetSFXOff();
		DataManager._Reference.sfx = active;
		
		DataManager._Reference.SaveData();
		
		if(GoogleAnalyticsV3.getInstance() != null && wasValueChanged)
		    GoogleAnalyticsV3.getInstance().LogEvent("SettingChange", "Sfx_" + active.ToString(), "label", 1);
		
	}
	
	public void ToggleControls (bool touchControls)
	{
		bool wasValueChanged = (DataManager._Reference.controlModeTouch != touchControls);
		
		DataManager._Reference.controlModeTouch = touchControls;
		DataManager._Reference.SaveData();
		
		if(GoogleAnalyticsV3.getInstance() != null && wasValueChanged)
		    GoogleAnalyticsV3.getInstance().LogEvent("SettingChange", "TouchControls_" + touchControls.ToString(), "label", 1);
		
	}
	
	public void ChangeSensitivity (float sensitivity)
	{
		bool wasValueChanged = (DataManager._Reference.sensitivity != sensitivity);
		
		DataManager._Reference.sensitivity = sensitivity;
		DataManager._Reference.SaveData();
		
		if(GoogleAnalyticsV3.getInstance() != null && wasValueChanged)
		    GoogleAnalyticsV3.getInstance().LogEvent("SettingChange", "Sensitivity_" + Mathf.RoundToInt(sensitivity * 10).ToString(), "label", 1);
	}
	
	public void LogInGooglePlay ()
	{
		// The callback runs when authentication finishes; on success the logout button replaces
		// the login button, otherwise the cannot-log message is shown.
		Social.localUser.Authenticate((bool success) => {
			if (success) 
			{
				Debug.Log("Authentication successful");
				string userInfo = "Username: " + Social.localUser.userName + 
					"\nUser ID: " + Social.localUser.id + 
					"\nIsUnderage: " + Social.localUser.underage;
				Debug.Log (userInfo);
				if(_LogOutButton != null)
					_LogOutButton.SetActive(true);
				if(_LogInButton != null)
					_LogInButton.SetActive(false);
			}
			else 
			{
				if(_CantLogMessage != null)
					_CantLogMessage.SetActive(true);
			}
		});
	}
	
	public void LogOutGooglePlay ()
	{
		PlayGamesPlatform.Instance.SignOut();
		if(_LogInButton != null)
			_LogInButton.SetActive(true);
		if(_LogOutButton != null)
			_LogOutButton.SetActive(false);
	}
	
	public void OnActivationOfTheSettingsPanel ()
	{
		// Only the main menu shows these buttons; they default to logged-out and flip if the local
		// user is already authenticated.
		if(Application.loadedLevelName == "main_menu")
		{
			if(_LogInButton != null)
				_LogInButton.SetActive(true);
			if(_LogOutButton != null)
				_LogOutButton.SetActive(false);
			
			if(Social.localUser.authenticated)
			{
				if(_LogOutButton != null)
					_LogOutButton.SetActive(true);
				if(_LogInButton != null)
					_LogInButton.SetActive(false);
			}
		}
	}
}

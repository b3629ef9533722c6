/*
 * Plays a scale-up transition panel and loads a named scene when its tween ends. Each Go method
 * sets _Loading so later calls are ignored until LoadLevel runs. On each scene load the panel is
 * looked up again if its cached reference is gone, then hidden. It and a second panel are tinted
 * black when an ad is pending.
 */
using UnityEngine;

public class SceneLoader : MonoBehaviour 
{

	public static SceneLoader _Reference;
	public bool _Loading;
	
	private string _LevelToLoadName = string.Empty;
	private GameObject _TransitionPanel;
	private AdManager _AdManager;
	
	public bool _WaitForAds;
	
	// Use this for initialization
	void OnLevelWasLoaded (int level) 
	{
		if(_TransitionPanel == null)
			_TransitionPanel = GameObject.Find("TransitionPanel");
		
		if(_TransitionPanel != null)
			_TransitionPanel.SetActive(false);
		
		if(_AdManager == null)
		{
			_AdManager = FindObjectOfType<AdManager>();
		}

		GameObject transitionPanel2 = GameObject.Find("TransitionPanel2");
		TintTransitionBlackIfAdsWereOrWillBeDisplayed(transitionPanel2);
	}
	
	void Start ()
	{
		// Runs the scene-load setup by hand for the scene this object starts in.
		OnLevelWasLoaded(1);
		
		if(_Reference == null)
		{
			_Reference = this;
		}
		else
			Destroy(this);
	}
	
	public void GoToGame() 
	{
		if(!_Loading)
		{
			_Loading = true;
			_LevelToLoadName = "test";
			// With no panel or tween the delay is 0, so the load is invoked without waiting.
			Invoke("LoadLevel", StartTransition());	
		}
	}
	
	public void GoToMenu ()
	{
		if(!_Loading)
		{
			_Loading = true;
			_LevelToLoadName = "main_menu";
			Invoke("LoadLevel", StartTransition());
		}
	}
	
	public void GoToEndless () 
	{
		if(!_Loading)
		{
			_Loading = true;
			_LevelToLoadName = "Endless";
			Invoke("LoadLevel", StartTransition());
		}
	}
	
	public void Reload ()
	{
		if(!_Loading)
		{
			Debug.Log(_Loading);
			_Loading = true;
			_LevelToLoadName = Application.loadedLevelName;
			Invoke("LoadLevel", StartTransition());
		}
	}
	
	public void AdSkip ()
	{
	}
	
	float StartTransition ()
	{
		if(_TransitionPanel != null)
		{
			TintTransitionBlackIfAdsWereOrWillBeDisplayed(_TransitionPanel);
			
			TweenScale transitionTween = _TransitionPanel.GetComponent<TweenScale>();
			if(transitionTween != null)
			{
				// Grows from the panel's current world scale to 55 times unit size.
				transitionTween.from = _TransitionPanel.transform.lossyScale;
				transitionTween.to = Vector3.one * 55f;
				_TransitionPanel.SetActive(true);
				transitionTween.PlayForward();
				
				return transitionTween.duration; 
			}
		}
		
		return 0;
	}
	
	void LoadLevel ()
	{
		// Clearing the flag lets later Go calls through again.
		_Loading = false;
		Application.LoadLevel(_LevelToLoadName);
	}
	
	void TintTransitionBlackIfAdsWereOrWillBeDisplayed(GameObject transitionPanel)
	{
		if(_AdManager != null && _AdManager._AdWillBeShown && transitionPanel != null)
		{
			UI2DSprite[] blackImages = transitionPanel.GetComponentsInChildren<UI2DSprite>();
			foreach(UI2DSprite black in blackImages)
			{
				black.color = Color.black;
			}
		}
	}
}

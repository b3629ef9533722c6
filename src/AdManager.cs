using UnityEngine;
using AdNetwork;

/// <summary>
/// Banner and rewarded video ads. One instance lives across scenes.
/// </summary>
public class AdManager : MonoBehaviour {
	public static AdManager _Reference;
	public Banner _Banner;
	// True from PlayVideoAd until the next scene has loaded, so its transition is tinted black
	public bool _AdWillBeShown;
	private bool _LevelLoaded;

	void Awake(){
		// singleton
		if(_Reference == null){
			_Reference = this;
		}else{
			Destroy(gameObject);
			return;
		}
		DontDestroyOnLoad(gameObject);
		_Banner = new Banner();
	}

	public bool IsVideoReady(){
		return RewardedVideo.IsReady();
	}

	public void PlayVideoAd(){
		_AdWillBeShown = true;
		RewardedVideo.Play(OnVideoFinished);
	}

	void OnVideoFinished(){
		GameManager._Reference.ContinueFromAds();
	}

	void OnLevelWasLoaded(int level){
		_LevelLoaded = true;
	}

	// The new scene's OnLevelWasLoaded and Start calls (SceneLoader) read the flag before this runs
	void LateUpdate(){
		if(_LevelLoaded){
			_LevelLoaded = false;
			_AdWillBeShown = false;
		}
	}
}

/*
 * Shows the end-of-wave rating while the game is in the results state. Each frame it compares the
 * running wave score with three star thresholds, sets the matching message, reveals and animates
 * that many stars, and tints their bar sprites with a particle burst. The label's scale tween
 * replays whenever the score passes a threshold it was below on the previous frame. Enabling the
 * object resets all stars.
 */
using UnityEngine;

[RequireComponent (typeof (UILabel))]
[RequireComponent (typeof (TweenScale))]
public class CongratulateLabel : MonoBehaviour 
{
	#region Variables
	private float _PreviousScore;
	public Color _StarColor;
	public TweenScale[] _Starts = new TweenScale[3];
	public UISprite[] _StartsInBar = new UISprite[3];
	private TweenScale _MyTweenScale;
	private UILabel _MyLabel;
	#endregion
	//
	#region Unity methods
	void Start () 
	{
		_MyTweenScale = GetComponent<TweenScale> ();
		_MyLabel = GetComponent<UILabel> ();
	}
	void OnEnable()
	{
		for (int i = 0; i < _Starts.Length; i++) {
			_Starts[i].ResetToBeginning();
			_Starts[i].gameObject.SetActive(false);
			_StartsInBar[i].color = Color.white;
		}
	}
	void Update () 
	{
		if (GameManager._GameState == GameState.SHOW_RESULTS) {
			// Each threshold is the basic wave score raised by its tier fraction, e.g. a basic
			// score of 100 and a tier of 0.5 give 150.
			float[] _thresholds = new float[3];
			_thresholds[0] = (1.0f + ScoreManager._Tier1) * ScoreManager._Reference._BasicWaveScore;
			_thresholds[1] = (1.0f + ScoreManager._Tier2) * ScoreManager._Reference._BasicWaveScore;
			_thresholds[2] = (1.0f + ScoreManager._Tier3) * ScoreManager._Reference._BasicWaveScore;
			if(GameManager._Reference._WaveScoreCounter > _thresholds[2]) {
				if(_PreviousScore < _thresholds[2]) {
					_MyTweenScale.ResetToBeginning();
					_MyTweenScale.PlayForward();
				}
				_MyLabel.text = GameManager._CongratulateMessages[3];
				for(int i = 0; i < 3; i ++) {
					// Stars that are already active are skipped, so the tween and five-particle
					// burst happen once per star as the score climbs.
					if(!_Starts[i].gameObject.activeSelf) {
						_Starts[i].gameObject.SetActive(true);
						_Starts[i].PlayForward();
						_StartsInBar[i].color = _StarColor;
						_StartsInBar[i].particleSystem.renderer.sortingLayerName = "New";
						_StartsInBar[i].particleSystem.Emit(5);
					}
				}
			}
			else if(GameManager._Reference._WaveScoreCounter > _thresholds[1]) {
				if(_PreviousScore < _thresholds[1]) {
					_MyTweenScale.ResetToBeginning();
					_MyTweenScale.PlayForward();
				}
				_MyLabel.text = GameManager._CongratulateMessages[2];
				for(int i = 0; i < 2; i ++) {
					if(!_Starts[i].gameObject.activeSelf) {
						_Starts[i].gameObject.SetActive(true);
						_Starts[i].PlayForward();
						_StartsInBar[i].color = _StarColor;
						_StartsInBar[i].particleSystem.renderer.sortingLayerName = "New";
						_StartsInBar[i].particleSystem.Emit(5);
					}
				}
			}
			else if(GameManager._Reference._WaveScoreCounter > _thresholds[0]) {
				if(_PreviousScore < _thresholds[0]) {
					_MyTweenScale.ResetToBeginning();
					_MyTweenScale.PlayForward();
				}
				_MyLabel.text = GameManager._CongratulateMessages[1];
				for(int i = 0; i < 1; i ++) {
					if(!_Starts[i].gameObject.activeSelf) {
						_Starts[i].gameObject.SetActive(true);
						_Starts[i].PlayForward();
						_StartsInBar[i].color = _StarColor;
						_StartsInBar[i].particleSystem.renderer.sortingLayerName = "New";
						_StartsInBar[i].particleSystem.Emit(5);
					}
				}
			}
			else {
				// Below the first threshold all stars are hidden and reset, which also takes stars
				// back if the score drops.
				_MyLabel.text = GameManager._CongratulateMessages[0];
				for (int i = 0; i < _Starts.Length; i++) {
					_Starts[i].ResetToBeginning();
					_Starts[i].gameObject.SetActive(false);
					_StartsInBar[i].color = Color.white;
				}
			}
		}
		// Recorded every frame, even outside the results state, so the crossing checks compare
		// against the last frame's score.
		_PreviousScore = GameManager._Reference._WaveScoreCounter;
	}
	#endregion
	//
}

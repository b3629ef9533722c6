/*
 * Tracks the current wave's score and the run total, scaling each hit by streak multipliers that
 * grow with hits and reset on paddle or wall contact. AddScore also spawns a floating score
 * display. WaveChange adds the wave score into _Score and resets the streak state.
 */
using UnityEngine;

public class ScoreManager : MonoBehaviour 
{
	public float _Score;
	public float _CurrentWaveScore;
	public float _BasicWaveScore;
	public static ScoreManager _Reference;
	
	public float _BaseNoWallMultiplier = 0.05f;
	public float _BaseNoPaddleMultiplier = 0.2f;
	public float _NoWallMultiplierQuantity;
	public float _NoWallMultiplierLimit = 2f;
	public float _NoPaddleMultiplierQuantity;
	public float _NoPaddleMultiplierLimit = 5f;
	public int _HitsInARowCounter;
	
	public GameObject _ScoreDisplay;
	
	public static float _Tier1 = 1;
	public static float _Tier2 = 2.05f;
	public static float _Tier3 = 2.35f;	
	public static float _ScorePerTime = 60;
	
	
	// Use this for initialization
	void Start () 
	{
		if(_Reference == null)
		{
			_Reference = this;
		}
		else
			Destroy(this);
		
		// The wall count begins at its cap, as WaveChange also sets it.
		_NoWallMultiplierQuantity = _NoWallMultiplierLimit;
	}
	
	public void AddScore (float scoreToAdd, Vector2 position, Vector3 size, Color color, Sprite shape)
	{
		_BasicWaveScore += scoreToAdd;
		// With default bases, paddle count 3 and wall count 2 turn 10 points into 10 * 1.6 * 1.1 =
		// 17.6; _BasicWaveScore keeps the raw 10.
		_CurrentWaveScore += scoreToAdd * ((_NoPaddleMultiplierQuantity * _BaseNoPaddleMultiplier) + 1) * ((_NoWallMultiplierQuantity * _BaseNoWallMultiplier) + 1);
		
		GameObject scoreInGame = Instantiate(_ScoreDisplay, position, Quaternion.identity) as GameObject;
		ScoreInGame controller = scoreInGame.GetComponent<ScoreInGame>();
		
		color.r += 0.1f;
		color.g += 0.1f;
		color.b += 0.1f;
		
		controller._MySpriteRenderer.color = color;
		controller._MySpriteRenderer.sprite = shape;
		controller._MySpriteRenderer.transform.localScale = size;
		controller._MyTextMesh.GetComponent<Renderer>().sortingOrder = 3;
		// The shown number and its font size use only the paddle multiplier, not the wall one.
		controller._MyTextMesh.text = (scoreToAdd * (_NoPaddleMultiplierQuantity * _BaseNoPaddleMultiplier + 1)).ToString();
		controller._MyTextMesh.fontSize = (int)(controller._MyTextMesh.fontSize * (_NoPaddleMultiplierQuantity * _BaseNoPaddleMultiplier + 1));
		
		// Counts rise after scoring, so each hit uses the multiplier earned by earlier hits; with
		// defaults the paddle factor tops out at 2 and the wall factor at 1.1.
		if(_NoPaddleMultiplierQuantity < _NoPaddleMultiplierLimit)
			_NoPaddleMultiplierQuantity ++;
		if(_NoWallMultiplierQuantity < _NoWallMultiplierLimit)
			_NoWallMultiplierQuantity ++;
		
		_HitsInARowCounter++;
	}
	
	public void WallTouch ()
	{
		// A wall touch also ends the paddle streak and reports its achievement before zeroing the
		// wall count.
		PaddleTouch();
		
		_NoWallMultiplierQuantity = 0;
	}
	
	public void PaddleTouch ()
	{
		_NoPaddleMultiplierQuantity = 0;
		
		// Only the highest tier reached is reported per streak.
		if(_HitsInARowCounter >= 40) DataManager.NotifyAchievement(achievementType.Hit40EnemiesInARow, 1);
		else if(_HitsInARowCounter >= 20) DataManager.NotifyAchievement(achievementType.Hit20EnemiesInARow, 1);
		else if(_HitsInARowCounter >= 10) DataManager.NotifyAchievement(achievementType.Hit10EnemiesInARow, 1);
		
		_HitsInARowCounter = 0;
	}
	
	public void WaveChange ()
	{
		_Score += _CurrentWaveScore;
		_CurrentWaveScore = 0;
		_BasicWaveScore = 0;
		_NoPaddleMultiplierQuantity = 0;
		_NoWallMultiplierQuantity = _NoWallMultiplierLimit;
		_HitsInARowCounter = 0;
	}
}

/*
 * Spawns power-up pickups on a timer during waves, cycling through the unlocked types. Start makes
 * the static _PowerUps refer to the inspector array, so static readers and this instance share it,
 * then builds a shuffled unlocked list. Update spawns the head of that list and rotates it to the
 * back.
 */
using UnityEngine;
using System.Collections.Generic;

public enum PowerUpType { EXPLOSIVE, MULTIPLE, GOTHROUGH, FINGER, EXPAND, MAGNET, SPEED, SHOOT }

public enum Difficulty { Easy }

[System.Serializable]
public class PowerUp
{
	public GameObject PowerUpPrefab;
	public float timeEffect;
	public int waveUnblocked;
	public bool cancelDefaultEffect;
	public bool active;
	public bool unblocked;
	public float remainingTimeEffect;
}

public class PowerUpManager : MonoBehaviour 
{

	public static PowerUpManager _Reference;
	public static PowerUp[] _PowerUps = new PowerUp[8];
	public static bool usedPowerUp;
	
	public float remainingCooldown;
	public PowerUp[] _NonStaticPowerUps = new PowerUp[8];
	public float cooldown = 8f;
	public List<PowerUpType> unlockedPowerUps = new List<PowerUpType>();
	
		
	// Use this for initialization
	void Start () 
	{
		_Reference = this;
		_PowerUps = _NonStaticPowerUps;
		FillPowerUpList();
	}
	
	void Update () 
	{
		if(GameManager._GameState == GameState.IN_WAVE && LevelReader._PuzzleWorldIndex != DataManager._StartingWorld)
		{
			if(remainingCooldown < 0 && unlockedPowerUps.Count > 0)
			{
				// Fewer unlocked types give a longer wait: with cooldown 8 and 4 unlocked, 8 * (1
				// + 4/8) = 12 seconds; with all 8 unlocked it stays 8.
				remainingCooldown = cooldown * (1 + (8 - unlockedPowerUps.Count) / 8f);
				InstantiatePowerUp(unlockedPowerUps[0]);
				// Moving the spawned head to the back makes spawns go round-robin through the
				// shuffled order.
				unlockedPowerUps.Add(unlockedPowerUps[0]);
				unlockedPowerUps.RemoveAt(0);
			}
			else
			{
				remainingCooldown -= Time.deltaTime;
			}
		}
	}
		
	void InstantiatePowerUp (PowerUpType type)
	{
		Vector2 newPosition;
		Collider2D collider;
		int attempts = 0;
		
		do
		{
			newPosition = new Vector2(Random.Range(-5, 5f), Random.Range(-6f, 6f));
							
			// Tests a circle the size of the prefab's collider, scaled by its x scale, for
			// overlaps; up to 51 positions are tried, and if none is free the last one tried is
			// used.
			collider = Physics2D.OverlapCircle(newPosition, 
				_PowerUps[(int)type].PowerUpPrefab.GetComponent<CircleCollider2D>().radius * 
				_PowerUps[(int)type].PowerUpPrefab.transform.localScale.x);
			
			if(collider == null) 
				break;
		}
		while(attempts++ < 50);
		
		GameObject powerUp = Instantiate(_PowerUps[(int)type].PowerUpPrefab, newPosition, transform.rotation) as GameObject;
		powerUp.transform.parent = transform;
	}
	
	void FillPowerUpList ()
	{
		int unlocked = 0;
		unlockedPowerUps.Clear();
		
		for(int i = 0; i < _PowerUps.Length; i++)
		{
			// A power-up unlocks once the Easy level at its waveUnblocked index exists and is not
			// Locked.
			if(DataManager._Reference.levelsInfo[(int)Difficulty.Easy].Count > _PowerUps[i].waveUnblocked)
			{
				if(DataManager._Reference.levelsInfo[(int)Difficulty.Easy][_PowerUps[i].waveUnblocked].state != levelState.Locked)
				{
					_PowerUps[i].unblocked = true;
					unlockedPowerUps.Add((PowerUpType)i);
					unlocked++;
				}	
			}
		}
		
		for(int i = 0; i < unlockedPowerUps.Count; i++)
		{
			// Moves a random item from the part not yet moved to the end; after Count passes each
			// item has moved once, leaving a shuffled order.
			int selectedIndex = Mathf.FloorToInt(Random.value * unlocked);
			unlockedPowerUps.Add(unlockedPowerUps[selectedIndex]);
			unlockedPowerUps.RemoveAt(selectedIndex);
			unlocked--;
		}
	}
	
	public static bool ShouldDefaultBallEffectBeActive ()
	{
		if(!BallMovement._Powered) return false;
		
		for(int i = 0; i < 8; i++)
		{
			if(_PowerUps[i].active && _PowerUps[i].cancelDefaultEffect)
				return false;
		}
		
		return true;
	}
		
	public void WaveChange ()
	{
		// Reports only when no power-up was used, outside the puzzle world, and when either the
		// starting world is not 0 or wave 5 has been reached.
		if(!usedPowerUp &&
		   (DataManager._StartingWorld != 0 || GameManager._CurrentWave >= 5) &&
		   LevelReader._PuzzleWorldIndex != DataManager._StartingWorld)
			DataManager.NotifyAchievement(achievementType.BeatLevelWithoutPowerUps, 1);
	}
}

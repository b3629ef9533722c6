/*
 * Base class for ball power-ups. Each subclass sets _MyPowerUpType in OnStart, and all of them
 * share state through PowerUpManager._PowerUps, indexed by that type. PowerUPHit turns the
 * matching entry on, restarts its timer, reports achievements and calls ActivatePowerUp. Update
 * counts the timer down, and once it drops below zero ResetPowerUp turns the entry off and calls
 * OnResetPowerUp. OnUpdate runs only in frames where the entry was active when Update began.
 */
using UnityEngine;

[RequireComponent(typeof(BallMovement))]
public abstract class PowerUpBehaviour:MonoBehaviour {

	protected BallMovement _MyBallMovement;
	protected PowerUpType _MyPowerUpType;


	// Use this for initialization
	void Start () {
		// This is fetched before OnStart so subclasses can read it there, as several do for
		// _PowerSpeed.
		_MyBallMovement = GetComponent<BallMovement>();
		OnStart();
	}
	
	// Update is called once per frame
	void Update () {
		if(PowerUpManager._PowerUps[(int)_MyPowerUpType].active)
		{
			PowerUpManager._PowerUps[(int)_MyPowerUpType].remainingTimeEffect-=Time.deltaTime;
			if(PowerUpManager._PowerUps[(int)_MyPowerUpType].remainingTimeEffect < 0)
			{
				// OnUpdate still runs once more this frame after the reset, with active already
				// false, which is why subclasses check active again.
				ResetPowerUp();
			}
			OnUpdate();
		}
	}

	protected abstract void OnStart ();
	protected abstract void OnUpdate ();

	protected abstract void ActivatePowerUp();

	protected abstract void OnResetPowerUp();

	public void PowerUPHit(PowerUpType type){
		
		// Components whose type differs from the one passed in ignore the call.
		if(type == _MyPowerUpType)
		{

			PowerUpManager._PowerUps[(int)_MyPowerUpType].active = true;
			// Picking up the same type while it is active restarts the full duration and runs
			// ActivatePowerUp again, without a reset in between.
			PowerUpManager._PowerUps[(int)_MyPowerUpType].remainingTimeEffect = PowerUpManager._PowerUps[(int)_MyPowerUpType].timeEffect;
			PowerUpManager.usedPowerUp = true;
			SoundManager._Reference.Play(Sound.PowerUp);
			// Types flagged this way hide the ball's default trail; ResetPowerUp decides whether
			// to show it again.
			if(PowerUpManager._PowerUps[(int)_MyPowerUpType].cancelDefaultEffect)
			{
				_MyBallMovement._MyTrailRenderer.SetActive(false);
			}

			switch(_MyPowerUpType)
			{
			case PowerUpType.EXPLOSIVE:
				DataManager.NotifyAchievement(achievementType.UseExplosionFirstTime, 1);
				break;
			case PowerUpType.MULTIPLE:
				DataManager.NotifyAchievement(achievementType.UseMultiballFirstTime, 1);
				break;
			case PowerUpType.GOTHROUGH:
				DataManager.NotifyAchievement(achievementType.UseGoThroughFirstTime,1);
				break;
			case PowerUpType.FINGER:
				DataManager.NotifyAchievement(achievementType.UseFingerFirstTime, 1);
				break;
			case PowerUpType.SPEED:
				DataManager.NotifyAchievement(achievementType.UseSpeedFirstTime, 1);
				break;
			case PowerUpType.SHOOT:
				DataManager.NotifyAchievement(achievementType.UseShootFirstTime, 1);
				break;
			}
			ActivatePowerUp();



			// Combo achievements are checked after activation, so they fire when either half of a
			// pair is picked up while the other is active.
			if(PowerUpManager._PowerUps[(int)PowerUpType.EXPLOSIVE].active)
			{
				if(PowerUpManager._PowerUps[(int)PowerUpType.SPEED].active)
				{
					DataManager.NotifyAchievement(achievementType.ExplosionAndSpeed, 1);
				}
				if(PowerUpManager._PowerUps[(int)PowerUpType.FINGER].active)
				{
					DataManager.NotifyAchievement(achievementType.ExplosionAndFinger, 1);
				}
			}
			if(PowerUpManager._PowerUps[(int)PowerUpType.GOTHROUGH].active)
			{
				if(PowerUpManager._PowerUps[(int)PowerUpType.SPEED].active)
				{
					DataManager.NotifyAchievement(achievementType.RazorAndSpeed, 1);
				}
				if(PowerUpManager._PowerUps[(int)PowerUpType.FINGER].active)
				{
					DataManager.NotifyAchievement(achievementType.FingerAndRazor, 1);
				}
			}

			return;
		}
	}

	public void ResetPowerUp()
	{

		// Active is cleared first, so the manager's check below already sees this power-up as off.
		PowerUpManager._PowerUps[(int)_MyPowerUpType].active = false;
		PowerUpManager._PowerUps[(int)_MyPowerUpType].remainingTimeEffect =0 ;
		_MyBallMovement._MyTrailRenderer.SetActive(PowerUpManager.ShouldDefaultBallEffectBeActive());
		OnResetPowerUp();
	}



	
}

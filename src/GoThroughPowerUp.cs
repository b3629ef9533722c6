/*
 * Lets the powered ball pass through the GoThroughObstacle layer by switching off physics
 * collisions between that layer and the Ball layer. Obstacles touched along the way are damaged
 * through TriggerHit. While active, OnUpdate keeps the collision setting, the effect object and
 * the buzz-saw sound in step with the powered flag. Reset turns collisions back on and stops the
 * sound.
 */
using UnityEngine;

public class GoThroughPowerUp : PowerUpBehaviour
{
	public GameObject _MyEffect;



	protected override void OnStart ()
	{
		_MyPowerUpType = PowerUpType.GOTHROUGH;
	}
	protected override void ActivatePowerUp ()
	{
		_MyEffect.SetActive(true);
		// This layer setting applies to the whole 2D physics world, not just to this ball.
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("GoThroughObstacle"), LayerMask.NameToLayer("Ball"), true);
		SoundManager._Reference.Play(Sound.BuzzSaw);

	}

	public void TriggerHit(Collider2D col)
	{
		if(col.tag=="Obstacle" && BallMovement._Powered && PowerUpManager._PowerUps[(int)_MyPowerUpType].active)
		{
			// Damage uses the ball movement's own _Damage value.
			col.gameObject.SendMessage ("ReceiveDamage",_MyBallMovement._Damage,SendMessageOptions.DontRequireReceiver);
		}
		// Hit particles are spawned on every trigger contact, even when no damage is dealt.
		if(_MyBallMovement._HitParticles !=null)
			Instantiate(_MyBallMovement._HitParticles, transform.position,transform.rotation);
	}

	protected override void OnUpdate ()
	{
		if(PowerUpManager._PowerUps[(int)_MyPowerUpType].active)
		{
			_MyEffect.SetActive(BallMovement._Powered);
			Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("GoThroughObstacle"), LayerMask.NameToLayer("Ball"),BallMovement._Powered);
			// Checking IsPlaying before Stop and Play keeps the sound from being restarted every
			// frame.
			if(!BallMovement._Powered && SoundManager._Reference.IsPlaying(Sound.BuzzSaw))
			{
				SoundManager._Reference.Stop(Sound.BuzzSaw);
			}
			if(BallMovement._Powered && !SoundManager._Reference.IsPlaying(Sound.BuzzSaw))
			{
				SoundManager._Reference.Play(Sound.BuzzSaw);
			}
		}
	}
	protected override void OnResetPowerUp ()
	{
		_MyEffect.SetActive(false);
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("GoThroughObstacle"), LayerMask.NameToLayer("Ball"),false);

		SoundManager._Reference.Stop(Sound.BuzzSaw);
	}

}

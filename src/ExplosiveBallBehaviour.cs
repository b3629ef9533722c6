/*
 * Makes the powered ball explode when it hits an obstacle. An explosion spawns an effect, plays a
 * sound, shakes the camera and sends ReceiveDamage to every collider within _Radius except the one
 * that was hit. Physical collisions set it off whenever this power-up is active. Trigger contacts
 * set it off only while the go-through power-up is also active. OnUpdate makes the particle
 * emission follow the powered flag.
 */
using UnityEngine;

public class ExplosiveBallBehaviour : PowerUpBehaviour
{
	public GameObject _ExplosiveBallEffect;
	public float _Radius = 0.3f;
	public float _Damage = 1f;

	public ParticleSystem _MyEffect;

	protected override void OnStart ()
	{
		_MyPowerUpType = PowerUpType.EXPLOSIVE;

	}

	void OnCollisionEnter2D(Collision2D col)
	{
		if(PowerUpManager._PowerUps[(int)_MyPowerUpType].active && col.gameObject.tag =="Obstacle" && BallMovement._Powered)
			Explode(col.collider);
	}
	void OnTriggerEnter2D(Collider2D col)
	{
		if(PowerUpManager._PowerUps[(int)PowerUpType.GOTHROUGH].active &&PowerUpManager._PowerUps[(int)_MyPowerUpType].active && col.gameObject.tag =="Obstacle" && BallMovement._Powered)
			Explode(col);
	}
	void Explode(Collider2D col)
	{
		if(_ExplosiveBallEffect !=null)
			Instantiate(_ExplosiveBallEffect, transform.position,transform.rotation);
	
		SoundManager._Reference.Play(Sound.Explosion);
		CameraShake.Shake(CameraShake._ShakeTime);
		
		Collider2D[] colliders = Physics2D.OverlapCircleAll(transform.position, _Radius);
		foreach(Collider2D collider in colliders)
		{
			// The collider that set off the blast is skipped and does not receive the blast
			// damage.
			if(col.gameObject != collider.gameObject)
				collider.SendMessage ("ReceiveDamage",_Damage,SendMessageOptions.DontRequireReceiver);

		}
        
		// The full collider count in the circle is reported as achievement progress, including the
		// skipped collider and any objects that are not obstacles.
		DataManager.NotifyAchievement(achievementType.Kill100EnemiesWithExplosion, colliders.Length);
	}
	protected override void OnUpdate ()
	{
		if(PowerUpManager._PowerUps[(int)_MyPowerUpType].active)
		{
			_MyEffect.enableEmission = BallMovement._Powered;
		}
	}

	protected override void ActivatePowerUp ()
	{
		_MyEffect.enableEmission = true;
	}

	protected override void OnResetPowerUp ()
	{
		_MyEffect.enableEmission = false;
	}
}

/*
 * While this power-up is active and the ball is powered, steers the ball toward the first touch or
 * the held mouse position. Each frame the current velocity is blended toward a vector of power
 * speed pointing at that point. The particle effect and the extra object follow the powered flag,
 * and reset calls the ball's CorrectSpeed.
 */
using UnityEngine;

public class FingerPowerUp : PowerUpBehaviour
{

	public float _Attraction = 0.05f;
	private float _Speed;

	public ParticleSystem _MyEffect;
	public GameObject _AdditionalEffect;

	protected override void OnStart ()
	{
		_MyPowerUpType = PowerUpType.FINGER;
		_Speed = _MyBallMovement._PowerSpeed;
		_MyEffect.enableEmission = false;
		_AdditionalEffect.SetActive(false);
	}


	protected override void OnUpdate ()
	{
		if(BallMovement._Powered)
		{
			Vector2 newVelocity= Vector2.zero;
			if(Input.touchCount>0)
			{
				// Holds the touched world point, and Vector2.zero stands for no input, so input
				// landing exactly on the world origin is ignored.
				newVelocity = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position) ;

			}
			else if(Input.GetMouseButton(0))
			{

				newVelocity = Camera.main.ScreenToWorldPoint(Input.mousePosition) ;
				
			}
			if(newVelocity != Vector2.zero)
			{
				// The target's height is limited to between -6 and 6 world units.
				newVelocity.y = Mathf.Clamp(newVelocity.y,-6,6);
				// With _Attraction 0.05, each frame keeps 95% of the old velocity and adds 5% of a
				// _Speed-long vector toward the target, so turning is gradual and depends on the
				// frame rate.
				rigidbody2D.velocity = (rigidbody2D.velocity * (1-_Attraction)) + ((newVelocity - (Vector2)transform.position).normalized *_Speed) *_Attraction;

			
			}
		}
		if(PowerUpManager._PowerUps[(int)_MyPowerUpType].active)
		{
			_MyEffect.enableEmission = BallMovement._Powered;
			_AdditionalEffect.SetActive(BallMovement._Powered);
		}
	}
	protected override void ActivatePowerUp ()
	{
	
		_MyEffect.enableEmission = true;
		_AdditionalEffect.SetActive(true);
	
	}
	protected override void OnResetPowerUp ()
	{
		// The ball movement's CorrectSpeed is called once steering ends.
		_MyBallMovement.CorrectSpeed();
		_MyEffect.enableEmission = false;
		_AdditionalEffect.SetActive(false);
	}

}

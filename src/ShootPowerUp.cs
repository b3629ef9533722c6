/*
 * Makes the powered ball zap nearby obstacles. When the cooldown allows, it picks the first
 * enabled ObstacleBehaviour within _Radius, damages it, points a line renderer from the ball to it
 * and spawns a particle effect there. After each shot the ray narrows, and the ball's color fades
 * from the ray color back to the powered color over _FadeTime. Reset hides the ray and sets the
 * ball's color to match its powered state.
 */
using UnityEngine;

public class ShootPowerUp : PowerUpBehaviour {

	public float _Radius = 0.3f;
	public float _Damage = 1f;
	public float _FireRate = 0.3f;
	float _FireRateCounter;


	public LineRenderer _ShootParticle;
	public float _RayWidth = 0.25f;
	public Color _RayColor;
	public float _FadeTime = 0.3f;
	private float _FadeTimeCounter;
	private Color _BallColor;
	private SpriteRenderer _MySpriteRenderer;

	public GameObject _ParticleEffect;
	protected override void OnStart ()
	{
		_MyPowerUpType = PowerUpType.SHOOT;
		_BallColor = _MyBallMovement._PoweredColor;
		_MySpriteRenderer = GetComponent<SpriteRenderer>();
		// Any _RayColor set in the inspector is replaced by the particle effect's start color.
		_RayColor = _ParticleEffect.GetComponent<ParticleSystem>().startColor;
	
	}
	
	protected override void OnUpdate ()
	{

		if(PowerUpManager._PowerUps[(int)_MyPowerUpType].active)
		{
	
			_ShootParticle.gameObject.SetActive(BallMovement._Powered);
			
			// The cooldown only counts down on frames with no shot attempt; while powered and
			// ready, it stays below zero until a target is in range, then fires at once.
			if(_FireRateCounter < 0 && BallMovement._Powered)
			{
				Collider2D[] colliders = Physics2D.OverlapCircleAll((Vector2)_MyBallMovement.transform.position, _Radius);
				foreach(Collider2D collider in colliders)
				{
					if(collider.tag == "Obstacle" )
					{
						ObstacleBehaviour  obstacle = collider.GetComponent<ObstacleBehaviour>();
						if(obstacle!=null && obstacle.enabled)
						{
							collider.gameObject.SendMessage ("ReceiveDamage",_Damage,SendMessageOptions.DontRequireReceiver);
							_ShootParticle.SetPosition(1, collider.transform.position);
							Instantiate(_ParticleEffect, collider.transform.position,collider.transform.rotation);
							SoundManager._Reference.Play(Sound.Zap);
							_FadeTimeCounter = _FadeTime;
							_FireRateCounter = _FireRate;
							// Only the first qualifying collider, in overlap order, is hit per
							// shot.
							break;
						}
					}
				}
			}
			else
			{
				_FireRateCounter -= Time.deltaTime;
			}
			_ShootParticle.SetPosition(0, transform.position);
			// Example: fade 0.3 s, width 0.25 and 0.15 s left give 0.15 / 0.3 × 0.25 = 0.125; once
			// the counter goes negative the width clamps to 0.
			float raywidth = Mathf.Clamp01(_FadeTimeCounter / _FadeTime*_RayWidth);
			_ShootParticle.SetWidth(raywidth,raywidth);


			if(BallMovement._Powered)
			{
				// Runs from 0 just after a shot, giving the ray color, to 1 once the fade is over,
				// giving the ball color.
				float interpolant = Mathf.Clamp01((_FadeTime - _FadeTimeCounter)/_FadeTime);
				Color newColor = Color.Lerp(_RayColor,_BallColor,interpolant);
				_MySpriteRenderer.color =newColor;
			}
			
			
			
			
			// Keeps falling below zero without limit; both places that use it clamp the result.
			_FadeTimeCounter -=Time.deltaTime;
		}
	}
	protected override void ActivatePowerUp ()
	{
		// The ray collapses onto the ball until the first shot sets a real end point.
		_ShootParticle.SetPosition(1, transform.position);
		_ShootParticle.gameObject.SetActive(true);
	}

	protected override void OnResetPowerUp ()
	{
		_ShootParticle.gameObject.SetActive(false);
		if(BallMovement._Powered)
		{
			_MySpriteRenderer.color = _MyBallMovement._PoweredColor;
		}
		else
		{
			_MySpriteRenderer.color = _MyBallMovement._UnpoweredColor;
		}

	}
}

/*
 * Drives a bouncing ball's power state, speed, size and color, and damages what it keeps touching.
 * The static _Powered flag and bounce counter are shared by all balls, but only the ball held in
 * mainBall changes them on collisions. SetPower pushes each change to every object tagged "Ball"
 * through OnPowerChange. Each frame, Update turns the contacts gathered by OnCollisionStay2D into
 * per-collider stay times and then clears them. Unless the finger power-up is active, it also
 * pulls the speed back toward GetPropperSpeed.
 */
using UnityEngine;
using System.Collections.Generic;

public class BallMovement : MonoBehaviour {
	
	//
	// Public
	//
	
	public static BallMovement mainBall;
	
	/// <summary>
	/// Full-size scale. If left at zero, Start takes the current local scale, and OnPowerChange
	/// multiplies it by _PowerSizeMultiplier while powered.
	/// </summary>
	public Vector3 _BaseSize;
	
	public float _PowerSpeed = 5;
	public float _PowerSizeMultiplier = 2;
	public float _UnpowerSpeed = 2;
	
	public Color _PoweredColor = Color.red;
	public Color _UnpoweredColor = Color.grey;
	
	public float _Damage = 1;
	
	/// <summary>
	/// Parallel with _StayingTimes: entry i holds the unbroken contact seconds of collider i, so
	/// both lists must be added to and removed from together.
	/// </summary>
	public List<Collider2D> _StayingColliders = new List<Collider2D>();
	public List<float> _StayingTimes = new List<float>();
	
	public List<Collider2D> _CurrentlyTouching = new List<Collider2D>();
	
	//
	// Private
	//
	
	bool _Accelerated;
	
	// Powered
	public static bool _Powered
	{
		get;
		private set;
	}
	
	/// <summary>
	/// Counts unpowered collisions of mainBall. With the limit of 10, collisions raise it from 0 to
	/// 10, and the next collision finds 10 not below 10 and restores power.
	/// </summary>
	public static int _UnPoweredBounceCounter;
	public static int _UnPoweredBounceLimit = 10;
	
	SpriteRenderer _MySpriteRenderer;
	public GameObject _MyTrailRenderer;
	
	public GameObject _HitParticles;
	public GameObject _PowerGainEffect;
	public GameObject _PowerLossEffect;

	// Use this for initialization
	void Start () {
		if(_BaseSize == Vector3.zero) {
			_BaseSize = transform.localScale;
		}
		
		if(_MySpriteRenderer == null) {
			_MySpriteRenderer = GetComponent<SpriteRenderer>();
		}
		if(_MyTrailRenderer == null)
			_MyTrailRenderer = GetComponentInChildren<CirclesTrail>().gameObject;
		
		// HIDE TRAIL
		_MyTrailRenderer.SetActive(false);
		
		// PUT IT THE FIRST IF NEW CONSTRUCT
		if(mainBall == null) {
			// The first ball to start becomes mainBall and turns power on; later balls just adopt
			// the current state.
			mainBall = this;
			BallMovement.SetPower(true);
		} else {
			OnPowerChange(_Powered);
		}
	}
	
	void OnCollisionStay2D(Collision2D col) {
		// Several physics steps in one frame report the same contact; it counts once a frame.
		if(!_CurrentlyTouching.Contains(col.collider))
			_CurrentlyTouching.Add (col.collider);
	}
	
	// Update is called once per frame
	void Update () {	
		foreach(Collider2D currColl in _CurrentlyTouching) {
			if(currColl != null) {
				// Time builds up only while contact is reported every frame. Once past 0.5 s,
				// ReceiveDamage(1000) is sent on every frame the contact lasts; at 60 fps that
				// begins on about the 31st frame.
				if(_StayingColliders.Contains(currColl)) {
					int index = _StayingColliders.IndexOf(currColl);
					_StayingTimes[index] += Time.deltaTime;
					
					if(_StayingTimes[index] > 0.5f) {
						_StayingColliders[index].gameObject.SendMessage("ReceiveDamage", 1000f, SendMessageOptions.DontRequireReceiver);
					}
				} else {
					_StayingColliders.Add (currColl);
					_StayingTimes.Add (0);
				}
			}
		}
		
		for(int i = 0; i < _StayingColliders.Count; i++) {
			// Drops entries whose collider was destroyed or not reported this frame. The time is
			// removed first because IndexOf still needs the collider in the list, and i-- revisits
			// the slot the next entry shifted into.
			if(_StayingColliders[i] == null || !_CurrentlyTouching.Contains(_StayingColliders[i])) {
				_StayingTimes.RemoveAt(_StayingColliders.IndexOf(_StayingColliders[i]));
				_StayingColliders.Remove(_StayingColliders[i]);
				i--;
			}
		}
		
		// A contact must be reported again before the next Update, or its timer restarts from
		// zero.
		_CurrentlyTouching.Clear();
		
		// While the finger power-up is active the speed is left uncorrected.
		if(!PowerUpManager._PowerUps[(int)PowerUpType.FINGER].active) {
			CorrectSpeed();
		}
	}
	
	void OnCollisionEnter2D(Collision2D col) {
		// Outside IN_WAVE collisions do nothing. Inside it, each hit first clears _Accelerated, so
		// the 1.5x boost lasts only until the next collision, unless mainBall hits the paddle.
		if(GameManager._GameState == GameState.IN_WAVE) {
			// SET ACCELERATED TO FALSE
			_Accelerated = false;
		
		
			// Check if paddle
			if(col.gameObject.tag == "Paddle") {
				PaddleHit();
				if(mainBall == this) {
					_Accelerated = true;
					ScoreManager._Reference.PaddleTouch();
				}
			} else if(col.gameObject.tag == "Wall") { // IF WALL
				if(mainBall == this) {
					if(_Powered) {
						// SET POWER TO FALSE
						BallMovement.SetPower (false);
						if(SoundManager._Reference != null)
							SoundManager._Reference.Play(Sound.BallPowerLoss);
					}
					_UnPoweredBounceCounter = 0; // RESET COUNTER 
					ScoreManager._Reference.WallTouch();
				}
			} else if(col.gameObject.tag == "Obstacle" && _Powered) { // IF OBSTACLE AND POWERED
				col.gameObject.SendMessage("ReceiveDamage", _Damage, SendMessageOptions.DontRequireReceiver);
			} else if(col.gameObject.tag == "Damaging" && _Powered && mainBall == this) {
				// The speed power-up keeps the ball powered through damaging hits.
				if(PowerUpManager._Reference != null && !PowerUpManager._PowerUps[(int)PowerUpType.SPEED].active) {
					// SET POWER TO FALSE
					BallMovement.SetPower(false);
					if(SoundManager._Reference != null)
							SoundManager._Reference.Play(Sound.BallPowerLoss);
					
					_UnPoweredBounceCounter = 0;
				}
			} else { // STOMBE ON WALL THAT CAN NOT BE DESTROYED
				if(SoundManager._Reference != null)
					SoundManager._Reference.Play(Sound.UnbreakableObjectHit);
			}
			
			// INSTANTIATE HIT PARTICLES IF THEY ARE DIFFERENT
			if(_HitParticles != null) {
				ParticleSystem particles = (Instantiate(_HitParticles, transform.position, transform.rotation) as GameObject).GetComponent<ParticleSystem>();
				particles.startColor = _MySpriteRenderer.color;
			}
			
			
			// COUNT BOUNCES IF UNPOWERED
			// CHECK IF BECAME POWERED
			if(!_Powered && this == mainBall) {
				if(_UnPoweredBounceCounter < _UnPoweredBounceLimit) {
					_UnPoweredBounceCounter++;
				} else {
					// BECAME POWERED
					BallMovement.SetPower (true);
				}
			}
		}
	}
	
	//
	// Power Functions
	//
	public static void SetPower(bool power) {
		// The effect spawns only on a real change, but every ball still gets OnPowerChange, so a
		// powered paddle hit resets speed and size anyway.
		if(power != _Powered) {
			if(mainBall._PowerGainEffect != null && mainBall._PowerLossEffect != null) {
				ParticleSystem particles = (Instantiate((power?mainBall._PowerGainEffect:mainBall._PowerLossEffect),
					mainBall.transform.position, 
					mainBall.transform.rotation) as GameObject).GetComponent<ParticleSystem>();
				particles.startColor = (power?mainBall._PoweredColor:mainBall._UnpoweredColor);
				// Parenting makes the effect follow the ball.
				particles.transform.parent = mainBall.transform;
			}
		}
		_Powered = power;
		
		GameObject[] balls = GameObject.FindGameObjectsWithTag("Ball");
		foreach(GameObject ball in balls) {
			if(ball.GetComponent<BallMovement>()) {
				ball.GetComponent<BallMovement>().OnPowerChange(power);
			}
		}
		
		if(power) {
			_UnPoweredBounceCounter = 0;
		}
	}
	
	/// <summary>
	/// Keeps the direction and sets the plain powered or unpowered speed. The acceleration and
	/// speed power-up factors come back later through CorrectSpeed.
	/// </summary>
	public void OnPowerChange(bool power) {	
		// Set Velocity
		rigidbody2D.velocity = rigidbody2D.velocity.normalized * (power?_PowerSpeed:_UnpowerSpeed);
		
		// Set Size
		transform.localScale = _BaseSize * (power?_PowerSizeMultiplier:1f);
		
		// Set Trail
		_MyTrailRenderer.SetActive(power && (PowerUpManager.ShouldDefaultBallEffectBeActive() || this != mainBall));
		
		// Set Color
		_MySpriteRenderer.color = (power?_PoweredColor:_UnpoweredColor);
	}
	
	//
	// Individual Effects
	//
	public void PaddleHit() {
		if(mainBall == this) {
			SetPower(true);
		}
	}
	
	public void Launch(Vector2 destination) {
		rigidbody2D.velocity = (destination - (Vector2)transform.position).normalized * GetPropperSpeed();
	}
	
	public void Accelerate() {
		_Accelerated = true;
		rigidbody2D.velocity = rigidbody2D.velocity.normalized * GetPropperSpeed();
	}
	
	public void CorrectSpeed() {
		float speed = GetPropperSpeed();
		Vector2 currVel = rigidbody2D.velocity;
		// Squared magnitudes avoid a square root. For a speed of 5, anything from 23.75 to 26.25
		// squared (about 4.87 to 5.12) is left alone. A zero velocity is sent straight up.
		if(currVel.sqrMagnitude < Mathf.Pow(speed, 2) * 0.95f ||
			currVel.sqrMagnitude > Mathf.Pow(speed, 2) * 1.05f) {
			rigidbody2D.velocity = (currVel.normalized == Vector2.zero ? Vector2.up : currVel.normalized) * speed;
		}
	}
	
	public float GetPropperSpeed() {
		// Example: a powered speed of 5 becomes 7.5 when accelerated, then is multiplied by this
		// ball's SpeedPowerUp factor while that power-up is active.
		float newSpeed = _Powered?_PowerSpeed:_UnpowerSpeed;
		if(_Accelerated)
			newSpeed *= 1.5f;
		if(PowerUpManager._PowerUps[(int)PowerUpType.SPEED].active && GetComponent<SpeedPowerUp>() != null) {
			newSpeed *= GetComponent<SpeedPowerUp>()._SpeedMultiplier;
		}
		return newSpeed;
	}
}

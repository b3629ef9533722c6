/*
 * Catches a powered ball entering its trigger, stops it and parents it here, then runs a small
 * state machine. CENTERING slides the ball to the centre over _TrappingTime. SPIN holds it while
 * an added SimpleRotate spins the trapper until a click or touch begins. LAUNCHING slides it 0.1
 * along local y over _LaunchingTime, then unparents and fires it. Only one ball is held at a time.
 * SIMPLE adds no rotator, ROTATE_UNTIL_TRAP spins while empty and stops while holding, and
 * ROTATE_AFTER_TRAP spins only in SPIN.
 */
using UnityEngine;

public enum trapType { SIMPLE, ROTATE_UNTIL_TRAP, ROTATE_AFTER_TRAP }

public enum launchState { CENTERING, SPIN, LAUNCHING }

public class TrapperBehaviour : MonoBehaviour {
	public float _TrappingTime = 0.3f;
	private float _TrappingCounter;
	public float _LaunchingTime = 0.2f;
	private float _LaunchingCounter;
	private Transform _TrappedBall;
	Vector2 _InitialPosition = Vector2.zero;
	public trapType _Type;
	private SimpleRotate _MySimpleRotate;
	private launchState _MyLaunchState;
	 
	void Start(){
		// The rotator is added here with a centre pivot at 100 degrees per second; after that,
		// Start and Update only switch it on and off according to the type.
		if(_Type != trapType.SIMPLE){
			_MySimpleRotate = gameObject.AddComponent<SimpleRotate>();
			_MySimpleRotate._CenterPivot = true;
			_MySimpleRotate._Speed = 100f;
			if(_Type == trapType.ROTATE_AFTER_TRAP){
				_MySimpleRotate.enabled = false;
			}
		}
	}

	void OnTriggerEnter2D(Collider2D col){
		if(col.tag == "Ball" && col.GetComponent<BallMovement>() != null && BallMovement._Powered && _TrappedBall == null){
			SoundManager._Reference.Play(Sound.Load_Trap);
			_TrappedBall = col.transform;
			_TrappedBall.rigidbody2D.velocity = Vector2.zero;
			_TrappedBall.parent = transform;
			_InitialPosition = _TrappedBall.localPosition;
			if(_Type == trapType.ROTATE_AFTER_TRAP){
				_MySimpleRotate.enabled = false;
			}
			_TrappingCounter = _TrappingTime;
			_MyLaunchState = launchState.CENTERING;
		}
	}

	// Every frame, so a tap's one-frame button-down state is always seen.
	void Update(){
		if(_TrappedBall != null){
			switch(_MyLaunchState){
			case launchState.CENTERING:
				if(_TrappingCounter > 0f){
					if(_Type == trapType.ROTATE_UNTIL_TRAP){
						_MySimpleRotate.enabled = false;
					}
					// Moves from entry offset to centre over _TrappingTime.
					_TrappedBall.localPosition = Vector2.Lerp(_InitialPosition, Vector2.zero, (_TrappingTime-_TrappingCounter)/_TrappingTime);
					_TrappingCounter -= Time.deltaTime;
				}else{
					_TrappedBall.localPosition = Vector2.zero;
					_TrappingCounter = 0;
					_LaunchingCounter = 0;
					// Only ROTATE_AFTER_TRAP enters SPIN after centering; the other types go
					// straight to LAUNCHING.
					if(_Type == trapType.ROTATE_AFTER_TRAP){
						_MySimpleRotate.enabled = true;
						_MyLaunchState = launchState.SPIN;
					}else{
						_LaunchingCounter = _LaunchingTime;
						_MyLaunchState = launchState.LAUNCHING;
					}
				}
				break;
			case launchState.SPIN:
				_TrappedBall.localPosition = Vector2.zero;
				if(Input.GetMouseButtonDown(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)){
					_MySimpleRotate.enabled = false;
					_LaunchingCounter = _LaunchingTime;
					_MyLaunchState = launchState.LAUNCHING;
				}
				break;
			case launchState.LAUNCHING:
				if(_LaunchingCounter > 0f){
					_TrappedBall.localPosition = Vector2.Lerp(Vector2.zero, new Vector2(0,0.1f), (_LaunchingTime-_LaunchingCounter)/_LaunchingTime);
					_LaunchingCounter -= Time.deltaTime;
				}else{
					_TrappedBall.localPosition = new Vector2(0, 0.1f);
					_LaunchingCounter = 0;
					SoundManager._Reference.Play(Sound.Launch);
					// The launch direction is the z rotation minus 90 degrees, so at 0 the ball
					// gets velocity (0, -1). That unit vector is then passed on to
					// BallMovement.CorrectSpeed.
					float angle = (transform.rotation.eulerAngles.z-90) * Mathf.Deg2Rad;
					_TrappedBall.parent = null;
					_TrappedBall.rigidbody2D.velocity = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));
					_TrappedBall.GetComponent<BallMovement>().CorrectSpeed();
					// Clearing the reference lets the next ball be trapped.
					_TrappedBall = null;
					if(_Type == trapType.ROTATE_UNTIL_TRAP){
						_MySimpleRotate.enabled = true;
					}
				}
				break;
			}
		}else if(_Type == trapType.ROTATE_AFTER_TRAP){
			_MySimpleRotate.enabled = false;
		}
	}
}

/*
 * Lets a ball through from one side only. On entry the ball's heading is compared with this
 * object's z rotation. If they are more than 90 degrees apart, _HardCollider is enabled and the
 * ball is blocked. Otherwise the collider stays off and the eyes shrink away over _GrowTime. On
 * exit the hard collider is switched off and shrunken eyes grow back.
 */
using UnityEngine;

public class PassableObstacle : MonoBehaviour {
	public Collider2D _HardCollider;
	Vector3 _MaxSize;
	private Transform _EyesTransform;
	public float _GrowTime;
	private float _GrowCounter;
	private int _Grow;

	void Awake(){
		_EyesTransform = transform.FindChild("Eyes");
		_MaxSize = _EyesTransform.localScale;
	}

	void Update(){
		if(_GrowCounter != 0){
			// The last step clamps to 0, so the scale lands exactly on zero or full size and the
			// animation stops.
			if(_GrowCounter < Time.deltaTime){
				_GrowCounter = 0;
			}else{
				_GrowCounter -= Time.deltaTime;
			}
			if(_Grow>0){
				_EyesTransform.localScale = (_GrowTime - _GrowCounter)/_GrowTime * _MaxSize;
			}else{
				_EyesTransform.localScale = (_GrowCounter/_GrowTime) * _MaxSize;
			}
		}
	}

	void OnTriggerEnter2D(Collider2D col){
		if(col.tag == "Ball"){
			// The ball's heading counter-clockwise from up, as the z rotation is measured.
			float ballDir = Mathf.Atan2(-col.rigidbody2D.velocity.x, col.rigidbody2D.velocity.y) * Mathf.Rad2Deg;
			float orientation = transform.rotation.eulerAngles.z;
			// With the object at 0 degrees, a ball moving up gives heading 0 and passes, while one
			// moving down gives 180 and is blocked.
			if(Mathf.Abs(Mathf.DeltaAngle(ballDir, orientation)) > 90){
				_HardCollider.enabled = true;
			}else{
				_HardCollider.enabled = false;
				_GrowCounter = _GrowTime;
				_Grow = -1;
			}
		}
	}

	void OnTriggerExit2D(Collider2D col){
		if(col.tag == "Ball"){
			_HardCollider.enabled = false;
			if(_EyesTransform.localScale.x < _MaxSize.x){
				_GrowCounter = _GrowTime;
				_Grow = 1;
			}
		}
	}
}

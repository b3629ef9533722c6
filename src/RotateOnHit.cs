/*
 * Turns _RotationTarget by _RotationPerHit degrees over _AnimationTime whenever a powered ball
 * hits it. If _ReturnTime is positive, it then eases the target back to the angle it had at Start.
 */
using UnityEngine;

public class RotateOnHit : MonoBehaviour {
	public float _ReturnTime;
	private float _ReturnCounter;
	public float _AnimationTime = 0.3f;
	public Transform _RotationTarget;
	private float _ObjetiveRotation;
	public float _RotationPerHit = 180;
	private float _InitialRotation;
	private float _StartRotation;
	private float _RotationCounter;

	void Start(){
		_StartRotation = _RotationTarget.rotation.eulerAngles.z;
		_InitialRotation = _RotationTarget.rotation.eulerAngles.z;
		_ObjetiveRotation = _InitialRotation;
	}

	void Update(){
		if(_RotationCounter > 0){

			_RotationTarget.localRotation = Quaternion.Lerp(Quaternion.AngleAxis(_InitialRotation, Vector3.forward),
			                                                Quaternion.AngleAxis(_ObjetiveRotation, Vector3.forward),
			                                                (_AnimationTime-_RotationCounter)/_AnimationTime);

			_RotationCounter -= Time.deltaTime;

		}else if(_RotationCounter < 0){
			// The counter only goes negative by overshooting on the last step. This snaps to the
			// exact target, and clearing the counter makes the following frames take the return
			// branch.
			_RotationTarget.localRotation = Quaternion.AngleAxis(_ObjetiveRotation, Vector3.forward);
			_RotationCounter = 0;
			_ObjetiveRotation = _RotationTarget.rotation.eulerAngles.z;
			_ReturnCounter = 0;
		}else if(_ReturnTime>0){
			if(_ReturnCounter < _ReturnTime){
				_RotationTarget.localRotation = Quaternion.Lerp(Quaternion.AngleAxis(_ObjetiveRotation, Vector3.forward),
				                                                Quaternion.AngleAxis(_StartRotation, Vector3.forward),
				                                                _ReturnCounter/_ReturnTime);
				// The step is scaled by the gap so the return runs at a steady angular speed. It
				// takes _ReturnTime × gap / 100 seconds, e.g. 1.8 s for a 180 degree gap with
				// _ReturnTime 1.
				_ReturnCounter += Time.deltaTime/Mathf.Abs(_StartRotation - _ObjetiveRotation)*100;
			}else{
				_RotationTarget.localRotation = Quaternion.AngleAxis(_StartRotation, Vector3.forward);
			}
		}
	}

	void OnCollisionEnter2D(Collision2D col){
		if(col.collider.tag == "Ball" && BallMovement._Powered){
			// The start angle is taken only when idle. A hit during a turn keeps the same target
			// and adds _AnimationTime to the counter. Because Lerp clamps the fraction, the target
			// holds at the start angle until the counter falls back below _AnimationTime.
			if(_RotationCounter == 0){
				_InitialRotation = _RotationTarget.rotation.eulerAngles.z;
			}
			_ObjetiveRotation = _InitialRotation + _RotationPerHit;
			_RotationCounter += _AnimationTime;
		}
	}
}

/*
 * Spins or orbits the object each physics step at _Speed degrees per second. Without a Rigidbody2D
 * it rotates in place about _Plane, or calls RotateAround on the pivot. With one, it rotates the
 * offset from the pivot by the step angle, rescales it to _DistanceToPivot and moves the body
 * there. It also turns the body to keep the facing it had relative to the pivot at Start. _Pivot
 * is a world position, or an offset from the parent when _LocalRotation is set and a parent
 * exists.
 */
using UnityEngine;

public class SimpleRotate : MonoBehaviour {
	public bool _CenterPivot;
	public bool _LocalRotation;
	public bool _OrbitateNotRotate;
	public float _Speed = 20f;
	public Vector3 _Pivot = Vector3.zero;
	public Vector3 _Plane = Vector3.forward;
	public float _DistanceToPivot;
	float _AngleToPivot;
	
	bool _UseRigidBody;
	
	void Start(){
		// An object standing on its pivot has no orbit direction, so it spins in place instead.
		if(transform.position == _Pivot){
			_CenterPivot = true;
		}
		if(rigidbody2D != null){
			_UseRigidBody = true;
			Vector2 pivotDist = (_Pivot - transform.position).normalized;
			// Offset between the body's rotation and its direction to the pivot. FixedUpdate adds
			// it back so the relative facing is kept while orbiting.
			_AngleToPivot = rigidbody2D.rotation - (Mathf.Atan2(pivotDist.y, pivotDist.x) * Mathf.Rad2Deg);
			if(!_CenterPivot){
				Vector3 pivotPos = _Pivot;
				if(_LocalRotation && transform.parent != null){
					pivotPos += transform.parent.position;
				}
				_DistanceToPivot = (transform.localPosition - pivotPos).magnitude;
				// Stored without scale and multiplied by lossyScale.x each step, so the radius
				// follows the object's scale.
				_DistanceToPivot /= transform.lossyScale.x;
			}
		}
	}
	
	void FixedUpdate(){
		if(!_UseRigidBody){
			if(_CenterPivot){
				transform.Rotate(_Speed * Time.fixedDeltaTime * _Plane.x,_Speed * Time.fixedDeltaTime * _Plane.y,_Speed * Time.fixedDeltaTime * _Plane.z, _LocalRotation?Space.Self:Space.World);
			}else{
				Vector3 pivotPos = _Pivot;
				if(_LocalRotation && transform.parent != null){
					pivotPos += transform.parent.position;
				}
				transform.RotateAround(pivotPos, _Plane, _Speed * Time.fixedDeltaTime);
				if(_OrbitateNotRotate){
					Vector3 direction = Camera.main.transform.forward;
					direction.y = 0;
					transform.rotation = Quaternion.LookRotation(direction);
				}
			}
		}else{
			if(_CenterPivot){
				rigidbody2D.MoveRotation(rigidbody2D.rotation + _Speed * Time.fixedDeltaTime);
			}else{
				Vector3 pivotPos = _Pivot;
				if(_LocalRotation && transform.parent != null){
					pivotPos += transform.parent.position;
				}
				Vector2 orbitalDirection = (Vector2)(transform.position - pivotPos);
				// Example: _Speed 20 and a 0.02 s step turn the offset by 0.4 degrees.
				Vector2 pivotDist = (Vector2)(Quaternion.AngleAxis(_Speed * Time.fixedDeltaTime, Vector3.forward) * orbitalDirection);
				// Renormalizing each step keeps rounding errors from changing the orbit radius.
				pivotDist = pivotDist.normalized * _DistanceToPivot * transform.lossyScale.x + (Vector2)pivotPos;
				//Correct position
				rigidbody2D.MovePosition(pivotDist);
				if(!_OrbitateNotRotate){
					Vector2 pivotDist2 = (_Pivot - transform.localPosition).normalized;
					rigidbody2D.MoveRotation(Mathf.Atan2(pivotDist2.y, pivotDist2.x) * Mathf.Rad2Deg + _AngleToPivot);
				}else{//Orbitate Big MultiSprite
					Vector2 direction = Camera.main.transform.forward;
					direction.y = 0;
					rigidbody2D.MoveRotation(Mathf.Atan2(direction.y,direction.x) * Mathf.Rad2Deg );
				}
			}
		}
	}
}

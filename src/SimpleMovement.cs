/*
 * Moves the object back and forth along _Distance at _Speed, keeping its offset in _Position. It
 * reverses _Sense each time the offset grows longer than _Distance. Pendular mode moves along x
 * instead. A Rigidbody2D, if present, is moved with MovePosition.
 */
using UnityEngine;

public class SimpleMovement : MonoBehaviour {
	public float _Speed = 2f;
	public Vector2 _Distance = Vector2.zero;
	public Vector2 _Position = Vector2.zero;
	float _Sense = 1f;
	
	public bool _Pendular;
	private float _Time;

	private bool _UseRigidBody;

	void OnEnable(){
		if(_Position.sqrMagnitude > _Distance.sqrMagnitude){
			// A start offset past the range is folded back. With _Distance (2, 0) and _Position
			// (5, 0), floor(7 / 4) = 1 is odd, so _Sense is -1 and the offset becomes (7 % 4 - 2)
			// × -1 = -1.
			_Sense = Mathf.Floor((_Position + _Distance).magnitude/(_Distance+_Distance).magnitude) % 2 == 0?1:-1;
			
			if(_Position.x != 0){
				_Position.x = (_Position.x + _Distance.x)%(_Distance.x+_Distance.x)-_Distance.x;
			}
			if(_Position.y != 0){
				_Position.y = (_Position.y + _Distance.y)%(_Distance.y+_Distance.y)-_Distance.y;
			}
			_Position *= _Sense;
		}
		if(rigidbody2D != null){
			_UseRigidBody = true;
		}
		
	}
	
	void FixedUpdate(){
		Vector2 posTransform = Vector2.zero;
		if(!_Pendular){
			posTransform = (_Distance.normalized * _Speed * _Sense * Time.fixedDeltaTime);
		}else{
			if(_Distance.x != 0){
				posTransform.x = _Speed * Mathf.Cos(_Time);
			}
			// _Time grows by the step in degrees converted to radians, so the cosine completes one
			// cycle every 360 seconds.
			_Time += Time.fixedDeltaTime * Mathf.Deg2Rad;
		}
		if(_UseRigidBody){
			rigidbody2D.MovePosition((Vector2)transform.position + posTransform);
		}else{
			transform.position += (Vector3)posTransform;
		}
		_Position += posTransform;
		
		if(_Position.sqrMagnitude > _Distance.sqrMagnitude){
			_Sense = -_Sense;
		}
	}
}

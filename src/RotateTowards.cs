/*
 * Each physics step turns this object part of the way towards the main ball, by
 * Time.fixedDeltaTime × _Damping of the remaining angle; the 90 degree offset makes its local up
 * axis face the ball.
 */
using UnityEngine;

public class RotateTowards : MonoBehaviour {
	public float _Damping = 5f;

	void FixedUpdate(){
		Vector2 diff = BallMovement.mainBall.transform.position - transform.position;
		float angle = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
		transform.rotation = Quaternion.Slerp(transform.rotation,
		                                      Quaternion.AngleAxis(angle-90,Vector3.forward),
		                                      Time.fixedDeltaTime * _Damping);
	}
}

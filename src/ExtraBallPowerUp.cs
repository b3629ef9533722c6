/*
 * Multiball power-up. On activation it spawns _NumberOfExtraBalls copies of the extra-ball prefab
 * at the ball's position, fanned around its current velocity at the power speed. On reset it
 * destroys them all.
 */
using UnityEngine;
using System.Collections.Generic;

public class ExtraBallPowerUp : PowerUpBehaviour
{
	public GameObject _ExtraBall;
	public int _NumberOfExtraBalls;



	private float _Speed;
	private List<GameObject> _ExtraBalls;

	protected override void OnStart ()
	{
		_ExtraBalls = new List<GameObject>();
		_MyPowerUpType = PowerUpType.MULTIPLE;
		_Speed = _MyBallMovement._PowerSpeed;
	}



	protected override void ActivatePowerUp()
	{
		for(int i=0; i<_NumberOfExtraBalls; i++)
		{
			Vector2 v1 = rigidbody2D.velocity;
			
			// Offsets step by 10 degrees around zero, and non-negative ones get 10 more so no copy
			// follows the original path; three balls get -15, -5 and +15 degrees.
			float tosub =(i-_NumberOfExtraBalls/2f)*10;
			float angle = Vector2.Angle(Vector2.up,v1);
			angle+=tosub +(tosub<0?0:10);
			// Vector2.Angle is unsigned, so the cross product picks the side; for velocities
			// pointing left, the angle is mirrored to 360 minus it.
			Vector3 cross = Vector3.Cross(Vector2.up,v1);
			if(cross.z > 0){
				angle = 360 -angle;
			}
			v1 = new Vector2(Mathf.Sin(Mathf.Deg2Rad * angle),Mathf.Cos(Mathf.Deg2Rad * angle));

			_ExtraBalls.Add(Instantiate(_ExtraBall,transform.position, transform.rotation) as GameObject);
			BallMovement ballmovement = _ExtraBalls[_ExtraBalls.Count-1].GetComponent<BallMovement>();
			// Each new ball moves at _Speed, whatever the main ball's current speed.
			ballmovement.rigidbody2D.velocity = v1.normalized*_Speed;
		}
	
	}
	
	protected override void OnUpdate ()
	{
	}
	
	protected override void OnResetPowerUp()
	{
		foreach(GameObject ball in _ExtraBalls)
		{
			Destroy(ball);
		}
		// Clearing the list means the next activation starts from an empty set.
		_ExtraBalls.Clear ();
	}


}

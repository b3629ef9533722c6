/*
 * Lets the paddle catch the ball. When the ball hits a Paddle while this power-up is active, it is
 * parented to that paddle and stopped. A new tap or click then launches it toward the input point
 * at the power speed. Whether the ball is held is read from its parent transform. Reset releases a
 * held ball with the velocity it had on impact.
 */
using UnityEngine;

public class MagnetPowerUp : PowerUpBehaviour
{
	float _Speed;
	private Vector2 _PreviousVelocity = Vector2.zero;

	protected override void OnStart ()
	{
		_MyPowerUpType = PowerUpType.MAGNET;
		_Speed = _MyBallMovement._PowerSpeed;

	}

	protected override void OnUpdate ()
	{

		if( transform.parent != null && transform.parent.tag == "Paddle")
		{
			// Only a press that begins this frame launches the ball; a touch that is held down
			// does not.
			if((Input.touchCount>0 && Input.GetTouch(0).phase == TouchPhase.Began ) || Input.GetMouseButtonDown(0))
			{
				Vector2 inputposition= Vector2.zero;
				if(Input.touchCount>0)
				{
					inputposition = new Vector2(Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position).x,Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position).y) ;
				
				}
				else
				{
					inputposition = new Vector2(Camera.main.ScreenToWorldPoint(Input.mousePosition).x,Camera.main.ScreenToWorldPoint(Input.mousePosition).y) ;
				}
			
				// Unparenting marks the ball as released, so this branch runs only once per catch.
				transform.parent = null;
				rigidbody2D.velocity = (inputposition - (Vector2)transform.position).normalized*_Speed;
				_PreviousVelocity = Vector2.zero;
			
			
			}
		}
	}

	protected override void ActivatePowerUp ()
	{

	}

	void OnCollisionEnter2D(Collision2D col)
	{
		if(col.gameObject.tag =="Paddle" && PowerUpManager._PowerUps[(int)_MyPowerUpType].active)
		{
			transform.parent = col.transform;
			// Saved so that reset can give back the incoming velocity if the effect ends before
			// the player launches.
			_PreviousVelocity = rigidbody2D.velocity;
			rigidbody2D.velocity = Vector2.zero;
		}

	}

	protected override void OnResetPowerUp ()
	{
		if(transform.parent != null && transform.parent.tag =="Paddle")
		{
			transform.parent = null;
			rigidbody2D.velocity = _PreviousVelocity;
			_PreviousVelocity = Vector2.zero;
		}
	}

}

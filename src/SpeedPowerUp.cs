/*
 * While active, removes the Wall tag from the walls found at start and shows an effect. It calls
 * the ball's CorrectSpeed on both activation and reset, and each collision of the powered ball
 * gives the camera a short shake.
 */
using UnityEngine;

public class SpeedPowerUp : PowerUpBehaviour
{

	public GameObject _MyEffect;
	public float _SpeedMultiplier= 3;
	private GameObject[] _Walls;
	protected override void OnStart ()
	{
		
		_Walls = GameObject.FindGameObjectsWithTag("Wall");
		_MyPowerUpType = PowerUpType.SPEED;

	}
	protected override void OnUpdate ()
	{

	}


	protected override void ActivatePowerUp ()
	{
		foreach(GameObject wall in _Walls)
		{
			wall.tag = "Untagged";
		}
		_MyBallMovement.CorrectSpeed();
		_MyEffect.SetActive(true);
	}

	protected override void OnResetPowerUp ()
	{
		foreach(GameObject wall in _Walls)
		{
			// Only objects found in OnStart get the Wall tag back.
			wall.tag = "Wall";
		}
		_MyBallMovement.CorrectSpeed();
		_MyEffect.SetActive(false);
	}

	void OnCollisionEnter2D(Collision2D col)
	{
		if(PowerUpManager._PowerUps[(int)_MyPowerUpType].active && BallMovement._Powered)
			CameraShake.Shake (0.05f);

	}
}

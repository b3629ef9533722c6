using UnityEngine;

/// <summary>
/// The power-up on the stage: a ball touching it gets the power-up and the pick-up goes away.
/// </summary>
public class PowerUpPickup : MonoBehaviour {
	public PowerUpType type;
	private bool _Picked;

	void OnTriggerEnter2D(Collider2D col){
		// Once only, even if two balls touch it in the same step
		if(!_Picked && col.tag == "Ball" && col.GetComponent<BallMovement>() != null){
			_Picked = true;
			// Every PowerUpBehaviour on the ball hears it; the one of this type acts
			col.gameObject.SendMessage("PowerUPHit", type, SendMessageOptions.DontRequireReceiver);
			DataManager.NotifyAchievement(achievementType.Collect20PowerUps, 1);
			DataManager.NotifyAchievement(achievementType.Collect100PowerUps, 1);
			Destroy(gameObject);
		}
	}
}

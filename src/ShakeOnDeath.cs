using UnityEngine;

/// <summary>
/// Shakes the camera for the standard shake time on death.
/// </summary>
public class ShakeOnDeath : MonoBehaviour {

	public void OnDeath () {
		CameraShake.Shake(CameraShake._ShakeTime);
	}
}

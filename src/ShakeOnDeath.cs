using UnityEngine;

/// <summary>
/// Shakes the camera for 0.3 on death.
/// </summary>
public class ShakeOnDeath : MonoBehaviour {

	public void OnDeath () {
		CameraShake.Shake(0.3f);
	}
}

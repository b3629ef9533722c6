/*
 * Shakes the main camera in fixed steps while a static countdown runs, removing the previous
 * random offset before adding the next one, then removing the last offset when the countdown ends
 * so the camera settles where it started.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour {
	#region Variables
	private static float _ShakeCounter = -1.0f;
	public const float _ShakeTime = 0.3f; 
	public static float _ShakeAmount = 0.3f;
	private static Vector3 _LastShake = Vector3.zero;
	#endregion
	//
	#region Unity methods
	void FixedUpdate () {
		if (_ShakeCounter > 0) {
			Vector3 _Shake = new Vector2(Random.value, Random.value) * _ShakeAmount;
			Camera.main.transform.position += -_LastShake + _Shake;
			_LastShake = _Shake;
			_ShakeCounter -= Time.fixedDeltaTime;
		} else if (_ShakeCounter > -1) {
			Camera.main.transform.position -= _LastShake;
			_LastShake = Vector3.zero;
			_ShakeCounter = -1;
		}
	}
	#endregion
	//
	#region Custom methods
	public static void Shake(float shakeTime = _ShakeTime) {
		// Only lengthens a running shake, never shortens it.
		if (_ShakeCounter < shakeTime) {
			_ShakeCounter = shakeTime;
		}
	}
	#endregion
}

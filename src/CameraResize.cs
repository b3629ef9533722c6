/*
 * Once at start, scales the camera's orthographic size by the screen's height-to-width ratio times
 * 0.615, then clamps it to 9.9–10.9.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class CameraResize : MonoBehaviour {

	// Use this for initialization
	void Start () {

		
		GetComponent<Camera>().orthographicSize *= (float)Screen.height / (float)Screen.width *0.615f;
		GetComponent<Camera>().orthographicSize = Mathf.Clamp(GetComponent<Camera>().orthographicSize,9.9f,10.9f);
	}

}

/*
 * Turns the grayscale effect and its camera off while the ball is powered and back on otherwise,
 * checked every frame.
 */
using UnityEngine;

public class GreyscaleCamera : MonoBehaviour 
{
	public GrayscaleEffect _GrayscaleEffect;
	public Camera _MyCamera;

	void Update () 
	{
		if (BallMovement._Powered) {
			_GrayscaleEffect.enabled = false;
			_MyCamera.enabled = false;
		} else {
			_GrayscaleEffect.enabled = true;
			_MyCamera.enabled = true;
		}
	}
}

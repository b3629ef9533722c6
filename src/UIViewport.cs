using UnityEngine;

/// <summary>
/// Attaching this script to a camera lets you create a viewport into part of the screen.
/// It only works with orthographic cameras.
/// </summary>

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;

	Camera mCam;

	void Start ()
	{
		mCam = camera;

		if (sourceCamera == null)
		{
			sourceCamera = Camera.main;
		}
	}

	void LateUpdate ()
	{
		// We need both corners for this to work
		if (topLeft != null && bottomRight != null)
		{
			Vector3 p0 = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 p1 = sourceCamera.WorldToScreenPoint(bottomRight.position);

			// Viewport rects are screen fractions with y counted from the bottom, so the
			// bottom-right corner gives y. On an 800x600 screen, p0 (100,500) and p1 (300,200)
			// give x 0.125, y 0.33, width 0.25, height 0.5.
			Rect rect = new Rect(
				p0.x / Screen.width,
				p1.y / Screen.height,
				(p1.x - p0.x) / Screen.width,
				(p0.y - p1.y) / Screen.height);

			float targetSize = fullSize * rect.height;

			if (rect != mCam.rect) mCam.rect = rect;

			if (mCam.orthographicSize != targetSize)
			{
				mCam.orthographicSize = targetSize;
			}
		}
	}
}

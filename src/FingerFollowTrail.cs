/*
 * Draws a line from the parent to the current touch or held mouse position, collapsing it onto the
 * parent when there is no input.
 */
using UnityEngine;

public class FingerFollowTrail : MonoBehaviour 
{
	#region Variables
	public LineRenderer _MyTrail;
	public Material _MyMaterial;
	#endregion
	//
	#region Unity Methods
	void Start () 
	{
		if (_MyTrail == null) {
			_MyTrail = GetComponent<LineRenderer>();
		}
		if (_MyMaterial == null) {
			_MyMaterial = _MyTrail.material;
		}
	}
	void Update () 
	{
		if (Input.touchCount > 0) {
			// The first touch wins over the mouse, and only its x and y are kept.
			transform.position = new Vector3 (Camera.main.ScreenToWorldPoint(Input.GetTouch (0).position).x, Camera.main.ScreenToWorldPoint(Input.GetTouch (0).position).y);
		} else if (Input.GetMouseButton (0)) {
			transform.position = new Vector3(Camera.main.ScreenToWorldPoint(Input.mousePosition).x, Camera.main.ScreenToWorldPoint(Input.mousePosition).y);
		} else {
			transform.position = transform.parent.position;
		}
		// Both line ends are pinned to depth 5: point 0 follows the input and point 1 the parent.
		transform.position = new Vector3 (transform.position.x, transform.position.y, 5);
		_MyTrail.SetPosition (1, new Vector3 (transform.parent.position.x, transform.parent.position.y, 5));
		_MyTrail.SetPosition (0, transform.position);
	}
	#endregion
}

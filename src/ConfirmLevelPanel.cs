/*
 * Keeps the first started instance in the static reference and destroys this component on any
 * later one.
 */
using UnityEngine;


public class ConfirmLevelPanel : MonoBehaviour 
{
	public TweenAlpha _MyTween;

	public static ConfirmLevelPanel _Reference;
	void Start () 
	{
		if (_Reference == null) {
			_Reference = this;
		} else {
			Destroy(this);
		}
	}
}

/*
 * Passes its own trigger contacts on to a GoThroughPowerUp, taking the one on the parent when none
 * is assigned, so a child collider can drive it.
 */
using UnityEngine;

public class GoThroughCaller : MonoBehaviour {

	public GoThroughPowerUp _MyGoThoughBehaviour;

	// Use this for initialization
	void Start () {
		if(_MyGoThoughBehaviour == null)
			_MyGoThoughBehaviour = transform.parent.GetComponent<GoThroughPowerUp>();
	}
	
	void OnTriggerEnter2D(Collider2D col)
	{
		_MyGoThoughBehaviour.TriggerHit(col);
	}
}

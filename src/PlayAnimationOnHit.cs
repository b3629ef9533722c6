/*
 * Plays the _AnimName state on _MyAnimator whenever any collision begins, whatever hit it.
 */
using UnityEngine;

public class PlayAnimationOnHit : MonoBehaviour {
	public Animator _MyAnimator;
	public string _AnimName;

	void OnCollisionEnter2D(Collision2D col){
		_MyAnimator.Play(_AnimName);
	}
}

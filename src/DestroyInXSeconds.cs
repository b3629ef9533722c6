/*
 * Destroys its game object after the set seconds, first sending OnDeath, which no component has to
 * handle.
 */
using UnityEngine;

public class DestroyInXSeconds : MonoBehaviour {

	public float _Seconds = 1.0f;

	void Start()
	{
		Invoke ("MyDestroy", _Seconds);
	}
	void MyDestroy()
	{
		gameObject.SendMessage ("OnDeath", SendMessageOptions.DontRequireReceiver);
		Destroy (gameObject);
	}
}

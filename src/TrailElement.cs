using UnityEngine;

/// <summary>
/// Shrinks linearly to zero over _LifeTime, then is destroyed.
/// </summary>
public class TrailElement : MonoBehaviour {


	public float _LifeTime;
	float _RemainingTime;
	Vector3 _BaseSize;
	
	// Use this for initialization
	void Start () {
	
		// _LifeTime must be set before Start runs. CirclesTrail sets it right after Instantiate.
		Destroy (gameObject, _LifeTime);
		_BaseSize = transform.localScale;
		_RemainingTime = _LifeTime;
	}
	
	// Update is called once per frame
	void Update () {
		transform.localScale = _BaseSize* _RemainingTime/_LifeTime;
		_RemainingTime-= Time.deltaTime;
	}
}

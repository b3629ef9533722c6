/*
 * Animates a projectile. It grows in over _CreationTime. When Fling is called, it flies in a
 * straight line to the target over _FlingTime, spawns a hit effect, and goes back to its starting
 * local position to grow in again. A counter at zero means that phase is idle; a negative counter
 * marks the frame just after the phase ends.
 */
using UnityEngine;

public class ShootPowerUpParticle : MonoBehaviour {
	public float _CreationTime = .2f;
	private float _CreationTimeCounter;
	private Vector3 _InitialScale;
	
	public float _FlingTime = .1f;
	private float _FlingTimeCounter;
	private Vector3 _Target;
	public SimpleRotate _MySimpleRotate;
	private Vector3 _InitialPosition;
	private Vector3 _ShootingPosition;
	public GameObject _HitEffect;
	// Use this for initialization
	void Start () {
		_InitialPosition = transform.localPosition;
		if(_MySimpleRotate == null)
		{
			_MySimpleRotate = GetComponent<SimpleRotate>();
		}
	}
	void Init()
	{
		// The current scale becomes the grow-in target, so Init must run while the object is at
		// full size.
		_InitialScale = transform.localScale;
		transform.localScale = Vector3.zero;
		_CreationTimeCounter = _CreationTime;
		transform.localPosition = _InitialPosition;
		_MySimpleRotate.enabled = true;

	}
	// Update is called once per frame
	void Update () {
		if(_CreationTimeCounter> 0)
		{
			// Example: a 0.2 s creation time with 0.05 s left gives (0.2 - 0.05) / 0.2 = three
			// quarters of full size.
			transform.localScale = _InitialScale * (_CreationTime - _CreationTimeCounter)/_CreationTime;
			_CreationTimeCounter -= Time.deltaTime;
		}
		else if( _CreationTimeCounter != 0)
		{
			// Snaps to full size once the counter passes zero, then zeroes the counter so this
			// happens only once.
			transform.localScale = _InitialScale;
			_CreationTimeCounter = 0;
		}
		if(_FlingTimeCounter>0)
		{
			// Moves in world space from where Fling was called, ignoring any parent movement
			// during the flight.
			transform.position =Vector3.Lerp(_ShootingPosition,_Target,(_FlingTime - _FlingTimeCounter)/ _FlingTime);
			_FlingTimeCounter-=Time.deltaTime;
		}
		else if(_FlingTimeCounter!=0)
		{
			// Reached on the frame after the flight ends; the hit effect appears where the
			// projectile stopped, then Init sends it home.
			Instantiate(_HitEffect, transform.position,transform.rotation);
			Init();
			_FlingTimeCounter = 0;

				
		}
	}
	public void Fling(Vector3 target)
	{
		_FlingTimeCounter = _FlingTime;
		_ShootingPosition = transform.position;
		// Rotation stops during the flight, and Init turns it back on.
		_MySimpleRotate.enabled = false;
		_Target = target;
	}
}

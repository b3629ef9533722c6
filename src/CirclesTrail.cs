/*
 * Drops copies of a trail prefab behind the object each time it has moved a set distance. Each
 * copy takes the parent's sprite color at 0.4 alpha and is turned to face the parent's velocity.
 * Distance builds up in FixedUpdate and is kept squared, so it can be compared with a squared
 * threshold. The spawn check runs before the current step is added, so a copy appears one physics
 * step after the threshold is crossed.
 */
using UnityEngine;

public class CirclesTrail : MonoBehaviour {

	public GameObject _TrailElement;
	public float _DistanceBetweenElements;
	public float _LifeTimeOfElements;

	float _SquareDistanceSinceLastElement;
	float _SquareDistanceBetweenElements;
	Vector2 _LastPosition;

	// Use this for initialization
	void Start () {
		_LastPosition = new Vector2(transform.position.x, transform.position.y);
		// Compared against the squared distance travelled, so the threshold is squared once here.
		_SquareDistanceBetweenElements = _DistanceBetweenElements*_DistanceBetweenElements;
	}
	
	void FixedUpdate () {

		// While a wave is starting, nothing is spawned and _LastPosition is not updated, so the
		// first step afterwards counts all the movement made in the meantime.
		if(GameManager._Reference !=null && GameManager._GameState== GameState.WAVE_START)
			return;

		if(_SquareDistanceSinceLastElement >= _SquareDistanceBetweenElements)
		{
			// Resetting to zero throws away any overshoot, so copies end up at least the set
			// distance apart rather than exactly that far.
			_SquareDistanceSinceLastElement = 0;
			GameObject newTrail= Instantiate(_TrailElement, transform.position, transform.rotation) as GameObject;
			// Atan2(-vx, vy) is the angle from +Y to the parent's velocity; for velocity (1,0) it
			// gives -90 degrees, which turns the copy's up axis toward the motion.
			float angle = Mathf.Atan2(-transform.parent.rigidbody2D.velocity.x,transform.parent.rigidbody2D.velocity.y) * Mathf.Rad2Deg;
			newTrail.transform.rotation = Quaternion.AngleAxis(angle,Vector3.forward);
			newTrail.GetComponent<SpriteRenderer>().color = new Color(transform.parent.GetComponent<SpriteRenderer>().color.r,transform.parent.GetComponent<SpriteRenderer>().color.g,transform.parent.GetComponent<SpriteRenderer>().color.b,0.4f);
			TrailElement trail = newTrail.GetComponent<TrailElement>();
			// _LifeTime is only set when the prefab has a TrailElement component.
			if(trail !=null)
				trail._LifeTime = _LifeTimeOfElements;

		}

		Vector2 currPosition = new Vector2(transform.position.x, transform.position.y);


		
		// Adds the length of each step to the distance travelled and keeps its square.
		_SquareDistanceSinceLastElement = Mathf.Pow(Mathf.Sqrt(_SquareDistanceSinceLastElement) + (currPosition - _LastPosition).magnitude, 2);
		_LastPosition = currPosition;

	}
}

/*
 * Menu version of the multiball fan. Each time it is enabled, it spawns extra balls around the
 * parent's velocity at the parent's current speed, setting their Rigidbody2D velocity directly. It
 * destroys them when disabled.
 */
using UnityEngine;
using System.Collections.Generic;


public class MenuExtraBall : MonoBehaviour
{
	public GameObject _ExtraBall;
	public int _NumberOfExtraBalls;
	private float _Speed;
	private List<GameObject> _ExtraBalls = new List<GameObject>();


	void OnEnable()
	{
		// Speed is copied from the parent's current speed, so a parent at rest gives extra balls
		// at rest.
		_Speed =  transform.parent.rigidbody2D.velocity.magnitude;
		for(int i=0; i<_NumberOfExtraBalls; i++)
		{

			Vector2 v1 = transform.parent.rigidbody2D.velocity;

			// Same fan as the multiball power-up: 10-degree steps, with 10 degrees added to
			// non-negative offsets.
			float tosub = (i - _NumberOfExtraBalls/2f)*10;
			float angle = Vector2.Angle(Vector2.up,v1);
			angle+=tosub +(tosub<0?0:10);

			Vector3 cross = Vector3.Cross(Vector2.up,v1);
			if(cross.z > 0){
				angle = 360 -angle;
			}
			v1 = new Vector2(Mathf.Sin(Mathf.Deg2Rad * angle),Mathf.Cos(Mathf.Deg2Rad * angle));

			_ExtraBalls.Add(Instantiate(_ExtraBall,transform.position, transform.rotation) as GameObject);
			Rigidbody2D  rgbd = _ExtraBalls[_ExtraBalls.Count-1].GetComponent<Rigidbody2D>();
			rgbd.velocity = v1.normalized * _Speed;
		}
	
	
	}

	void OnDisable()
	{
		foreach(GameObject ball in _ExtraBalls)
		{
			Destroy(ball);
		}
		_ExtraBalls.Clear ();
		
	}

}

/*
 * Spawns _ChildNumber copies of _ObstacleChild at this position, either when the obstacle dies or
 * on every hit, as _InstantiateEvent selects. Both handlers share their names with
 * ObstacleBehaviour's. They spawn only while that sibling component is enabled, so a cowering or
 * shielded obstacle spawns nothing.
 */
using UnityEngine;

public enum motherType { DEATH, HIT }

public class ObstacleMother: MonoBehaviour{
	public GameObject _ObstacleChild;
	public int _ChildNumber = 3;
	public motherType _InstantiateEvent;
	private ObstacleBehaviour _MyObstacleBehaviour;

	void Awake(){
		_MyObstacleBehaviour = GetComponent<ObstacleBehaviour>();
	}

	public void OnDeath(){
		if(_InstantiateEvent == motherType.DEATH && _MyObstacleBehaviour.enabled){
			GiveBirth();
		}
	}

	public void ReceiveDamage(float damage){	//To allow for this to have ObstacleBehaviour inside it, similar to ProtectedObstacle
		if(_InstantiateEvent == motherType.HIT && _MyObstacleBehaviour.enabled){
			GiveBirth();
		}
	}

	void GiveBirth(){
		for(int i = 0; i < _ChildNumber; i++){
			GameObject child = Instantiate(_ObstacleChild, transform.position, transform.rotation) as GameObject;
			// Each child is made dynamic and thrown at a random speed of up to 3 on each axis, so
			// the children scatter.
			child.rigidbody2D.isKinematic = false;
			child.rigidbody2D.velocity = new Vector2(Random.Range(-3f, 3f), Random.Range(-3f, 3f));
			// Children sit under the WaveManager and are added to its _CurrentObstacles list once.
			child.transform.parent = WaveManager._Reference.transform;
			if(WaveManager._Reference != null && !WaveManager._Reference._CurrentObstacles.Contains(child)){
				WaveManager._Reference._CurrentObstacles.Add(child);
			}
		}
	}


}

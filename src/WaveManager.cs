using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Spawns the waves LevelReader parsed as its own children and says when the destructible ones are
/// gone. In endless mode a cleared wave brings the next endless wave instead of ending.
/// </summary>
public class WaveManager : MonoBehaviour {
	public static WaveManager _Reference;
	public bool _Endless;
	public bool _Ended;
	public List<GameObject> _CurrentObstacles = new List<GameObject>();

	private int _EndlessWave;	// endless waves reached since LaunchWave, not wrapped
	// Members of chained circles, grouped by the MoveInfo their circle shares
	private Dictionary<GameObject, MoveInfo> _Chains = new Dictionary<GameObject, MoveInfo>();

	void Awake(){
		_Reference = this;
	}

	public void LaunchWave(){
		_Ended = false;
		_CurrentObstacles.Clear();
		_Chains.Clear();
		_EndlessWave = 0;
		if(!_Endless){
			SpawnWave(LevelReader._Reference._Worlds[DataManager._StartingWorld].waves[GameManager._CurrentWave]);
		}else{
			SpawnWave(LevelReader._Reference._EndlessWaves[0]);
		}
	}

	public void OnObstacleDeath(GameObject obstacle){
		_CurrentObstacles.Remove(obstacle);

		// The rest of a chained circle goes with it
		MoveInfo chain;
		if(_Chains.TryGetValue(obstacle, out chain)){
			List<GameObject> members = new List<GameObject>();
			foreach(KeyValuePair<GameObject, MoveInfo> member in _Chains){
				if(member.Value == chain){
					members.Add(member.Key);
				}
			}
			foreach(GameObject member in members){
				_Chains.Remove(member);
				if(member != obstacle && member != null){
					_CurrentObstacles.Remove(member);
					Destroy(member);
				}
			}
		}
	}

	// Decided here and not in OnObstacleDeath: a dying mother adds its children in the same frame
	void Update(){
		if(_Ended || GameManager._GameState != GameState.IN_WAVE){
			return;
		}
		for(int i = _CurrentObstacles.Count - 1; i >= 0; i--){
			// Destroyed, or nothing breakable left inside it
			if(_CurrentObstacles[i] == null || _CurrentObstacles[i].GetComponentInChildren<ObstacleBehaviour>(true) == null){
				_CurrentObstacles.RemoveAt(i);
			}
		}
		if(_CurrentObstacles.Count > 0){
			return;
		}

		if(!_Endless){
			_Ended = true;
		}else{
			_EndlessWave++;
			Wave wave = LevelReader._Reference._EndlessWaves[_EndlessWave % LevelReader._Reference._EndlessWaves.Count];
			SpawnWave(wave);
			GameManager._Reference._WaveTimeCurrent += wave.time;
			if(_EndlessWave == 4){
				DataManager.NotifyAchievement(achievementType.ReachEndlessWave5, 1);
			}else if(_EndlessWave == 14){
				DataManager.NotifyAchievement(achievementType.ReachEndlessWave15, 1);
			}
		}
	}

	void SpawnWave(Wave wave){
		foreach(Obstacle obstacle in wave.obstacles){
			SpawnObstacle(obstacle);
		}
	}

	void SpawnObstacle(Obstacle info){
		MoveInfo move = info.moveInfo;
		bool moving = move.moveSpeed != 0 && move.moveDistance != Vector2.zero;

		// position is the centre of the path; the obstacle starts moveOffset away from it
		Vector3 position = info.position;
		if(moving){
			position += (Vector3)move.moveOffset;
		}
		GameObject obstacle = Instantiate(info.obstacle, position, info.obstacle.transform.rotation) as GameObject;
		obstacle.transform.Rotate(0f, 0f, info.rotation, Space.World);
		obstacle.transform.parent = transform;

		// What the level leaves out (0, alpha 0) keeps the prefab's value
		if(info.size > 0){
			obstacle.transform.localScale = info.obstacle.transform.localScale * info.size;
		}
		ObstacleBehaviour behaviour = obstacle.GetComponentInChildren<ObstacleBehaviour>(true);
		if(info.color.a > 0){
			SpriteRenderer sprite = null;
			if(behaviour != null){
				sprite = behaviour._MySpriteRenderer;
			}
			if(sprite == null){
				sprite = obstacle.GetComponentInChildren<SpriteRenderer>();
			}
			if(sprite != null){
				sprite.color = info.color;
			}
		}
		if(info.hitPoints > 0){
			// ObstacleBehaviour.Start copies _HitPoints into _CurrentHitPoints
			foreach(ObstacleBehaviour part in obstacle.GetComponentsInChildren<ObstacleBehaviour>(true)){
				part._HitPoints = info.hitPoints;
			}
		}

		if(moving){
			// OnEnable already ran inside AddComponent, so it runs again with the fields set
			SimpleMovement movement = obstacle.AddComponent<SimpleMovement>();
			movement.enabled = false;
			movement._Speed = move.moveSpeed;
			movement._Distance = move.moveDistance;
			movement._Position = move.moveOffset;
			movement.enabled = true;
		}
		if(move.rotationSpeed != 0){
			SimpleRotate rotate = obstacle.AddComponent<SimpleRotate>();
			rotate._Speed = move.rotationSpeed;
			// No pivot given: spins in place
			if(move.rotationPivot == Vector2.zero){
				rotate._CenterPivot = true;
			}else{
				rotate._Pivot = move.rotationPivot;
			}
		}

		// Unbreakable and damaging obstacles don't count for the end of the wave
		if(behaviour != null){
			_CurrentObstacles.Add(obstacle);
			if(info.chainDestroy){
				_Chains[obstacle] = move;
			}
		}
	}
}

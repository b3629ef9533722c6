using UnityEngine;

/// <summary>
/// Moves the paddle along x with the finger (touch mode) or the tilt (tilt mode) while a wave is
/// being played, and brings it back to its starting place between waves.
/// </summary>
public class PaddleMovement : MonoBehaviour {
	public float _TiltSpeed = 20f;

	private Vector3 _StartPosition;
	private Vector3 _RepositionFrom;
	private float _RepositionTime;
	private float _RepositionCounter;

	void Awake(){
		_StartPosition = transform.position;
	}

	public void Reposition(float seconds){
		_RepositionFrom = transform.position;
		_RepositionTime = seconds;
		_RepositionCounter = seconds;
	}

	void Update(){
		// A running reposition wins over the player's input
		if(_RepositionCounter > 0f){
			_RepositionCounter -= Time.deltaTime;
			transform.position = Vector3.Lerp(_StartPosition, _RepositionFrom, Mathf.Max(_RepositionCounter, 0f) / _RepositionTime);
			return;
		}

		if(GameManager._GameState != GameState.MOVE_PADDLE && GameManager._GameState != GameState.IN_WAVE){
			return;
		}

		Vector3 position = transform.position;
		if(DataManager._Reference.controlModeTouch){
			if(Input.touchCount > 0){
				position.x = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position).x;
			}else if(Input.GetMouseButton(0)){
				position.x = Camera.main.ScreenToWorldPoint(Input.mousePosition).x;
			}
		}else{
			position.x += Input.acceleration.x * DataManager._Reference.sensitivity * _TiltSpeed * Time.deltaTime;
		}
		position.x = Mathf.Clamp(position.x, GameManager._MinX, GameManager._MaxX);
		transform.position = position;
	}
}

/*
 * When this obstacle dies, every collider within _Range that is tagged "Obstacle" and has an
 * ObstacleCoward is made to cower. Its ObstacleBehaviour is disabled so hits are ignored, its
 * sprite turns grey and its eyes change. Update then fades the colour back over _CoweringTime
 * before re-enabling the behaviour and restoring the eyes. OnDeath is reached through
 * ObstacleBehaviour's broadcast.
 */
using UnityEngine;

[RequireComponent(typeof(ObstacleBehaviour))]
public class ObstacleCoward : MonoBehaviour {
	public float _CoweringTime = 2f;
	private bool _Cowering;
	private float _CoweringCounter;
	private ObstacleBehaviour _MyObstacleBehaviour;
	private Color _MyColor;
	public Sprite _CoweringEyes;
	private Sprite _InitialEyes;
	public float _Range = 1f;
	
	void Start(){
		_MyObstacleBehaviour = GetComponent<ObstacleBehaviour>();
	}
	
	public void OnDeath(){
		Collider2D[] neighbors = Physics2D.OverlapCircleAll(transform.position, _Range);
		foreach(Collider2D neighbor in neighbors){
			if(neighbor.tag == "Obstacle" && neighbor.GetComponent<ObstacleCoward>() != null){
				neighbor.GetComponent<ObstacleCoward>().OnNeighboringDeath();
			}
		}
	}
	
	public void OnNeighboringDeath(){
		// Repeat calls while cowering are ignored, so the saved colour and eyes are not
		// overwritten by the grey ones.
		if(!_Cowering){
			_CoweringCounter = _CoweringTime;
			_MyObstacleBehaviour.enabled = false;
			_MyColor = _MyObstacleBehaviour._MySpriteRenderer.color;
			_MyObstacleBehaviour._MySpriteRenderer.color = Color.grey;
			_Cowering = true;
			_InitialEyes = _MyObstacleBehaviour._InitEyes;
			_MyObstacleBehaviour._MyEyesRenderer.sprite = _CoweringEyes;
		}
	}
	
	void Update(){
		if(_Cowering){
			if(_CoweringCounter > 0){
				_CoweringCounter -= Time.deltaTime;
				// Progress runs from -1 to 1 and Lerp clamps it, so the colour stays grey for the
				// first half. With _CoweringTime 2 and 0.5 s left, progress is 0.5, halfway back.
				float progress =  1 - (_CoweringCounter/_CoweringTime) * 2;
				Color lerpedColor = (new Color(Mathf.Lerp(Color.grey.r, _MyColor.r,progress),
				                          Mathf.Lerp(Color.grey.g, _MyColor.g,progress),
				                          Mathf.Lerp(Color.grey.b, _MyColor.b,progress)));
				_MyObstacleBehaviour._MySpriteRenderer.color = lerpedColor;
			}else{
				_MyObstacleBehaviour.enabled = true;
				_MyObstacleBehaviour._MySpriteRenderer.color = _MyColor;
				_Cowering = false;
				_MyObstacleBehaviour._MyEyesRenderer.sprite = _InitialEyes;
			}
		}
	}
}

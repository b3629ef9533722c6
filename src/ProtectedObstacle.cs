/*
 * Shields a core obstacle behind child ObstacleBehaviour parts. The core's behaviour is disabled
 * at start, so it ignores damage. Each Update checks whether every part is gone; once they are, it
 * enables the core, moves it to the "GoThroughObstacle" layer, swaps its eyes and enables
 * _ScriptsToActivate. After that _SpritesToAnimate grow and fade before being destroyed. Once the
 * core is destroyed, the whole object broadcasts OnDeath and destroys itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProtectedObstacle : MonoBehaviour {
	public ObstacleBehaviour _Core;
	private List<ObstacleBehaviour> _Parts = new List<ObstacleBehaviour>();
	public MonoBehaviour[] _ScriptsToActivate;
	public Sprite _UnprotectedEyesSprite;
	private bool _Exposed;
	public SpriteRenderer[] _SpritesToAnimate;
	private float _AnimTime = 0.4f;

	void Start(){
		// Inactive children are included, and every ObstacleBehaviour found other than the core
		// becomes a part.
		ObstacleBehaviour[] obsChildren = GetComponentsInChildren<ObstacleBehaviour>(true);
		for(int i = 0; i < obsChildren.Length; i++){
			if(obsChildren[i] != _Core){
				_Parts.Add(obsChildren[i]);
			}
		}
		_Core.enabled = false;
	}

	void Update(){
		if(!_Exposed){
			bool death = true;
			for(int i = 0; i < _Parts.Count; i++ ){
				// Destroyed Unity objects compare equal to null, so a destroyed part counts as
				// dead. With no parts at all, the core is exposed on the first frame.
				if(_Parts[i] != null)
					death = false;
			}
			if(death){
				_Exposed = true;
				_Core.enabled = true;
				_Core.gameObject.layer = LayerMask.NameToLayer("GoThroughObstacle");
				if(_UnprotectedEyesSprite != null){
					_Core._MyEyesRenderer.sprite = _UnprotectedEyesSprite;
				}
				if(_ScriptsToActivate.Length > 0){
					foreach(MonoBehaviour script in _ScriptsToActivate){
						script.enabled = true;
					}
				}
			}
		}else{
			if(_AnimTime > 0 && _SpritesToAnimate != null && _SpritesToAnimate.Length > 0){
				for(int i = 0; i < _SpritesToAnimate.Length; i++){
					_SpritesToAnimate[i].transform.localScale += Vector3.one * 0.1f;
					// Alpha is _AnimTime × 5: 2 at the start, 1 after 0.2 s, and near 0 when the
					// 0.4 s run ends. Scale grows by 0.1 per frame, so the total growth depends on
					// frame rate.
					_SpritesToAnimate[i].color = new Color(_SpritesToAnimate[i].color.r, _SpritesToAnimate[i].color.g, _SpritesToAnimate[i].color.b, (_AnimTime * 5));
				}

				_AnimTime -= Time.deltaTime;
			}else if(_SpritesToAnimate != null){
				for(int i = 0; i < _SpritesToAnimate.Length; i++){
					Destroy(_SpritesToAnimate[i].gameObject);
				}
				_SpritesToAnimate = null;
			}
			if(_Core == null){
				gameObject.BroadcastMessage("OnDeath",SendMessageOptions.DontRequireReceiver);
				Destroy(gameObject);
			}
		}
	}

}

/*
 * Keeps an obstacle's hit points and plays its hit feedback. A hit smaller than the remaining
 * points plays a sound and enlarges the sprite by _HitSize. It also shows the blink eyes and
 * starts the blink timer, which FixedUpdate counts down while jittering the sprite and shrinking
 * it back. A hit at least as large as the remaining points plays the death sound, broadcasts
 * OnDeath to this object and its children, destroys the object and reports to the destroy
 * achievements. This class's own OnDeath then tells WaveManager. ReceiveDamage does nothing while
 * the component is disabled, and other components use that to make the obstacle ignore hits.
 */
using UnityEngine;

public class ObstacleBehaviour : MonoBehaviour {
	public  float  _HitPoints = 10f;
	public  float  _CurrentHitPoints;
	public float _BlinkTime = 0.3f;
	/// <summary>
	/// Blink state: above 0 the blink is running, from 0 down to just above -1 one reset step is
	/// pending, and -1 means idle.
	/// </summary>
	private float _BlinkCounter = -1f;
	public float _ShakeAmount;
	public float _HitSize = 1.2f;
	public Sprite _BlinkEyes;
	[System.NonSerialized]
	public Sprite _InitEyes;
	public Sprite _PanicEyes;
	public float _Value = 1f;
	private Vector3 _InitSize;
	public SpriteRenderer _MyEyesRenderer;
	public SpriteRenderer _MySpriteRenderer;
	private Transform _MySpriteTransform;
	/// <summary>
	/// Jitter offset applied on the previous step. It is subtracted before the new one is added, so
	/// the sprite shakes around its rest position instead of drifting away.
	/// </summary>
	private Vector3 _LastShake = Vector3.zero;
	private bool _Cow;
	private bool _Dead;

	void Start(){
		if(_MySpriteRenderer == null){
			_MySpriteRenderer = GetComponentInChildren<SpriteRenderer>();
		}
		_MySpriteTransform = _MySpriteRenderer.transform;
		_CurrentHitPoints = _HitPoints;
		if(_MyEyesRenderer != null){
			_InitEyes = _MyEyesRenderer.sprite;
		}
		_InitSize = _MySpriteTransform.localScale;
		_BlinkCounter = -1f;
		if(gameObject.name.Contains("HellBovine")){
			_Cow = true;
		}
		if(_CurrentHitPoints < 2){
			_MySpriteRenderer.color = ColorStandards.reference._Colors[8];
		}
	}

	public void ReceiveDamage(float damage){
		if(enabled && !_Dead){
			// Equal damage also kills: with 3 points left, a hit of 3 takes the death branch.
			if(_CurrentHitPoints > damage){
				SoundManager._Reference.Play(_Cow ? Sound.Cow : Sound.ObstacleDamaged);
				_CurrentHitPoints -= damage;
				_MySpriteTransform.localScale = _MySpriteTransform.localScale * _HitSize;
				if(_BlinkEyes != null && _MyEyesRenderer != null){
					_MyEyesRenderer.sprite = _BlinkEyes;
				}
				_BlinkCounter = _BlinkTime;
				if(_CurrentHitPoints < 2){
					SetOneHit();
				}
			}else{
				SoundManager._Reference.Play(Sound.ObstacleDeath);
				// Dead until the destroy takes effect, so a second hit in this frame can't die again.
				_Dead = true;
				BroadcastMessage("OnDeath");
				Destroy(gameObject);
				//Notify achievement
				DataManager.NotifyAchievement(achievementType.Destroy99Enemies, 1);
				DataManager.NotifyAchievement(achievementType.Destroy300Enemies, 1);
				DataManager.NotifyAchievement(achievementType.Destroy1000Enemies, 1);
				DataManager.NotifyAchievement(achievementType.Destroy5000Enemies, 1);
			}
		}
	}

	void FixedUpdate(){
		if(_BlinkCounter > 0){
			Vector3 shake = new Vector3(Random.value, Random.value, 0) * _ShakeAmount;
			_MySpriteTransform.position += -_LastShake + shake;
			_LastShake = shake;
			// Scale eases from _HitSize back to 1 over the blink. With _HitSize 1.2, _BlinkTime
			// 0.3 and 0.15 left, the sprite is 1.1 times its start size.
			_MySpriteTransform.localScale = _InitSize * (1 + (_HitSize-1) *(_BlinkCounter/_BlinkTime));
			_BlinkCounter -= Time.fixedDeltaTime;
		}else if(_BlinkCounter > -1){
			_MySpriteTransform.position -= _LastShake;
			_LastShake = Vector3.zero;
			if(_MyEyesRenderer != null){
				_MyEyesRenderer.sprite = _InitEyes;
			}
			_MySpriteTransform.localScale = _InitSize;
			_BlinkCounter = -1;
		}
	}

	void OnDeath(){
		WaveManager._Reference.OnObstacleDeath(gameObject);
	}

	private Color GetDamageColor(){
		float damageProportional = (_CurrentHitPoints - 1)/(_HitPoints-1);
		return new Color(1f - (damageProportional * 0.5f), damageProportional * 0.5f + 0.5f, 0.2f);
	}

	/// <summary>
	/// Replacing _InitEyes makes the blink reset, and any later ObstacleCoward restore, show the
	/// panic eyes from then on.
	/// </summary>
	private void SetOneHit(){
		_MySpriteRenderer.color = ColorStandards.reference._Colors[8];
		if(_PanicEyes != null){
			_InitEyes = _PanicEyes;
		}
	}

}

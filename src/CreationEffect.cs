/*
 * Keeps a spawned object invisible, non-colliding and with its obstacle behaviour off while its
 * creation effect plays, then turns everything back on once the effect object is destroyed.
 */
using UnityEngine;

public class CreationEffect : MonoBehaviour 
{
	public SpriteRenderer[] _MySpriteRenderer;
	public Collider2D[] _MyColliders;
	public ObstacleBehaviour _MyBehaviour;
	public GameObject _CreationEffectPrefab;
	GameObject _MyCreationEffect;

	void Start()
	{
		// Empty inspector lists fall back to every sprite renderer and collider found on this
		// object and its children.
		if (_MySpriteRenderer.Length < 1)
			_MySpriteRenderer = GetComponentsInChildren<SpriteRenderer> ();
		if (_MyColliders.Length < 1)
			_MyColliders = GetComponentsInChildren<Collider2D> ();
		if (_MyBehaviour == null)
			_MyBehaviour = GetComponent<ObstacleBehaviour>();
		
		_MyCreationEffect = Instantiate (_CreationEffectPrefab, transform.position, transform.rotation) as GameObject;
		ParticleSystem _MyCreationEffectParticleSystem = _MyCreationEffect.GetComponent<ParticleSystem> ();
		if (_MyCreationEffectParticleSystem != null && _MySpriteRenderer.Length > 0) {
			_MyCreationEffectParticleSystem.startColor = _MySpriteRenderer[0].color;
		}

		foreach (SpriteRenderer s in _MySpriteRenderer) {
			s.enabled = false;
		}
		foreach (Collider2D c in _MyColliders) {
			c.enabled = false;
		}
		if (_MyBehaviour != null) {
			_MyBehaviour.enabled = false;
		}
	}

	void Update()
	{
		// A destroyed effect compares equal to null under Unity's rules, which signals that the
		// effect is over.
		if (_MyCreationEffect == null) {
			foreach (SpriteRenderer s in _MySpriteRenderer) {
				s.enabled = true;
			}
			foreach (Collider2D c in _MyColliders) {
				c.enabled = true;
			}
			if (_MyBehaviour != null) {
				_MyBehaviour.enabled = true;
			}
			// Disabling itself stops Update, so the parts are re-enabled only once.
			enabled = false;
		}
	}
}

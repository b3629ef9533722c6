using UnityEngine;

/// <summary>
/// Awards _ScoreWorth per hit and again on death.
/// </summary>
public class ScoreBehaviour : MonoBehaviour {
	public float _ScoreWorth = 50;
	public SpriteRenderer _MySpriteRenderer;
	ObstacleBehaviour _MyObstacleBehaviour;
	
	public void ReceiveDamage(float damage){	//When we let it be recognized as the ObstacleBehaviour
		_MyObstacleBehaviour = GetComponent<ObstacleBehaviour>();
		// No ObstacleBehaviour means every hit scores; a disabled one means none do.
		if(_MyObstacleBehaviour == null || _MyObstacleBehaviour.enabled){
			ScoreManager._Reference.AddScore(_ScoreWorth, transform.position, transform.lossyScale, _MySpriteRenderer.color, _MySpriteRenderer.sprite);
		}
	}


	public void OnDeath(){	//When we let it be recognized as the ObstacleBehaviour
		ScoreManager._Reference.AddScore(_ScoreWorth, transform.position, transform.lossyScale, _MySpriteRenderer.color, _MySpriteRenderer.sprite);
	}

}

using UnityEngine;

/// <summary>
/// The score popup shown where an obstacle was hit; ScoreManager fills it in.
/// </summary>
public class ScoreInGame : MonoBehaviour {
	public SpriteRenderer _MySpriteRenderer;
	public TextMesh _MyTextMesh;
}

/*
 * Fills a world's level panel with one button per wave, laid out four per row, and titles the
 * panel with the world's name.
 */
using UnityEngine;

public class LevelPanel : MonoBehaviour 
{
	public int world;
	public UILabel label;
	public GameObject levelButtonPrefab;
	public Vector2 distanceBetweenButtons;
	public Vector2 offsetPosition;
	public GameObject[] exitButtons = new GameObject[2];

	void Awake()
	{
		world = FindObjectOfType<WorldPanel> ().currentWorld;
		for (int i = 0; i < LevelReader._Reference._Worlds[world].waves.Count; i++)
		{
			Vector2 pos = new Vector2();
			// Index 5, for example, lands in column 1 and row 1, each shifted by the offset before
			// scaling.
			pos.x = distanceBetweenButtons.x * (i % 4 - offsetPosition.x);
			pos.y = -distanceBetweenButtons.y * (i / 4 - offsetPosition.y);
			LevelButton b = (Instantiate(levelButtonPrefab, pos, transform.rotation) as GameObject).GetComponent<LevelButton>();
			b.gameObject.transform.parent = transform;
			b._Level = i;
			b._World = world;
		}
	}
	void Start()
	{
		label.text = LevelReader._Reference._Worlds [world].name;
		// Reassigns the world to every child button, since the panel's world may be set after
		// Awake built them.
		foreach (LevelButton b in GetComponentsInChildren<LevelButton>()) {
			b._World = world;
		}
	}
}

/*
 * Builds the world menu once, while no level panels are stored. For each world it creates a hidden
 * level panel beside this one and a world button in the scroll view. Tweens are wired so that a
 * button opens its panel and hides this one, and each panel's exit buttons bring this one back.
 */
using UnityEngine;

public class WorldPanel : MonoBehaviour 
{
	public GameObject wolrdButtonPrefab;
	public GameObject levelPanelPrefab;
	public Vector2 distanceBetweenButtons;
	public Vector2 offsetPosition;
	public Transform scrollView;
	public int currentWorld;

	public LevelPanel[] levelpanels;

	void Start()
	{
		OnStart ();
	}

	public void OnStart()
	{
		if (levelpanels.Length == 0) {
			levelpanels = new LevelPanel[LevelReader._Reference._Worlds.Count];
			// The last index is left out of the loop unless the cow world's first level is
			// unlocked.
			int maxWorld = LevelReader._Reference._Worlds.Count - 1;
			// The cow world is counted only when its first level is not locked.
			if(DataManager._Reference.levelsInfo[LevelReader._CowWorldIndex][0].state != levelState.Locked)
				maxWorld ++;
			// The shared currentWorld field is the loop counter, so it holds the index being built
			// during each Instantiate call, which LevelPanel.Awake reads.
			for (currentWorld = 0; currentWorld < maxWorld; currentWorld++) {
				Vector2 pos = new Vector2 ();
				// Buttons zigzag between two columns and step one row down per world.
				pos.x = distanceBetweenButtons.x * (currentWorld % 2 - offsetPosition.x);
				pos.y = -distanceBetweenButtons.y * (currentWorld - offsetPosition.y);

				GameObject newLevelPanel = (Instantiate (levelPanelPrefab)) as GameObject;
				newLevelPanel.transform.parent = transform.parent;
				newLevelPanel.transform.localScale = Vector3.one;
				LevelPanel l = newLevelPanel.GetComponent<LevelPanel> ();
				l.world = currentWorld;
				foreach (GameObject g in l.exitButtons) {
					UIPlayTween t = g.AddComponent<UIPlayTween> ();
					t.tweenTarget = gameObject;
					t.ifDisabledOnPlay = AnimationOrTween.EnableCondition.EnableThenPlay;
					t.playDirection = AnimationOrTween.Direction.Reverse;
				}
				newLevelPanel.SetActive (false);
				levelpanels[currentWorld] = l;

				GameObject instance = (Instantiate (wolrdButtonPrefab, pos, transform.rotation)) as GameObject;
				instance.transform.parent = scrollView.transform;
				instance.transform.localScale = Vector3.zero;
				instance.GetComponent<WorldButton> ()._World = currentWorld;
				// Buttons start at zero scale and grow in turn, so world 2 starts after 0.6
				// seconds.
				instance.GetComponent<TweenScale> ().delay = .2f + .2f * currentWorld;


				UIPlayTween tween = instance.AddComponent<UIPlayTween> ();
				tween.tweenTarget = newLevelPanel;
				tween.ifDisabledOnPlay = AnimationOrTween.EnableCondition.EnableThenPlay;
				tween = instance.AddComponent<UIPlayTween> ();
				tween.tweenTarget = gameObject;
				tween.playDirection = AnimationOrTween.Direction.Forward;
				tween.disableWhenFinished = AnimationOrTween.DisableCondition.DisableAfterForward;

			}
		}
	}
}
